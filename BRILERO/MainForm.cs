using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using BRILERO.App.Base;
using BRILERO.App.SensorLibrary;
using BRILERO.App.ThermalCalculator;
using BRILERO.Core.Settings;
using BRILERO.Module.BaseChannels;
using BRILERO.UI.Base;
using BRILERO.UI.Base.Channels;
using BRILERO.Windows;
using BRILERO.UI.Setup.Service.Update;
using BRILERO.Windows.Forms;
using SelreFen.OS;
using SelreFen.OS.IPC;

namespace BRILERO
{
    /// <summary>
    /// The home screen: the channel panels, one tile per application, the pull-down of the
    /// control centre, and the members remote commands call. It takes the exit notice of
    /// App.Shuttingdown and closes.
    /// </summary>
    public class MainForm : ucForm
    {
        #region Fields
        /// <summary>
        /// The WM_COPYDATA text App.Shuttingdown sends before it restarts the program.
        /// </summary>
        public const string ExitNotify = "EXIT_BRILERO_EXE_NOTIFY";

        private const string RecoverMonitorPath = "\\SD Card\\AutoRun\\RecoverMonitor.exe";

        /// <summary>
        /// Height of the channel area below the status bar; the panels share it.
        /// </summary>
        private const int ChannelAreaHeight = 680;

        private readonly List<ApplicationBase> applications = new List<ApplicationBase>();
        private ucLabel lblUpdateMessage;
        private readonly ucTemperatureMeasure[] temperaturePanels = new ucTemperatureMeasure[2];
        private readonly ucExtMeasure[] extPanels = new ucExtMeasure[2];
        private readonly Timer channelTimer = new Timer();
        private int shownSlots = -1;
        private int pullDownStart = -1;
        #endregion

        #region Properties
        /// <summary>
        /// Set by a remote update before it starts.
        /// </summary>
        public bool AppResetHelper { get; set; }

        private readonly SystemData systemData = new SystemData();
        /// <summary>
        /// State the remote commands set.
        /// </summary>
        public SystemData SystemData
        {
            get { return systemData; }
        }
        #endregion

        #region Methods
        public MainForm()
        {
            this.SuspendLayout();
            this.Text = "BRILERO";
            this.Name = "MainForm";

            this.lblUpdateMessage = new ucLabel();
            this.lblUpdateMessage.Name = "lblUpdateMessage";
            this.lblUpdateMessage.Bounds = new Rectangle(40, 360, 400, 80);
            this.lblUpdateMessage.Alignment = Alignment.MiddleCenter;
            this.lblUpdateMessage.Border = true;
            this.lblUpdateMessage.BackColor = Resources.ThemesManager.Theme.DiaglogBackClr;
            this.lblUpdateMessage.Visible = false;
            this.Controls.Add(this.lblUpdateMessage);

            ChannelManager.Entity.Mode = ManagerMode.Thermometer;
            for (int i = 0; i < 2; i++)
            {
                temperaturePanels[i] = new ucTemperatureMeasure(i);
                extPanels[i] = new ucExtMeasure(i + 2);
                this.Controls.Add(temperaturePanels[i]);
                this.Controls.Add(extPanels[i]);
            }
            LayoutChannels();
            channelTimer.Interval = 1000;
            channelTimer.Tick += delegate { LayoutChannels(); };
            channelTimer.Start();

            AddApplication(new SensorLibraryApp());
            AddApplication(new ThermalCalculatorApp());
            if (ApplicationsConfig.AgingEnabled)
                AddApplication(new BRILERO.App.Aging.Aging());

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Adds the application's tile to the bottom row; a tap opens it.
        /// </summary>
        private void AddApplication(ApplicationBase app)
        {
            ucButton tile = new ucButton();
            tile.Name = app.GetType().Name;
            tile.Image = app.AppImage;
            tile.ActiveImage = app.AppActiveImage;
            tile.Text = app.AppName;
            tile.TextHeight = 30;
            tile.Font = new Font("Lucida Sans Unicode", 11f, FontStyle.Bold);
            tile.Bounds = new Rectangle(8 + applications.Count * 158, StatusBarHeight + ChannelAreaHeight + 2, 150, 86);
            tile.Tapped += delegate { app.Open(); };
            applications.Add(app);
            this.Controls.Add(tile);
        }

        /// <summary>
        /// In the thermometer mode the panels of the occupied slots (both internal channels, an
        /// external port while a module is plugged in) share the channel area in the layout for
        /// their number; in the channel calibration mode the first channel fills it; otherwise none
        /// shows. Relaid only when the shown slots change.
        /// </summary>
        private void LayoutChannels()
        {
            List<BaseChannel> channels = ChannelManager.Entity.CurrentChannels;
            int slots = 0, count = 0;
            if (ChannelManager.Entity.Mode == ManagerMode.Thermometer)
                for (int i = 0; i < channels.Count; i++)
                    if (i < 2 || channels[i] != null)
                    {
                        slots |= 1 << i;
                        count++;
                    }
            if (ChannelManager.Entity.Mode == ManagerMode.ChannelCalibration)
            {
                slots = 1;
                count = 1;
            }
            if (slots == shownSlots)
                return;
            shownSlots = slots;
            ChannelLayoutStyle style = count == 4 ? ChannelLayoutStyle.FourChannels : count == 3 ? ChannelLayoutStyle.ThreeChannels
                : count == 2 ? ChannelLayoutStyle.TwoChannels : ChannelLayoutStyle.OneChannel;
            int top = StatusBarHeight;
            for (int i = 0; i < 4; i++)
            {
                Control panel = i < 2 ? (Control)temperaturePanels[i] : extPanels[i - 2];
                bool shown = (slots & (1 << i)) != 0;
                panel.Visible = shown;
                if (!shown)
                    continue;
                if (i < 2)
                    temperaturePanels[i].LayoutStyle = style;
                else
                    extPanels[i - 2].LayoutStyle = style;
                panel.Location = new Point(0, top);
                top += ChannelAreaHeight / count;
            }
        }

        /// <summary>
        /// The calibrator: the channel manager's calibration mode, its channel alone on the home
        /// screen. Remote commands call it from their own thread.
        /// </summary>
        public void OpenCalibrator()
        {
            ChannelManager.Entity.Mode = ManagerMode.ChannelCalibration;
            UIHelper.UIThread(this, LayoutChannels);
        }

        /// <summary>
        /// Leaves the calibrator for the thermometer mode and its channel panels.
        /// </summary>
        public void CloseCalibratorForm()
        {
            ChannelManager.Entity.Mode = ManagerMode.Thermometer;
            UIHelper.UIThread(this, LayoutChannels);
        }

        /// <summary>
        /// A drag down from the status bar opens the control centre, in its locked form while the
        /// screen is locked.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            pullDownStart = e.Y < StatusBarHeight ? e.Y : -1;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            bool pulled = pullDownStart >= 0 && e.Y - pullDownStart > StatusBarHeight;
            pullDownStart = -1;
            if (pulled)
                using (ucControlCenter center = new ucControlCenter(ScreenLocker.Entity.Locked))
                    center.ShowDialog(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                channelTimer.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Other programs find the window by its title (App.Shuttingdown sends the exit notice).
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            WindowChannel.Listen(this);
        }

        /// <summary>
        /// The exit notice closes the home screen, which ends the program.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == (int)WM.COPYDATA)
            {
                COPYDATASTRUCT data = (COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(COPYDATASTRUCT));
                byte[] bytes = new byte[data.cbData];
                Marshal.Copy(data.lpData, bytes, 0, data.cbData);
                if (Encoding.Default.GetString(bytes) == ExitNotify)
                {
                    Close();
                    return;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Shows an update message over the screen; null or empty hides it.
        /// </summary>
        public void ShowUpdateMessage(string message)
        {
            lblUpdateMessage.Text = message;
            lblUpdateMessage.Visible = !string.IsNullOrEmpty(message);
            lblUpdateMessage.BringToFront();
            lblUpdateMessage.Refresh();
        }

        /// <summary>
        /// The extraction progress of an operating-system package, in percent.
        /// </summary>
        public void UpgrageSystemshow(int progress)
        {
            ShowUpdateMessage(string.Format("{0} {1}%", Resources.StringsManager.GetString("Update_ExtractingMessage"), progress));
        }

        /// <summary>
        /// Runs an update package (the program's or a language pack) through UpdateHelper.
        /// </summary>
        public bool UpgrageSystem(string packageFilePath, bool needConfirm, bool showResult)
        {
            return UpdateHelper.Update(packageFilePath, needConfirm, showResult);
        }

        /// <summary>
        /// Requests the operating-system update from RecoverMonitor: the image of that name in the
        /// update folder (any image when empty) is flashed at the next start, then the given
        /// program runs once.
        /// </summary>
        public void UpgrageSystem(string packageFilePath, string updateContent, bool show)
        {
            ProcessStartInfo info = new ProcessStartInfo(RecoverMonitorPath,
                string.Format("UpdateOS \"{0}\" \"{1}\"", packageFilePath.Substring(packageFilePath.LastIndexOfAny(new char[] { '\\', '/' }) + 1), updateContent));
            info.UseShellExecute = false;
            Process.Start(info);
        }
        #endregion
    }
}
