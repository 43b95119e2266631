using System.Reflection;
using System.Windows.Forms;

namespace BRILERO.Tests.Controls
{
    /// <summary>
    /// Fingers for the control tests: a press and release at a point of a control, delivered to
    /// its mouse handlers as the window system would. Sets the language first, as the
    /// instrument's start does, because controls cache texts in static fields.
    /// </summary>
    internal static class Touch
    {
        static Touch()
        {
            global::Resources.StringsManager.SetCurrentLanguage("en-US");
        }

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

        private static void Send(Control control, string handler, int x, int y)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }
    }
}
