using System;
using System.Text;
using System.Windows.Forms;
using BRILERO.BackUp;
using BRILERO.BGM111;
using BRILERO.Core.Platform;
using BRILERO.Core.Settings;
using BRILERO.Core.Settings.Configs;
using BRILERO.Module.ExternalModules;
using BRILERO.Module.Temperature;
using BRILERO.SCPI;
using BRILERO.UI.Setup.Service.Update;
using Resources.Themes;
using SelreFen.Protocols.SCPI;

namespace BRILERO
{
    /// <summary>
    /// The instrument's start: theme and language before any control type loads, the hardware and
    /// modules, the remote interfaces, then the home screen's message loop.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The TCP port of the SCPI listener (on the loopback address) unless the first argument
        /// names another.
        /// </summary>
        public const int ScpiPort = 5025;

        /// <summary>
        /// The home screen; remote commands reach the screens through it.
        /// </summary>
        public static MainForm Mainform;

        [MTAThread]
        static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : ScpiPort);
            Application.Run(Mainform);
        }

        /// <summary>
        /// Everything before the message loop, in the order the parts need: controls cache the
        /// theme and texts in statics, the channels need the powered modules, the screens the
        /// channels, the remote commands the home screen. Returns the SCPI listener's port.
        /// </summary>
        public static int Start(int scpiPort)
        {
            ThemeResourceManager.CurrentThemeResource = new DefaultTheme();
            if (string.IsNullOrEmpty(BRILEROHost.CurrentLanguage))
                BRILEROHost.CurrentLanguage = BRILEROHost.Language.Split(',')[0];
            Resources.StringsManager.SetCurrentLanguage(BRILEROHost.CurrentLanguage);

            if (Gpios.Initialize())
                Gpios.InitializeBoardCard();

            Temperature.Initializer();
            ExternalModules.Entity.Start();
            Mainform = new MainForm();

            SCPICommand.InitialApplicationCommands();
            int port = ScpiListener.Entity.StartTcpServer(scpiPort);

            BLEService.Instance.OnDataReceived = (connection, attribute, value) => AnswerOverBle(value.data);
            BLEService.Instance.OnBLELiveDataReceived = (connection, attribute, bytes) => AnswerOverBle(bytes);
            if (BLEService.Instance.Start() && BLESettings.IsOpened)
                BLEService.Instance.StartBroadcasting();

            BootloaderManager.Check();

            UpdateHelper.ShowUpdateMessage = Mainform.ShowUpdateMessage;
            return port;
        }

        /// <summary>
        /// A command from the Bluetooth link (the phone's, or the live-data tick's) goes through the
        /// SCPI listener; its reply goes back over the link.
        /// </summary>
        private static void AnswerOverBle(byte[] command)
        {
            string reply = ScpiListener.Entity.Execute(Encoding.UTF8.GetString(command).Trim());
            if (!string.IsNullOrEmpty(reply))
                BLEService.Instance.SendData(Encoding.UTF8.GetBytes(reply + "\n"));
        }
    }
}
