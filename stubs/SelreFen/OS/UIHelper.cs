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
        /// The code on the control's thread: at once when already there, else queued without
        /// waiting (a module thread raising a channel event goes on while the UI thread waits for
        /// that module). For a disposed control fallback runs instead: the screens unhook their
        /// events there.
        /// </summary>
        public static void UIThread(Control control, UIThreadDelegate code, UIThreadDelegate fallback)
        {
            try
            {
                if (control.IsDisposed || control.Disposing)
                    fallback();
                else if (control.InvokeRequired)
                    control.BeginInvoke(code);
                else
                    code();
            }
            catch (ObjectDisposedException)
            {
                fallback();
            }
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
