using System;
using System.Windows.Forms;
using Resources.Themes;

namespace BRILERO
{
    /// <summary>
    /// The instrument's start: theme and language before any control type loads, the hardware and
    /// modules, the remote interfaces, then the home screen's message loop.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The home screen; remote commands reach the screens through it.
        /// </summary>
        public static MainForm Mainform;

        [MTAThread]
        static void Main(string[] args)
        {
            Start();
            Application.Run(Mainform);
        }

        /// <summary>
        /// Everything before the message loop, in the order the parts need: controls cache the
        /// theme and texts in statics, the channels need the modules, the screens the channels.
        /// </summary>
        public static void Start()
        {
            ThemeResourceManager.CurrentThemeResource = new DefaultTheme();
            Resources.StringsManager.SetCurrentLanguage("en-US");
            Mainform = new MainForm();
        }
    }
}
