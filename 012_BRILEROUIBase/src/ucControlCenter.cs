/*
 * Displays a full-screen control panel of live status tiles (date/time, battery, snapshot count,
 * barometer pressure and temperature, two temperature channels with an optional difference, two
 * external module slots) beside lock, Bluetooth and notification buttons. The constructor lays the
 * tiles out in a two-column grid whose rows shift with the host configuration, or shows only a
 * centred lock button when lockEnabled is set. On load, RegisterEvents and RegisterModule
 * subscribe to long-lived singletons and call each handler once so the tiles start filled. Each
 * handler marshals onto the UI thread through UIHelper. OnClosing and Disposed remove the
 * subscriptions again. Taps either raise static hooks, open unit pickers or module detail dialogs,
 * or toggle the lock or Bluetooth.
 */
using BRILERO.BGM111;
using BRILERO.Core;
using BRILERO.Core.Power;
using BRILERO.Module;
using BRILERO.Module.Base;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.Common;
using BRILERO.Module.ExternalModules;
using BRILERO.Module.Temperature;
using BRILERO.UI.Base.ModuleInformation;
using BRILERO.UI.Components;
using BRILERO.UI.Components.Components;
using BRILERO.UI.Components.PopupForms;
using BRILERO.Windows.Forms;
using Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Application.ExceptionV2;
using SelreFen.OS;
using BRILEROHost = BRILERO.Core.Settings.BRILEROHost;
using TemperatureDifferentialModuleConfig = BRILERO.Core.Settings.TemperatureDifferentialModuleConfig;

namespace BRILERO.UI.Base
{
    public class ucControlCenter : ucForm
    {
        /// <summary>
        /// Static hook shared by every instance; _Info_Tapped passes it a tile's value text and
        /// treats a true return as a successful copy.
        /// </summary>
        public static OnGetItemValueTextEventHandler OnGetItemValueText =null;

        /// <summary>
        /// Static hook read by SupportCopy; with no handler attached, copying is reported as
        /// unsupported.
        /// </summary>
        public static OnGetSupportCopyEventHandler OnGetSupportCopy =null;

        /// <summary>
        /// Calls the hook on every read instead of caching it, so the answer follows whatever
        /// handler is attached at that moment.
        /// </summary>
        public bool SupportCopy
        {
            get
            {
                bool result = false;

                if (OnGetSupportCopy != null)
                {
                    result = OnGetSupportCopy();
                }

                return result;
            }
        }

        #region Event Defines

        /// <summary>
        /// These tap hooks are static, so one handler assignment serves every control center
        /// instance; each tap handler checks for null before raising.
        /// </summary>
        public static EventHandler OnSystemDateTimeInfoTapped = null;
        public static new event EventHandler OnLockClickEvent;
        public static EventHandler OnDiagnosisCenterTapped = null;
        public static EventHandler OnBatteryInfoTapped = null;

        #endregion

        private static readonly string NotValueString = "------";
        private static readonly string NotUnitString = "---";
        protected System.Windows.Forms.Timer _Timer = null;

        /// <summary>
        /// Grid tiles; each one is written only by the change handlers below, never by a timer or
        /// polling loop.
        /// </summary>
        private ucBatteryButton _BatteryInfo = new ucBatteryButton();
        private ucRuningInfoButton _ATMInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _DateTimeInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _TempInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _EAInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _EBInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _SnapshotInfo = new ucRuningInfoButton();

        /// <summary>
        /// Slots for the two temperature measurement channels and their difference; they are
        /// display-only (Enabled = false in the constructor) and follow whichever channel
        /// Temperature.Entity currently maps to each slot.
        /// </summary>
        private ucRuningInfoButton _TM1 = new ucRuningInfoButton();
        private ucRuningInfoButton _TM2 = new ucRuningInfoButton();
        private ucRuningInfoButton _TMDiff = new ucRuningInfoButton();

        /// <summary>
        /// Gate the date/time and battery taps; when false, the tap is swallowed without raising
        /// the static hook.
        /// </summary>
        private bool isTappedDataTimeEventEnable = true;
        private bool isTappedBatteryEventEnable = true;

        /// <summary>
        /// Choices offered by the temperature-unit picker in _TempInfo_Tapped: the three
        /// TemperatureUnit members K, F and C, each paired with true.
        /// </summary>
        private Dictionary<Unit, bool> Tempunits = new Dictionary<Unit, bool>()
        {
            {TemperatureUnit.K,true},
            {TemperatureUnit.F,true},
            {TemperatureUnit.C,true},
        };

        /// <summary>
        /// Cleared through SetTappedATMEnable and checked in _ATMInfo_Tapped before the unit picker
        /// opens.
        /// </summary>
        private bool _ChangeATMUnitEnable = true;

        /// <summary>
        /// Builds one of two layouts: with lockEnabled, only the back strip and a 200×200 lock
        /// button remain; otherwise the full tile grid is created. Layout is suspended so the many
        /// position changes are applied in one pass at ResumeLayout.
        /// </summary>
        public ucControlCenter(bool lockEnabled) : base() 
		{
            InitializeComponent();
            this.SuspendLayout();

            BackColor = Color.FromArgb(49, 59, 77);
            StatusBarVisible = false;
            btnBack.Image = ImagesManager.ControlCenter.Collapse;
            btnBack.TransParent = true;
            // A click on the form background closes it, the same as the back strip.
            this.Click += new EventHandler(BtnBack_Click);

            if (lockEnabled)
            {
                this.btnLock.Size = new Size(200, 200);
                this.btnLock.TransParent = true;
                this.btnLock.CancelSelectedColor = true;
                // Centres the lock button; with a 480×800 form this gives ((480-200)/2,
                // (800-200)/2) = (140, 300).
                this.btnLock.Location = new Point((this.Width - btnLock.Width) / 2, (this.Height - btnLock.Height) / 2);
                this.btnLock.Image = ImagesManager.ControlCenter.UnlockDisabled;
                this.btnLock.ActiveImage = ImagesManager.ControlCenter.Unlock;
                this.btnLock.Round = false;
                // Clearing drops the designer-added Bluetooth and notify buttons, and then only
                // back and lock are added again.
                this.Controls.Clear();
                this.Controls.Add(btnBack);
                this.Controls.Add(btnLock);
            }
            else
            {
                // The lock button can be used only when the screen locker itself is enabled.
                btnLock.Enabled = BRILERO.Windows.ScreenLocker.Entity.Enabled;

                #region DateTime
                _DateTimeInfo.HeaderImage = ImagesManager.ControlCenter.DateTime;
                this._DateTimeInfo.ValueColor = ThemesManager.Theme.LabelBoxValueTextForeClr;
                _DateTimeInfo.Location = new Point(15, 163);
                _DateTimeInfo.Size = new System.Drawing.Size(218, 82);
                _DateTimeInfo.Enabled = true;
                _DateTimeInfo.Tapped += new EventHandler(_DateTimeInfo_Tapped);
                _DateTimeInfo.IsDefaultColorKey = true;
                this.Controls.Add(_DateTimeInfo);
                #endregion

                #region BatteryInfo
                _BatteryInfo.HeaderImage = ImagesManager.ControlCenter.Battery;
                _BatteryInfo.Location = new Point(15, 70);
                _BatteryInfo.Size = new System.Drawing.Size(222, 82);
                _BatteryInfo.IsDefaultColorKey = true;
                _BatteryInfo.Enabled = true;
                _BatteryInfo.Tapped += new EventHandler(_BatteryInfo_Tapped);

                this.Controls.Add(_BatteryInfo);
                #endregion Battery

                // Pressure-type support adds the Temp and ATM rows at y=256 and y=350. Every tile
                // below them is then placed one row (about 90 px) lower, which is why the later
                // Locations test IsSupportPTypeChange.
                if (BRILEROHost.IsSupportPTypeChange)
                {
                    #region  Temp

                    _TempInfo.HeaderImage = ImagesManager.ControlCenter.Temp;
                    _TempInfo.Location = new Point(15, 256);
                    _TempInfo.Size = new System.Drawing.Size(218, 82);
                    _TempInfo.IsDefaultColorKey = true;
                    _TempInfo.Enabled = true;
                    _TempInfo.Tapped += new EventHandler(_TempInfo_Tapped);
                    this.Controls.Add(_TempInfo);

                    #endregion Temp

                    #region ATM

                    _ATMInfo.HeaderImage = ImagesManager.ControlCenter.ATM;
                    _ATMInfo.Location = new Point(15, 350);
                    _ATMInfo.Size = new System.Drawing.Size(218, 80);
                    _ATMInfo.IsDefaultColorKey = true;
                    _ATMInfo.Enabled = true;
                    _ATMInfo.Tapped += new EventHandler(_ATMInfo_Tapped);
                    this.Controls.Add(_ATMInfo);
                    #endregion ATM
                }

                #region Snapshot
                this._SnapshotInfo.HeaderImage = ImagesManager.ControlCenter.SnapShot;
                this._SnapshotInfo.ValueColor = ThemesManager.Theme.LabelBoxValueTextForeClr;
                // Without the Temp and ATM rows, the snapshot tile moves up to (15, 256), next to
                // the notify button at (247, 256).
                this._SnapshotInfo.Location = BRILEROHost.IsSupportPTypeChange ? new Point(247, 350) : new Point(15, 256);
                this._SnapshotInfo.Size = new System.Drawing.Size(218, 80);
                _SnapshotInfo.IsDefaultColorKey = true;
                this._SnapshotInfo.Enabled = true;
                // Shows stored count over capacity; for example, 3 files with a Max of 50 reads
                // "3/50". The count is read once here and is not refreshed while the form is open.
                this._SnapshotInfo.ValueText = string.Format("{0}/{1}", GetSnapshotCount(), BRILERO.Core.Snapshot.Entity.Max);
                // Removing before adding keeps exactly one subscription of this handler.
                this._SnapshotInfo.Tapped -= new EventHandler(_SnapshotInfo_Tapped);
                this._SnapshotInfo.Tapped += new EventHandler(_SnapshotInfo_Tapped);
                this.Controls.Add(this._SnapshotInfo);

                #endregion

                #region Ext1

                // The EXT A tile starts hidden and disabled; Ext_OnModuleStatusChanged shows it
                // when a module in slot A reports Normal. Its position is set in the TDiff block
                // below.
                this._EAInfo.HeaderImage = ExternalModules.Entity.ExtPA.Image;
                this._EAInfo.Size = new System.Drawing.Size(218, 80);
                this._EAInfo.AutoAdjustmentFont = true;
                this._EAInfo.Enabled = false;
                this._EAInfo.IsDefaultColorKey = true;
                this._EAInfo.Visible = false;
                this.Controls.Add(this._EAInfo);

                #endregion Ext1

                #region Ext2
                this._EBInfo.HeaderImage = ExternalModules.Entity.ExtPB.Image;
                this._EBInfo.Location = BRILEROHost.IsSupportPTypeChange ? new Point(247, 530) : new Point(247, 440);
                this._EBInfo.Size = new System.Drawing.Size(222, 80);
                this._EBInfo.AutoAdjustmentFont = true;
                this._EBInfo.IsDefaultColorKey = true;
                this._EBInfo.Enabled = false;
                this._EBInfo.Visible = false;
                this.Controls.Add(this._EBInfo);

                #endregion Ext2

                #region T1
                // Starts with the channel's ActiveImage; Entity_OnMChannel1Changed replaces it
                // when the slot is remapped.
                this._TM1.HeaderImage = Temperature.Entity.CurrentMChannel1.ActiveImage;
                this._TM1.Location = BRILEROHost.IsSupportPTypeChange ? new Point(15, 440) : new Point(15, 350);
                this._TM1.Size = new System.Drawing.Size(218, 80);
                this._TM1.AutoAdjustmentFont = true;
                this._TM1.Enabled = false;
                this._TM1.IsDefaultColorKey = true;
                this.Controls.Add(this._TM1);
                #endregion T1

                #region T2
                this._TM2.HeaderImage = Temperature.Entity.CurrentMChannel2.ActiveImage;
                this._TM2.Location = BRILEROHost.IsSupportPTypeChange ? new Point(247, 440) : new Point(247, 350);
                this._TM2.Size = new System.Drawing.Size(222, 80);
                this._TM2.Enabled = false;
                this._TM2.AutoAdjustmentFont = true;
                this._TM2.IsDefaultColorKey = true;
                this.Controls.Add(this._TM2);
                #endregion T2

                #region TDiff

                // The difference tile is added only when the differential module is enabled;
                // otherwise EXT A takes its place. Without pressure-type support, TDiff sits at
                // (15,440) and EXT A drops to (15,530). With TDiff disabled, EXT A is at (15,440)
                // and shares the row with EXT B at (247,440).
                if (TemperatureDifferentialModuleConfig.Enable)
                {
                    this._TMDiff.HeaderImage = Temperature.Entity.CurrentTMDiffChannel.ActiveImage;
                    this._TMDiff.Location = BRILEROHost.IsSupportPTypeChange ? new Point(15, 530) : new Point(15, 440);
                    this._TMDiff.Size = new System.Drawing.Size(218, 80);
                    this._TMDiff.Enabled = false;
                    this._TMDiff.AutoAdjustmentFont = true;
                    this._TMDiff.IsDefaultColorKey = true;
                    this._EAInfo.Location = BRILEROHost.IsSupportPTypeChange ? new Point(15, 620) : new Point(15, 530);
                    this.Controls.Add(this._TMDiff);
                }else{
                    this._EAInfo.Location = BRILEROHost.IsSupportPTypeChange ? new Point(15, 530) : new Point(15, 440);
                }
                #endregion

                #region Bottom Bar
                btnNotify.Image = ImagesManager.ControlCenter.Notify;
                btnNotify.Tapped += new EventHandler(btnNotify_Tapped);
                btnNotify.BackColor = ThemesManager.Theme.ucRunningInfoBackClr;
                btnNotify.ActivedBackColor = ThemesManager.Theme.LabelBoxActivedBackColor;

                btnBlueTooth.BackColor = ThemesManager.Theme.ucRunningInfoBackClr;
                btnBlueTooth.ActivedBackColor = ThemesManager.Theme.LabelBoxActivedBackColor;

                btnLock.BackColor = ThemesManager.Theme.ucRunningInfoBackClr;
                btnLock.ActivedBackColor = ThemesManager.Theme.LabelBoxActivedBackColor;

                btnLock.Image = ImagesManager.ControlCenter.LockDisabled;
                btnLock.ActiveImage = ImagesManager.ControlCenter.Lock;

                btnBlueTooth.Image = ImagesManager.ControlCenter.BlueToothOff;

                // External tiles open module details only when pressure support is on; otherwise
                // they stay disabled display tiles.
                if (BRILEROHost.PressureEnable)
                {
                    this._EAInfo.Enabled = this._EBInfo.Enabled = true;
                    this._EAInfo.Tapped += new EventHandler(_EAInfo_Tapped);
                    this._EBInfo.Tapped += new EventHandler(_EBInfo_Tapped);
                }

                // Without Bluetooth, the lock button widens from 104 to 222 px, so from x=247 it
                // ends at 469, the same right edge the hidden Bluetooth button had (365+104).
                if (!BRILEROHost.BTEnable)
                {
                    this.btnBlueTooth.Visible = false;
                    this.btnLock.Size = new Size(222, 175);
                }

                #endregion
            }

            // RegisterEvents(false) only removes subscriptions, so running it again on disposal
            // after OnClosing has already run changes nothing further.
            this.Disposed += new EventHandler(ucRunningInfoForm_Disposed);
            this.ResumeLayout();
        }
        /// <summary>
        /// 查看EXT B的详细信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _EBInfo_Tapped(object sender, EventArgs e)
        {
            // An offline module makes the tap do nothing. An online module gets a modal details
            // dialog with its serial number and software version, and the using block disposes the
            // dialog once it returns.
            if (ExternalModules.Entity.ExtPB.IsOnline)
            {
                var mB = ExternalModules.Entity.ExtPB;
                using (ModuleInformationForm form = new ModuleInformationForm(mB, mB.SN, mB.SWVersion.ToString()))
                {
                    form.ShowDialog();
                }
            }
        }
        /// <summary>
        /// 查看EXT A的详细信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _EAInfo_Tapped(object sender, EventArgs e)
        {
            // Same behaviour as the EXT B tap, for the module in slot A.
            if (ExternalModules.Entity.ExtPA.IsOnline)
            {
                var mA = ExternalModules.Entity.ExtPA;
                using (ModuleInformationForm form = new ModuleInformationForm(mA, mA.SN, mA.SWVersion.ToString()))
                {
                    form.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 获取当前截图数目
        /// </summary>
        /// <returns></returns>
        private int GetSnapshotCount()
        {
            // Returns 0 when the SD card root is missing or any file-system call throws; otherwise
            // returns the number of files directly in the snapshots folder, without counting
            // subfolders.
            try
            {
                // Existence is checked on FilePath.SDCard, but files are listed from
                // FilePath.Snapshots. A missing Snapshots folder makes GetFiles throw, and the
                // catch turns that into 0.
                if (Directory.Exists(FilePath.SDCard))
                {
                    var directory = new DirectoryInfo(FilePath.Snapshots);
                    FileInfo[] files = directory.GetFiles();

                    return files.Length;
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 控件装载
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Subscriptions are made before base.OnLoad runs. Each registration also pushes the
            // current values, so the tiles are filled before first display.
            RegisterEvents(true);

            RegisterModule(true);

            base.OnLoad(e);
        }

        #region RegisterEvent
        /// <summary>
        /// 窗口注册事件
        /// </summary>
        /// <param name="isRegister"></param>
        private void RegisterEvents(bool isRegister)
        {
            //Time
            SystemClock.OnDateTimeChanged -= new OnDateTimeChangedHandler(SystemClock_OnDateTimeChanged);

            // Every subscription in this block is removed first. Calling with true twice therefore
            // still leaves one copy of each handler, and calling with false detaches them all.
            PowerManager.OnBatteryStatusInfoChanged -= PowerManager_OnBatteryStatusInfoChanged;

            //Bluetooth
            var engine = BLEService.Instance;
            engine.OnStatusChanged -= Entity_OnBLEStateChanged;

            //Change ATM Event
            Module.ExternalModules.BMP.Entity.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(ATM_OnPVChanged);

            // With true, each source is attached again and its handler is invoked once with the
            // current state.
            if (isRegister)
            {
                //Time
                SystemClock.OnDateTimeChanged += new OnDateTimeChangedHandler(SystemClock_OnDateTimeChanged);
                // Fills the date/time tile immediately instead of waiting for the next clock
                // change.
                SystemClock_OnDateTimeChanged(this, DateTimeEx.Now);

                //Power
                PowerManager.OnBatteryStatusInfoChanged += PowerManager_OnBatteryStatusInfoChanged;
                // The sender is null here; the handler uses only the battery info argument.
                PowerManager_OnBatteryStatusInfoChanged(null, PowerManager.BatteryInfo);

                //BMP 
                if (BRILEROHost.IsSupportPTypeChange)
                {
                    Module.ExternalModules.BMP.Entity.OnTaredVarChanged += new OnTaredVarChangedEventHandler(ATM_OnPVChanged);
                    // Both arguments are null; ATM_OnPVChanged ignores them and reads the
                    // barometer entity directly.
                    ATM_OnPVChanged(null, null);
                }

                //Bluetooth
                if (BRILEROHost.BTEnable)
                {
                    BLEService.Instance.OnStatusChanged += Entity_OnBLEStateChanged;
                    // Passing the current status as both the new and the previous state draws the
                    // matching Bluetooth icon at once.
                    Entity_OnBLEStateChanged(BLEService.Instance.Status, BLEService.Instance.Status);
                }
                else
                {
                    // Without Bluetooth, the button stays on the off icon and cannot be tapped.
                    btnBlueTooth.Image = ImagesManager.ControlCenter.BlueToothOff;
                    btnBlueTooth.Enabled = false;
                }

                //Exception
                ExceptionManager.OnExceptionDiagnosingStatusChanged += ExceptionDiagnosingStatusChanged;

                // Unlike the other subscriptions, the diagnosis one is not removed at the top of
                // this method, only in the false branch below. This call lights the alarm icon
                // when any diagnosable exception is pending.
                ExceptionDiagnosingStatusChanged((ExceptionManager.DiagnosableExceptions.Count>0));
            }
            else
            {
                ExceptionManager.OnExceptionDiagnosingStatusChanged -= ExceptionDiagnosingStatusChanged;
            }
        }


        /// <summary>
        /// Copy Text In To Device Board
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Info_Tapped(object sender, EventArgs e)
        {
            // Needs both a copy hook and a tile as sender. The hook receives the tile's value
            // text; a true result shows the confirmation popup and then closes the control center,
            // while false leaves the form open with no message.
            if ((OnGetItemValueText != null) && (sender is ucRuningInfoButton))
            {
                ucRuningInfoButton btn = (ucRuningInfoButton)sender;

                bool copyed = false;

                if (OnGetItemValueText(btn.ValueText))
                {
                    copyed = true;

                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("RunningInfo_Coppied"), StringsManager.GetString("RunningInfo"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                if (copyed)
                {
                    Close();
                }
            }

        }
        #endregion RegisterEvent

        #region Register Module
        /// <summary>
        /// 窗口注册模块
        /// </summary>
        /// <param name="isInitial"></param>
        private void RegisterModule(bool isInitial)
        {
            //Ext Channels
            ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= Ext_OnModuleStatusChanged;
            // All module handlers are removed first, including the ExtPA status line just above.
            // isInitial=false therefore fully detaches, and isInitial=true attaches exactly one
            // copy of each handler again.
            ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= Ext_OnModuleStatusChanged;
            ExternalModules.Entity.ExtHA.OnModuleStatusChanged -= Ext_OnModuleStatusChanged;
            ExternalModules.Entity.ExtHB.OnModuleStatusChanged -= Ext_OnModuleStatusChanged;

            ExternalModules.Entity.ExtPA.OnProcessValueChanged -= ExtPA_OnProcessValueChanged;
            ExternalModules.Entity.ExtPB.OnProcessValueChanged -= ExtPB_OnProcessValueChanged;
            ExternalModules.Entity.ExtHA.OnProcessValueChanged -= ExtHA_OnProcessValueChanged;
            ExternalModules.Entity.ExtHB.OnProcessValueChanged -= ExtHB_OnProcessValueChanged;

            //Temperature Channels
            Temperature.Entity.OnMChannel1Changed -= new OnMChannel1ChangedEventHandler(Entity_OnMChannel1Changed);
            Temperature.Entity.OnMChannel2Changed -= new OnMChannel2ChangedEventHandler(Entity_OnMChannel2Changed);

            // These handlers are bound to the channel objects currently in slots 1 and 2. When a
            // slot is remapped, the slot-change handlers move them to the new channel.
            Temperature.Entity.CurrentMChannel1.OnProcessValueChanged -= CurrentMChannel1_OnProcessValueChanged;
            Temperature.Entity.CurrentMChannel2.OnProcessValueChanged -= CurrentMChannel2_OnProcessValueChanged;

            Temperature.Entity.CurrentMChannel1.OnChannelUnitChanged -= new OnUnitChangedEventHandler(CurrentMChannel1_OnChannelUnitChanged);
            Temperature.Entity.CurrentMChannel2.OnChannelUnitChanged -= new OnUnitChangedEventHandler(CurrentMChannel2_OnChannelUnitChanged);

            Temperature.Entity.CurrentTMDiffChannel.OnProcessValueChanged -= CurrentTMDiffChannel_OnProcessValueChanged;
            Temperature.Entity.CurrentTMDiffChannel.OnChannelUnitChanged -= new OnUnitChangedEventHandler(CurrentTMDiffChannel_OnChannelUnitChanged);

            // One status handler serves all four external modules; Ext_OnModuleStatusChanged tells
            // them apart by ModuleType.
            if (isInitial)
            {
                ExternalModules.Entity.ExtPA.OnModuleStatusChanged += Ext_OnModuleStatusChanged;
                ExternalModules.Entity.ExtPB.OnModuleStatusChanged += Ext_OnModuleStatusChanged;
                ExternalModules.Entity.ExtHA.OnModuleStatusChanged += Ext_OnModuleStatusChanged;
                ExternalModules.Entity.ExtHB.OnModuleStatusChanged += Ext_OnModuleStatusChanged;

                ExternalModules.Entity.ExtPA.OnProcessValueChanged += ExtPA_OnProcessValueChanged;
                ExternalModules.Entity.ExtPB.OnProcessValueChanged += ExtPB_OnProcessValueChanged;
                ExternalModules.Entity.ExtHA.OnProcessValueChanged += ExtHA_OnProcessValueChanged;
                ExternalModules.Entity.ExtHB.OnProcessValueChanged += ExtHB_OnProcessValueChanged;

                //Temperature Channels
                Temperature.Entity.OnMChannel1Changed += new OnMChannel1ChangedEventHandler(Entity_OnMChannel1Changed);
                Temperature.Entity.OnMChannel2Changed += new OnMChannel2ChangedEventHandler(Entity_OnMChannel2Changed);

                Temperature.Entity.CurrentMChannel1.OnProcessValueChanged += CurrentMChannel1_OnProcessValueChanged;
                Temperature.Entity.CurrentMChannel2.OnProcessValueChanged += CurrentMChannel2_OnProcessValueChanged;

                Temperature.Entity.CurrentMChannel1.OnChannelUnitChanged += new OnUnitChangedEventHandler(CurrentMChannel1_OnChannelUnitChanged);
                Temperature.Entity.CurrentMChannel2.OnChannelUnitChanged += new OnUnitChangedEventHandler(CurrentMChannel2_OnChannelUnitChanged);

                //Only In TM1-TM2 Mode
                Temperature.Entity.CurrentTMDiffChannel.OnProcessValueChanged += CurrentTMDiffChannel_OnProcessValueChanged;
                Temperature.Entity.CurrentTMDiffChannel.OnChannelUnitChanged += new OnUnitChangedEventHandler(CurrentTMDiffChannel_OnChannelUnitChanged);

                // Pushes the current values and units into the TM1, TM2 and TMDiff tiles. The
                // difference tile is written even when it was never added to Controls.
                CurrentTMDiffChannel_OnProcessValueChanged(Temperature.Entity.CurrentTMDiffChannel);
                CurrentMChannel1_OnProcessValueChanged(Temperature.Entity.CurrentMChannel1);
                CurrentMChannel2_OnProcessValueChanged(Temperature.Entity.CurrentMChannel2);

                CurrentMChannel1_OnChannelUnitChanged(Temperature.Entity.CurrentMChannel1, Temperature.Entity.CurrentMChannel1.Unit);
                CurrentMChannel2_OnChannelUnitChanged(Temperature.Entity.CurrentMChannel2, Temperature.Entity.CurrentMChannel2.Unit);
                CurrentTMDiffChannel_OnChannelUnitChanged(Temperature.Entity.CurrentTMDiffChannel, Temperature.Entity.CurrentTMDiffChannel.Unit);

                // An online slot A is filled from ExtPA when that module is online, otherwise from
                // ExtHA, because both feed the same _EAInfo tile. An offline slot is not filled
                // here, and its tile keeps the hidden state from the constructor.
                if (ExternalModules.Entity.ExtAOnline)
                {
                    //Set Init ExtA
                    if (ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        Ext_OnModuleStatusChanged(ExternalModules.Entity.ExtPA, ExternalModules.Entity.ExtPA.ModuleStatus);
                    }
                    else
                    {
                        Ext_OnModuleStatusChanged(ExternalModules.Entity.ExtHA, ExternalModules.Entity.ExtHA.ModuleStatus);
                    }
                }

                // Slot B follows the same rule, with ExtPB and ExtHB feeding _EBInfo.
                if (ExternalModules.Entity.ExtBOnline)
                {
                    //Set Init ExtB
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        Ext_OnModuleStatusChanged(ExternalModules.Entity.ExtPB, ExternalModules.Entity.ExtPB.ModuleStatus);
                    }
                    else
                    {
                        Ext_OnModuleStatusChanged(ExternalModules.Entity.ExtHB, ExternalModules.Entity.ExtHB.ModuleStatus);
                    }
                }
            }
        }


        /// <summary>
        /// External process-value handlers run on the UI thread through UIHelper, and an offline
        /// sender leaves the tile text unchanged. The second delegate given to UIHelper detaches
        /// every module handler through RegisterModule(false).
        /// </summary>
        private void ExtHB_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this, () =>
            {
                if (sender.IsOnline)
                {
                    // ExtHB and ExtPB both write _EBInfo, so whichever raises last sets the text.
                    _EBInfo.ValueText = ExternalModules.Entity.ExtHB.PVText;
                }
            }, () => { RegisterModule(false); });
        }

        private void ExtHA_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this, () =>
            {
                if (sender.IsOnline)
                {
                    // ExtHA shares _EAInfo with ExtPA; the text is read from the module entity,
                    // not from sender.
                    _EAInfo.ValueText = ExternalModules.Entity.ExtHA.PVText;
                }
            }, () => { RegisterModule(false); });
        }

        private void ExtPB_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this, () =>
            {
                if (sender.IsOnline)
                {
                    // Same pattern as ExtHB, for the pressure module in slot B.
                    _EBInfo.ValueText = ExternalModules.Entity.ExtPB.PVText;
                }
            }, () => { RegisterModule(false); });
        }

        private void ExtPA_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this, () =>
            {
                if (sender.IsOnline)
                {
                    // Same pattern, for the pressure module in slot A.
                    _EAInfo.ValueText = ExternalModules.Entity.ExtPA.PVText;
                }
            }, () => { RegisterModule(false); });
        }

        /// <summary>
        /// Unit handlers ignore the unit argument and read UnitName again from the channel
        /// currently in the slot.
        /// </summary>
        private void CurrentMChannel2_OnChannelUnitChanged(IChannel sender, Unit unit)
        {
            UIHelper.UIThread(this, () =>
            {
                _TM2.UnitText = Temperature.Entity.CurrentMChannel2.UnitName;
            }, () => { RegisterModule(false); });
        }

        private void CurrentTMDiffChannel_OnChannelUnitChanged(IChannel sender, Unit unit)
        {
            UIHelper.UIThread(this, () =>
            {
                _TMDiff.UnitText = Temperature.Entity.CurrentTMDiffChannel.UnitName;
            }, () => { RegisterModule(false); });
        }

        private void CurrentMChannel1_OnChannelUnitChanged(IChannel sender, Unit unit)
        {
            UIHelper.UIThread(this, () =>
            {
                _TM1.UnitText = Temperature.Entity.CurrentMChannel1.UnitName;
            }, () => { RegisterModule(false); });
        }

        /// <summary>
        /// Value handlers also read PVText from the slot's current channel rather than from sender.
        /// </summary>
        private void CurrentMChannel2_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this, () =>
            {
                _TM2.ValueText = Temperature.Entity.CurrentMChannel2.PVText;
            }, () => { RegisterModule(false); });
        }

        private void CurrentTMDiffChannel_OnProcessValueChanged(IChannel sender)
        {

            UIHelper.UIThread(this, () =>
            {
                _TMDiff.ValueText = Temperature.Entity.CurrentTMDiffChannel.PVText;
            }, () => { RegisterModule(false); });
        }

        private void CurrentMChannel1_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this, () =>
            {
                _TM1.ValueText = Temperature.Entity.CurrentMChannel1.PVText;
            }, () => { RegisterModule(false); });
        }

        /// <summary>
        /// Runs when slot 2 is mapped to another channel. Its second UIHelper delegate detaches
        /// nothing; it resets the tile to the channel's plain Image, an empty unit and "----".
        /// </summary>
        private void Entity_OnMChannel2Changed(Temperature entity)
        {
            UIHelper.UIThread(this, () =>
            {
                // The tile's handlers leave the slot's former channel and follow the new one.
                foreach (BaseChannel channel in Temperature.MChannel2Dic.Values)
                {
                    // Going through every channel in MChannel2Dic reaches the former current
                    // channel without tracking which one it was. Removing a handler from a channel
                    // that never had it has no effect.
                    channel.OnProcessValueChanged -= CurrentMChannel2_OnProcessValueChanged;
                    channel.OnChannelUnitChanged -= new OnUnitChangedEventHandler(CurrentMChannel2_OnChannelUnitChanged);
                }
                // Subscribes to the new current channel and refreshes all three tile fields,
                // because no value event may arrive until the next reading.
                Temperature.Entity.CurrentMChannel2.OnProcessValueChanged += CurrentMChannel2_OnProcessValueChanged;
                Temperature.Entity.CurrentMChannel2.OnChannelUnitChanged += new OnUnitChangedEventHandler(CurrentMChannel2_OnChannelUnitChanged);
                _TM2.HeaderImage = Temperature.Entity.CurrentMChannel2.ActiveImage;
                _TM2.UnitText = Temperature.Entity.CurrentMChannel2.UnitName;
                _TM2.ValueText = Temperature.Entity.CurrentMChannel2.PVText;
            }, () =>
            {
                _TM2.HeaderImage = Temperature.Entity.CurrentMChannel2.Image;
                _TM2.UnitText = "";
                _TM2.ValueText = "----";
            });
        }

        /// <summary>
        /// Mirror of the slot 2 handler, for TM1 and MChannel1Dic.
        /// </summary>
        private void Entity_OnMChannel1Changed(Temperature entity)
        {
            UIHelper.UIThread(this, () =>
            {
                // The tile's handlers leave the slot's former channel and follow the new one.
                foreach (BaseChannel channel in Temperature.MChannel1Dic.Values)
                {
                    // Detaches from every slot 1 channel before attaching to the current one, so
                    // each handler stays attached to a single channel.
                    channel.OnProcessValueChanged -= CurrentMChannel1_OnProcessValueChanged;
                    channel.OnChannelUnitChanged -= new OnUnitChangedEventHandler(CurrentMChannel1_OnChannelUnitChanged);
                }
                Temperature.Entity.CurrentMChannel1.OnProcessValueChanged += CurrentMChannel1_OnProcessValueChanged;
                Temperature.Entity.CurrentMChannel1.OnChannelUnitChanged += new OnUnitChangedEventHandler(CurrentMChannel1_OnChannelUnitChanged);
                _TM1.HeaderImage = Temperature.Entity.CurrentMChannel1.ActiveImage;
                _TM1.UnitText = Temperature.Entity.CurrentMChannel1.UnitName;
                _TM1.ValueText = Temperature.Entity.CurrentMChannel1.PVText;
            }, () =>
            {
                _TM1.HeaderImage = Temperature.Entity.CurrentMChannel1.Image;
                _TM1.UnitText = "";
                _TM1.ValueText = "----";
            });
        }

        /// <summary>
        /// Maps each status change to slot A (PA, HA) or slot B (PB, HB). Normal shows the tile
        /// with its active image and unit; any other status hides it and resets image, unit and
        /// value to placeholders. On Normal the value text is not set here; it comes with the next
        /// process-value event.
        /// </summary>
        private void Ext_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            UIHelper.UIThread(this, () =>
            {
                // Module types other than these four match no case and change nothing.
                switch (sender.ModuleType)
                {
                    case ModuleType.ExternalPA:
                        if (status == ModuleStatus.Normal)
                        {
                            _EAInfo.Visible = true;
                            _EAInfo.HeaderImage = ExternalModules.Entity.ExtPA.ActiveImage;
                            _EAInfo.UnitText = ExternalModules.Entity.ExtPA.UnitName;
                        }
                        else
                        {
                            _EAInfo.Visible = false;

                            _EAInfo.HeaderImage = ExternalModules.Entity.ExtPA.Image;
                            _EAInfo.UnitText = "";
                            _EAInfo.ValueText = "----";
                        }
                        break;
                    case ModuleType.ExternalPB:
                        if (status == ModuleStatus.Normal)
                        {
                            _EBInfo.Visible = true;
                            _EBInfo.HeaderImage = ExternalModules.Entity.ExtPB.ActiveImage;
                            _EBInfo.UnitText = ExternalModules.Entity.ExtPB.UnitName;
                        }
                        else
                        {
                            _EBInfo.Visible = false;

                            _EBInfo.HeaderImage = ExternalModules.Entity.ExtPB.Image;
                            _EBInfo.UnitText = "";
                            _EBInfo.ValueText = "----";
                        }
                        break;
                    case ModuleType.ExternalHA:
                        if (status == ModuleStatus.Normal)
                        {
                            _EAInfo.Visible = true;
                            _EAInfo.HeaderImage = ExternalModules.Entity.ExtHA.ActiveImage;
                            _EAInfo.UnitText = ExternalModules.Entity.ExtHA.UnitName;
                        }
                        else
                        {
                            _EAInfo.Visible = false;

                            _EAInfo.HeaderImage = ExternalModules.Entity.ExtHA.Image;
                            _EAInfo.UnitText = "";
                            _EAInfo.ValueText = "----";
                        }
                        break;
                    case ModuleType.ExternalHB:
                        if (status == ModuleStatus.Normal)
                        {
                            _EBInfo.Visible = true;
                            _EBInfo.HeaderImage = ExternalModules.Entity.ExtHB.ActiveImage;
                            _EBInfo.UnitText = ExternalModules.Entity.ExtHB.UnitName;
                        }
                        else
                        {
                            _EBInfo.Visible = false;

                            _EBInfo.HeaderImage = ExternalModules.Entity.ExtHB.Image;
                            _EBInfo.UnitText = "";
                            _EBInfo.ValueText = "----";
                        }
                        break;
                }
            }, () => { RegisterModule(false); });

        }
        #endregion Register Module

       
        #region ucRunningInfo UpdateUI
        /// <summary>
        /// The date goes into the tile's unit line and the time into its value line. The second
        /// UIHelper delegate calls RegisterEvents(false), which detaches the clock, battery, BLE,
        /// barometer and diagnosis handlers together.
        /// </summary>
        private void SystemClock_OnDateTimeChanged(object sender, DateTimeEx dateTimeEx)
        {
            UIHelper.UIThread(this, () =>
            {
                _DateTimeInfo.UnitText = dateTimeEx.ToDateString();
                _DateTimeInfo.ValueText = dateTimeEx.ToTimeString();
            }, () => { RegisterEvents(false); });
        }


        private void _DateTimeInfo_Tapped(object sender, EventArgs e)
        {
            // The flag is set through SetTappedDataTimeEventEnable. When it is true but no hook is
            // attached, the tap does nothing.
            if (isTappedDataTimeEventEnable)
            {
                if (OnSystemDateTimeInfoTapped != null)
                    OnSystemDateTimeInfoTapped(sender, e);
            }
        }
        #endregion DateTime

        #region PowerStatus ...
        private void PowerManager_OnBatteryStatusInfoChanged(object sender, BatteryStatusInfo batInfo)
        {
            UIHelper.UIThread(this, () =>
            {
                // For example, LifePercent 75 shows "75% " with a trailing space. Only the unit
                // line is written; ValueText is not touched.
                _BatteryInfo.UnitText = batInfo.LifePercent.ToString() + "% ";
            }, () => { RegisterEvents(false); });

        }

        private void _BatteryInfo_Tapped(object sender, EventArgs e)
        {
            // Gated like the date/time tap; raises the static hook only when one is attached.
            if (isTappedBatteryEventEnable)
            {
                if (OnBatteryInfoTapped != null)
                {
                    OnBatteryInfoTapped(sender, e);
                }
            }
        }
        #endregion PowerStatus ...

        #region ATM
        private void ATM_OnPVChanged(IChannel sender, TVar value)
        {
            UIHelper.UIThread(this, () =>
            {
                // Updates only when the barometer's temperature variable exists; until then, both
                // the ATM and Temp tiles keep their earlier text. One event refreshes both tiles
                // because they read from the same BMP entity.
                if (Module.ExternalModules.BMP.Entity.TemperatureVar != null )
                {
                    _ATMInfo.UnitText = BMP.Entity.UnitName;
                    _ATMInfo.ValueText = BMP.Entity.PVText;

                    _TempInfo.UnitText = BMP.Entity.TemperatureVar.UnitName;
                    _TempInfo.ValueText = BMP.Entity.TemperatureVar.ValueText;
                }
            }, () => { RegisterEvents(false); });

        }

        private void _TempInfo_Tapped(object sender, EventArgs e)
        {
            // The picker opens with the current barometer temperature unit selected.
            using (var selectionsBoxForm = new SelectionsBoxForm(Tempunits, BMP.Entity.TemperatureVar.Unit))
            {
                selectionsBoxForm.Title = StringsManager.GetString("UnitSelect");

                // In DataLogger mode the method returns before the dialog is shown, and the using
                // block still disposes the form.
                if (ChannelManager.Entity.Mode == ManagerMode.DataLogger)
                {
                    return;
                }

                if (selectionsBoxForm.ShowDialog() == DialogResult.OK)
                {
                    // The chosen unit is passed on as a TemperatureUnit; the tile text is not
                    // changed here but by ATM_OnPVChanged.
                    Module.ExternalModules.BMP.Entity.SetTemperatureUnit(selectionsBoxForm.unit as TemperatureUnit);
                }
            }
        }

        private void _ATMInfo_Tapped(object sender, EventArgs e)
        {
            // This flag stops the picker even when the tile itself is still enabled, since both
            // are set together only by SetTappedATMEnable.
            if (_ChangeATMUnitEnable)
            {
                using (var selctionsBoxForm = new SelectionsBoxForm(BMP.Entity.UnitOptions, BMP.Entity.Unit))
                {
                    if (ChannelManager.Entity.Mode == ManagerMode.DataLogger)
                    {
                        return;
                    }

                    selctionsBoxForm.Title = StringsManager.GetString("UnitSelect");

                    if (selctionsBoxForm.ShowDialog() == DialogResult.OK)
                    {
                        // A false return from SetUnit plays the error sound; nothing else is
                        // reported and the dialog is already closed.
                        if (!Module.ExternalModules.BMP.Entity.SetUnit(selctionsBoxForm.unit))
                            Sound.Error();
                    }
                }
            }
        }
        #endregion ATM

        #region LockButton

        private void btnLock_Tapped(object sender, EventArgs e)
        {
            // Flips the global screen-lock state and closes the control center, whether locking or
            // unlocking.
            BRILERO.Windows.ScreenLocker.Entity.Locked = !BRILERO.Windows.ScreenLocker.Entity.Locked;
            this.Close();
        }

        #endregion LockButton

        #region Blue tooth
        /// <summary>
        /// Ready shows the on icon, Connected the connected icon, and any other status the off
        /// icon; the previous status is not used.
        /// </summary>
        private void Entity_OnBLEStateChanged(BLEServiceStatus curStatus, BLEServiceStatus preStatus)
        {
            UIHelper.UIThread(this, () =>
            {
                if (curStatus == BLEServiceStatus.Ready)
                    btnBlueTooth.Image = ImagesManager.ControlCenter.BlueToothOn;
                else if (curStatus == BLEServiceStatus.Connected)
                    btnBlueTooth.Image = ImagesManager.ControlCenter.BlueToothConnected;
                else
                    btnBlueTooth.Image = ImagesManager.ControlCenter.BlueToothOff;
            }, () => { RegisterEvents(false); });
        }

        private void btnBlueTooth_Tapped(object sender, EventArgs e)
        {
            UIHelper.UIThread(this, () =>
            {
                // The tap toggles broadcasting: Connected or Ready stops it, and any other status
                // starts it. The icon is not changed here; it follows the next OnStatusChanged
                // event.
                if (BLEService.Instance.Status == BLEServiceStatus.Connected || BLEService.Instance.Status == BLEServiceStatus.Ready)
                {
                    BLEService.Instance.StopBroadcasting();
                }
                else
                {
                    BLEService.Instance.StartBroadcasting();
                }
            }, () => { RegisterEvents(false); });
        }



        #endregion BlueTooth

        #region Snapshot
        /// <summary>
        /// Closes the control center first. A one-shot 200 ms WinForms timer then calls CopyScreen
        /// on the UI thread, so the close is processed before the screen is captured.
        /// </summary>
        private void _SnapshotInfo_Tapped(object sender, EventArgs e)
        {
            this.Close();

            var shot = new System.Windows.Forms.Timer();
            shot.Tick += (s, a) =>
            {
                // Disabling first prevents a second tick while CopyScreen runs; the timer then
                // disposes itself.
                shot.Enabled = false;
                BRILERO.Core.Snapshot.Entity.CopyScreen();
                shot.Dispose();
            };

            shot.Interval = 200;

            shot.Enabled = true;
        }
        #endregion Snapshot

        #region Notify
        private void btnNotify_Tapped(object sender, EventArgs e)
        {
            // Raises the static diagnosis hook, if one is attached.
            if (OnDiagnosisCenterTapped != null)
                OnDiagnosisCenterTapped(sender, e);
        }

        private void ExceptionDiagnosingStatusChanged(bool diagnosed)
        {
            // Uses UIThreadSafe with no second delegate; true shows the alarm icon and false the
            // normal notify icon.
            UIHelper.UIThreadSafe(this, () =>
            {
                if (diagnosed)
                {
                    btnNotify.Image = ImagesManager.ControlCenter.NotifyAlarm;
                }
                else
                {
                    btnNotify.Image = ImagesManager.ControlCenter.Notify;
                }
            });
        }

        #endregion

        #region Dispose
        private void ucRunningInfoForm_Disposed(object sender, EventArgs e)
        {
            // Detaches the singleton event handlers again when the form is disposed.
            RegisterEvents(false);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing detaches the tile tap handlers and every singleton subscription, so the
            // long-lived sources stop calling into this form.
            this.btnBack.Click -= BtnBack_Click;

            _EAInfo.Tapped -= _EAInfo_Tapped;
            _EBInfo.Tapped -= _EBInfo_Tapped;

            RegisterEvents(false);

            RegisterModule(false);

            base.OnClosing(e);
        }


        private void BtnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion Dispose

        /// <summary>
        /// Controls whether the date/time tile raises OnSystemDateTimeInfoTapped; the tile stays
        /// enabled either way.
        /// </summary>
        public void SetTappedDataTimeEventEnable(bool enable)
        {
            this.isTappedDataTimeEventEnable = enable;
        }
        /// <summary>
        /// Set Touch *Change ATM Units*  Enabled
        /// </summary>
        /// <param name="enable"></param>
        public void SetTappedATMEnable(bool enable)
        {
            // Sets both the flag checked in _ATMInfo_Tapped and the tile's Enabled state.
            _ChangeATMUnitEnable = enable;
            _ATMInfo.Enabled = enable;
        }

        #region WINDOWS FORM
        private System.ComponentModel.IContainer components = null;
        private BRILERO.Windows.Forms.ucButton btnLock;
        private BRILERO.Windows.Forms.ucButton btnBlueTooth;
        private BRILERO.Windows.Forms.ucButton btnNotify;
        private BRILERO.Windows.Forms.ucButton btnBack;

        /// <summary>
        /// Disposes the designer components and any timer assigned to _Timer. The timer is stopped
        /// before disposal and cleared, so a second Dispose call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (_Timer != null)
            {
                _Timer.Enabled = false;
                _Timer.Dispose();
                _Timer = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for the fixed 480×800 form: a full-width 56 px back strip at the top,
        /// with lock (x=247) and Bluetooth (x=365) sharing the row at y=70 and notify below them at
        /// y=256. The constructor changes the images, colours and, in some modes, the sizes of
        /// these buttons afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBlueTooth = new BRILERO.Windows.Forms.ucButton();
            this.btnLock = new BRILERO.Windows.Forms.ucButton();
            this.btnNotify = new BRILERO.Windows.Forms.ucButton();
            this.btnBack = new BRILERO.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // btnBlueTooth
            // 
            this.btnBlueTooth.Location = new System.Drawing.Point(365, 70);
            this.btnBlueTooth.Name = "btnBlueTooth";
            this.btnBlueTooth.Round = true;
            this.btnBlueTooth.Size = new System.Drawing.Size(104, 175);
            this.btnBlueTooth.TabIndex = 1;
            this.btnBlueTooth.TextHeight = 50;
            this.btnBlueTooth.TransParent = false;
            this.btnBlueTooth.Tapped += (this.btnBlueTooth_Tapped);
            // 
            // btnLock
            // 
            this.btnLock.Location = new System.Drawing.Point(247, 70);
            this.btnLock.Name = "btnLock";
            this.btnLock.Round = true;
            this.btnLock.Size = new System.Drawing.Size(104, 175);
            this.btnLock.TabIndex = 0;
            this.btnLock.TextHeight = 50;
            this.btnLock.TransParent = false;
            this.btnLock.Tapped += new System.EventHandler(this.btnLock_Tapped);
            // 
            // btnNotify
            // 
            this.btnNotify.Location = new System.Drawing.Point(247, 256);
            this.btnNotify.Name = "btnNotify";
            this.btnNotify.Round = true;
            this.btnNotify.Size = new System.Drawing.Size(222, 82);
            this.btnNotify.TabIndex = 1;
            this.btnNotify.TextHeight = 50;
            this.btnNotify.TransParent = false;
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 0);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(480, 56);
            this.btnBack.TabIndex = 0;
            this.btnBack.TextHeight = 50;
            this.btnBack.TransParent = true;
            this.btnBack.Tapped += new System.EventHandler(this.BtnBack_Click);
            // 
            // ucControlCenter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.btnNotify);
            this.Controls.Add(this.btnBlueTooth);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnLock);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucControlCenter";
            this.StatusBarVisible = false;
            this.Text = "ucControlCenter";
            this.ResumeLayout(false);

        }


        #endregion WINDOWS FORM
    }
}
