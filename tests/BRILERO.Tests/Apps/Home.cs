using System.Windows.Forms;

namespace BRILERO.Tests.Apps
{
    /// <summary>
    /// The home screen as the start builds it: the language first.
    /// </summary>
    internal static class Home
    {
        public static MainForm Show()
        {
            global::Resources.StringsManager.SetCurrentLanguage("en-US");
            MainForm form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }
    }
}
