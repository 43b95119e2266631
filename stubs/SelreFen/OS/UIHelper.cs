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
        /// As UIThread; for a disposed control (or one disposed while the code waits for its
        /// thread) fallback runs instead: the screens unhook their events there.
        /// </summary>
        public static void UIThread(Control control, UIThreadDelegate code, UIThreadDelegate fallback)
        {
            try
            {
                if (control.IsDisposed || control.Disposing)
                {
                    fallback();
                    return;
                }
                if (!control.InvokeRequired)
                {
                    code();
                    return;
                }
                IAsyncResult done = control.BeginInvoke(code);
                while (!done.AsyncWaitHandle.WaitOne(100))
                {
                    if (control.IsDisposed)
                    {
                        fallback();
                        return;
                    }
                }
                control.EndInvoke(done);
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
