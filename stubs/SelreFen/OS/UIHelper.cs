// Stand-in for SelreFen.OS.UIHelper: runs a piece of code on the thread that owns a control.
using System;
using System.Windows.Forms;

namespace SelreFen.OS
{
    public delegate void UIThreadDelegate();

    /// <summary>
    /// Marshals work to a control's UI thread.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Runs code on the control's thread (at once when already there) and waits for it.
        /// </summary>
        public static void UIThread(Control control, UIThreadDelegate code)
        {
            if (control.InvokeRequired)
                control.Invoke(code);
            else
                code();
        }

        /// <summary>
        /// As UIThread, but a missing, disposed or handle-less control runs nothing.
        /// </summary>
        public static void UIThreadSafe(Control control, UIThreadDelegate code)
        {
            if (control == null || control.IsDisposed || !control.IsHandleCreated)
                return;
            try
            {
                UIThread(control, code);
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
