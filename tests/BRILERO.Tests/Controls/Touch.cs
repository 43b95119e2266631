using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace BRILERO.Tests.Controls
{
    /// <summary>
    /// The tests that show forms share this collection and run alone, neither beside each other
    /// (Mono's X11 driver is not safe for UI threads in parallel) nor beside other tests (they
    /// slow timed links, like the serial ones, past their timeouts). Before them the language is set, as the
    /// instrument's start does, because controls cache texts in static fields; and controls made on
    /// the test threads install no WinForms synchronization context there, which would take the
    /// await continuations of later tests on those threads and never run them.
    /// </summary>
    [CollectionDefinition("Screen", DisableParallelization = true)]
    public class Screen : ICollectionFixture<Screen>
    {
        public Screen()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            global::Resources.StringsManager.SetCurrentLanguage("en-US");
        }
    }

    /// <summary>
    /// Fingers for the control tests: a press and release at a point of a control, delivered to
    /// its mouse handlers as the window system would.
    /// </summary>
    internal static class Touch
    {
        /// <summary>
        /// A form of the instrument's size, shown, holding the control.
        /// </summary>
        public static Form Host(Control control)
        {
            Form form = new Form { ClientSize = new System.Drawing.Size(480, 800), StartPosition = FormStartPosition.Manual };
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static void Tap(Control control, int x, int y)
        {
            Send(control, "OnMouseDown", x, y);
            Send(control, "OnMouseUp", x, y);
            Application.DoEvents();
        }

        /// <summary>
        /// A finger held on the control for the milliseconds given, the form's timers running.
        /// </summary>
        public static void Hold(Control control, int x, int y, int milliseconds)
        {
            Send(control, "OnMouseDown", x, y);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Send(control, "OnMouseUp", x, y);
            Application.DoEvents();
        }

        /// <summary>
        /// A hardware key released on a form.
        /// </summary>
        public static void Key(Form form, Keys key)
        {
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { new KeyEventArgs(key) });
        }

        private static void Send(Control control, string handler, int x, int y)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }
    }
}
