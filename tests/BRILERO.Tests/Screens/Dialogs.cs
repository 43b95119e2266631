using System;
using System.Linq;
using System.Windows.Forms;

namespace BRILERO.Tests.Screens
{
    /// <summary>
    /// Drives a modal dialog the code under test opens: once a form of the type shows, the
    /// action runs on it (taps, keys), from the dialog's own message loop.
    /// </summary>
    internal static class Dialogs
    {
        public static void WhenShown<T>(Action<T> action) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }
    }
}
