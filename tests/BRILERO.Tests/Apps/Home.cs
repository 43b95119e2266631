using System.Windows.Forms;
using BRILERO.UI.Base;

namespace BRILERO.Tests.Apps
{
    /// <summary>
    /// The home screen as the start builds it: the language and the channel manager's thermometer
    /// mode first.
    /// </summary>
    internal static class Home
    {
        public static MainForm Show()
        {
            global::Resources.StringsManager.SetCurrentLanguage("en-US");
            ChannelManager.Entity.Mode = ManagerMode.Thermometer;
            MainForm form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }
    }
}
