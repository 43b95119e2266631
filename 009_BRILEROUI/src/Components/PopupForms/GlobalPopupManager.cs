using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BRILERO.UI.Components.PopupForms
{
    /// <summary>
    /// Shows the instrument's message box (IMessagePopup) from any thread: the popup only sets its
    /// Result, so the manager waits for one, closes the popup and returns it.
    /// </summary>
    public static class GlobalPopupManager
    {
        #region Fields
        /// <summary>
        /// Keys of the popups now open; a key shows at most one popup at a time.
        /// </summary>
        private static readonly List<Guid> openKeys = new List<Guid>();

        /// <summary>
        /// How often the open popup's Result is looked at.
        /// </summary>
        private const int PollInterval = 50;
        #endregion

        #region Methods
        /// <summary>
        /// Shows a message popup and returns the button the user chose.
        /// </summary>
        public static DialogResult ShowMessagePopup(string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowMessagePopup(Guid.NewGuid(), text, title, buttons, icon);
        }

        /// <summary>
        /// Shows a message popup unless one with the same key is still open; then it returns
        /// DialogResult.None at once.
        /// </summary>
        public static DialogResult ShowMessagePopup(Guid key, string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // A call off the UI thread runs on the thread of the open forms.
            Form host = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (host != null && host.InvokeRequired)
                return (DialogResult)host.Invoke(new Func<DialogResult>(() => ShowMessagePopup(key, text, title, buttons, icon)));

            lock (openKeys)
            {
                if (openKeys.Contains(key))
                    return DialogResult.None;
                openKeys.Add(key);
            }
            try
            {
                using (IMessagePopup popup = new IMessagePopup(text, title, buttons, icon, 0, false))
                using (Timer poll = new Timer())
                {
                    poll.Interval = PollInterval;
                    poll.Tick += delegate
                    {
                        if (popup.Result != DialogResult.None)
                            popup.Close();
                    };
                    poll.Start();
                    popup.ShowDialog();
                    return popup.Result;
                }
            }
            finally
            {
                lock (openKeys)
                    openKeys.Remove(key);
            }
        }
        #endregion
    }
}
