/*
 * A touch panel that shows one measuring channel: its item name and icon, a large value whose
 * colour marks overrange or stable readings, the unit, a row of up to five statistic values, and
 * zero, reset and menu buttons. The constructor takes the channel from ChannelManager by number
 * and subscribes to the external pressure and humidity modules, picking the A or B module pair by
 * channel number, or by function type in data-logger mode. A module status event replaces
 * CurrentChannel with that module when it is online, or with null when it is not. The
 * CurrentChannel setter moves the channel event subscriptions to the new channel and redraws the
 * labels. Event handlers do their work through UIHelper.UIThread and pass it a second delegate
 * that detaches events. Setting LayoutStyle runs Relayout, which sets fonts, sizes and positions
 * from the style or, for automatic layout, from the current height.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using SelreFen.OS;
using SelreFen.Conversion;
using SelreFen.Application.Core;
using BRILERO.Core;
using BRILERO.Module;
using BRILERO.Module.Base;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using BRILERO.Module.ExternalModules;
using BRILERO.Windows.Forms;
using BRILERO.UI.Components;
using BRILERO.UI.Components.Components;
using SelreFen.IO.Profile;
using BRILERO.Module.Functions;
using SelreFen.Formulae;

namespace BRILERO.UI.Base.Channels
{
    /// <summary>
    /// External pressure control
    /// </summary>
    public class ucExtMeasure : BRILERO.Windows.Forms.ucUserControl
    {

        #region Fields
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The shared ExternalModules instance; its ExtPA, ExtHA, ExtPB and ExtHB modules are the
        /// event sources that RegisterEvents and DataLoggerRegisterEvents attach to and detach
        /// from.
        /// </summary>
        private ExternalModules _externalModules = ExternalModules.Entity;
        /// <summary>
        /// Replaced by the constructor argument. RegisterEvents treats 2 as the A pair (ExtPA,
        /// ExtHA) and any other value as the B pair (ExtPB, ExtHB).
        /// </summary>
        private int _channelNo = 2;

        /// <summary>
        /// Popup menu opened from btnMenu. The CurrentChannel setter keeps its channel in step, and
        /// Dispose releases it because it is not among the controls added in InitializeComponent.
        /// </summary>
        private ucMeasureBtnMenu BTNMenu = new ucMeasureBtnMenu();
        private bool isFolded = false;
        /// <summary>
        /// Normal value colour. Overrange readings use the theme's AlarmTextClr and stable readings
        /// use StabledTextClr; both fall back to this colour.
        /// </summary>
        private Color valueColor = Resources.ThemesManager.Theme.ForeColor;
        /// <summary>
        /// Passed to BTNMenu.Show when the menu button is tapped.
        /// </summary>
        private MenuPopupDirection _toolMenuPopupDirection = MenuPopupDirection.Bottom;
        /// <summary>
        /// Read by Relayout; it is only changed through the LayoutStyle property, which relayouts
        /// at once.
        /// </summary>
        private ChannelLayoutStyle _LayoutStyle;
        BaseChannel _currentChannel = null;
        #endregion

        #region Ctor
        /// <summary>
        /// channelNo is used twice: as the index into ChannelManager.Entity.CurrentChannels, and
        /// kept in _channelNo to pick the module pair in RegisterEvents.
        /// </summary>
        public ucExtMeasure(int channelNo)
        {
            InitializeComponent();
            // Batches the image and font changes; ResumeLayout(false) at the end lets them take
            // effect without forcing an immediate layout pass.
            SuspendLayout();
            this.btnReset.Image = Resources.ImagesManager.General.Reset;            
            // These fonts replace the designer's SimSun fonts and match the TwoChannels sizes in
            // Relayout.
            this.lblItem.Font = new System.Drawing.Font("Arial", 14, FontStyle.Bold);
            this.lblValue.Font = new System.Drawing.Font("Arial", 70, FontStyle.Bold);
            this.lblValue.ForeColor = valueColor;
            this.lblUnit.Font = new System.Drawing.Font("Arial", 22, FontStyle.Bold);
            this.btnMenu.Image = Resources.ImagesManager.Menu.More;
            this.btnMenu.ActiveImage = Resources.ImagesManager.Menu.More_Active;
            this.btnZero.Image = Resources.ImagesManager.General.Zero;
            this.btnZero.ActiveImage = Resources.ImagesManager.General.ZeroActive;
            this.BottomBorder = true;
            this.Border = false;           
            _channelNo = channelNo;
            // Set through the property, not the field, so the labels, zero button, menu and
            // channel event subscriptions are in place before any module events are attached.
            // LayoutForDataLogger and DataLoggerRegisterEvents read CurrentChannel.FunctionType,
            // so this assignment has to come first.
            CurrentChannel = ChannelManager.Entity.CurrentChannels[channelNo];
            // In data-logger mode the panel is made tall and the module events depend on the
            // channel's function type. In every other mode they depend on the channel number.
            if (ChannelManager.Entity.Mode == ManagerMode.DataLogger)
            {
                LayoutForDataLogger();
                DataLoggerRegisterEvents(true);
            }
            else
            {
                // When a module of the chosen pair is already online, RegisterEvents replays its
                // status, and that replay replaces CurrentChannel with the module.
                RegisterEvents(true);
            }
            ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Module and channel events are detached whatever the disposing flag is, so the shared
        /// modules and the channel stop invoking handlers on this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            RegisterEvents(false);
            RegisterModuleEvents(false);
            // BTNMenu is created and owned here, so it is released only on an explicit dispose and
            // only once.
            if (disposing && BTNMenu != null && !BTNMenu.IsDisposed) BTNMenu.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblItem = new BRILERO.Windows.Forms.ucLabel();
            this.lblValue = new BRILERO.Windows.Forms.ucNumericLabel();
            this.btnMenu = new BRILERO.Windows.Forms.ucButton();
            this.lblUnit = new BRILERO.Windows.Forms.ucLabel();         
            this.logobar = new BRILERO.UI.Components.Components.ucIconBar();
            this.Statistic = new BRILERO.UI.Components.Components.ucStatistic();
            this.btnReset = new BRILERO.Windows.Forms.ucButton();
            this.lblItemImg = new BRILERO.Windows.Forms.ucLabel();
            this.btnZero = new BRILERO.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // btnZero
            // 
            this.btnZero.CancelSelectedColor = false;
            this.btnZero.Location = new System.Drawing.Point(420, 215);
            this.btnZero.Name = "btnZero";
            this.btnZero.Size = new System.Drawing.Size(48, 48);
            this.btnZero.TabIndex = 13;
            this.btnZero.TextHeight = 50;
            this.btnZero.TransParent = true;
            this.btnZero.Tapped += new System.EventHandler(this.btnZero_Tapped);
            // 
            // lblItem
            // 
            this.lblItem.Alignment = BRILERO.Windows.Forms.Alignment.MiddleLeft;
            this.lblItem.DashBorder = false;
            this.lblItem.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.lblItem.Location = new System.Drawing.Point(73, 10);
            this.lblItem.Name = "lblItem";
            this.lblItem.Size = new System.Drawing.Size(187, 50);
            this.lblItem.TabIndex = 0;
            this.lblItem.AutoAdjustmentFont = true;
            this.lblItem.FormatTextAsRange = true;
            this.lblItem.TextImageRelationStyle = BRILERO.Windows.Forms.TextImageRelationStyle.ImageLeftTextRight;
            this.lblItem.OpenTextRectBackgroundBlock = true;
            // 
            // lblItemImg
            // 
            this.lblItemImg.Alignment = BRILERO.Windows.Forms.Alignment.MiddleLeft;
            this.lblItemImg.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.lblItemImg.IsDefaultColorKey = false;
            this.lblItemImg.Location = new System.Drawing.Point(15, 10);
            this.lblItemImg.Name = "lblItemImg";
            this.lblItemImg.Size = new System.Drawing.Size(50, 50);
            this.lblItemImg.TabIndex = 0;
            this.lblItemImg.TextImageRelationStyle = BRILERO.Windows.Forms.TextImageRelationStyle.ImageLeftTextRight;
            // 
            // lblValue
            // 
            this.lblValue.Alignment = BRILERO.Windows.Forms.Alignment.BottomLeft;
            this.lblValue.DashBorder = false;
            this.lblValue.Location = new System.Drawing.Point(0, 117);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(415, 120);
            this.lblValue.TabIndex = 1;
            this.lblValue.TextImageRelationStyle = BRILERO.Windows.Forms.TextImageRelationStyle.Overlay;
            // 
            // btnMenu
            // 
            this.btnMenu.CancelSelectedColor = false;
            this.btnMenu.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.btnMenu.Location = new System.Drawing.Point(420, 11);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(48, 48);
            this.btnMenu.TabIndex = 2;
            this.btnMenu.TextHeight = 50;
            this.btnMenu.TransParent = true;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // lblUnit
            // 
            this.lblUnit.Alignment = BRILERO.Windows.Forms.Alignment.BottomLeft;
            this.lblUnit.AutoAdjustmentFont = true;
            this.lblUnit.DashBorder = false;
            this.lblUnit.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.lblUnit.Location = new System.Drawing.Point(70, 66);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(345, 50);
            this.lblUnit.TabIndex = 3;
            this.lblUnit.Wrapped = false;
            this.lblUnit.TextImageRelationStyle = BRILERO.Windows.Forms.TextImageRelationStyle.Overlay;
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(260, 15);
            this.btnReset.Name = "btnMenu";
            this.btnReset.Size = new System.Drawing.Size(50, 50);
            this.btnReset.TabIndex = 5;
            this.btnReset.TextHeight = 50;
            this.btnReset.TransParent = true;
            this.btnReset.Tapped += new System.EventHandler(this.OnResetClick);
            // 
            // Statistic
            // 
            this.Statistic.Border = false;
            this.Statistic.Font = new System.Drawing.Font("Lucida Sans Unicode", 16F);
            this.Statistic.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.Statistic.Location = new System.Drawing.Point(0, 170);
            this.Statistic.Name = "lblSixVValue";
            this.Statistic.Size = new System.Drawing.Size(480, 55);
            // 
            // logobar
            // 
            this.logobar.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.logobar.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.logobar.Location = new System.Drawing.Point(320, 20);
            this.logobar.Name = "logobar";
            this.logobar.Size = new System.Drawing.Size(80, 40);
            this.logobar.TabIndex = 7;
            // 
            // ucExtMeasure
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.logobar);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblItem);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.btnZero);
            this.Controls.Add(this.Statistic);
            this.Controls.Add(this.lblItemImg);
            this.Controls.Add(this.btnReset);
            this.Name = "ucExtMeasure";
            this.Size = new System.Drawing.Size(480, 226);
            this.ResumeLayout(false);
        }

        private BRILERO.Windows.Forms.ucLabel lblItem;
        /// <summary>
        /// Main reading. Its text comes from the module's PVText, and its colour is set by the
        /// overrange and stable handlers.
        /// </summary>
        private BRILERO.Windows.Forms.ucNumericLabel lblValue;
        private BRILERO.Windows.Forms.ucButton btnMenu;
        /// <summary>
        /// Tapping it opens unit selection. The tap handler is attached only while the current
        /// channel has UnitOptions.
        /// </summary>
        private BRILERO.Windows.Forms.ucLabel lblUnit;
        /// <summary>
        /// Shows feature icons, for example filter and scale, through OnChannelFeatureStateChanged.
        /// </summary>
        private BRILERO.UI.Components.Components.ucIconBar logobar;
        /// <summary>
        /// Holds five secondary value labels (SV, TV, FV, fifth, sixth). JudgeVisible sets which of
        /// them show, and Ext_OnProcessValueChanged fills in only the visible ones.
        /// </summary>
        private BRILERO.UI.Components.Components.ucStatistic Statistic;
        private BRILERO.Windows.Forms.ucLabel lblItemImg;
        /// <summary>
        /// Resets the channel's data statistics. JudgeVisible shows it only when statistics are
        /// enabled and the panel is at least 226 px tall.
        /// </summary>
        private BRILERO.Windows.Forms.ucButton btnReset;
        /// <summary>
        /// Shown according to the channel's ZeroEnable. Relayout places it vertically.
        /// </summary>
        private BRILERO.Windows.Forms.ucButton btnZero;
        #endregion

        #region Properties
        /// <summary>
        /// The setter repaints the value at once. The overrange and stable handlers return to this
        /// colour when neither condition holds.
        /// </summary>
        public Color ValueColor
        {
            get { return valueColor; }
            set
            {
                valueColor = value;
                this.lblValue.ForeColor = value;
            }
        }

        public MenuPopupDirection ToolMenuPopupDirection
        {
            get { return _toolMenuPopupDirection; }
            set { _toolMenuPopupDirection = value; }
        }

        /// <summary>
        /// Any object that is not null can be assigned, including an ExternalModules module. The
        /// module status handlers use this to swap the displayed source.
        /// </summary>
        public BaseChannel CurrentChannel
        {
            get { return _currentChannel; }
            // Assigning the same channel again is harmless, because RegisterModuleEvents removes
            // before it adds. A null value resets the three texts to "---" and detaches the unit tap.
            set
            {
                // Must run before the field is replaced, because RegisterModuleEvents detaches
                // from whatever channel _currentChannel holds, here the old one.
                RegisterModuleEvents(false);
                _currentChannel = value;
                if (_currentChannel == null) // Clear value
                {
                    this.lblUnit.Tapped -= new EventHandler(lblUnit_Tapped);
                    this.lblItem.Text = "---";
                    this.lblUnit.Text = "---";
                    this.lblValue.Text = "---";
                }
                else
                {
                    // With the new channel in the field, this removes any handlers already on it
                    // and sets up the unit tap from its UnitOptions, so the attach below never
                    // stacks duplicates.
                    RegisterModuleEvents(false);
                    lblItemImg.Image = CurrentChannel.ActiveImage;
                    this.lblItem.Text = CurrentChannel.ItemText;
                    this.lblUnit.Text = CurrentChannel.UnitName;
                    this.lblValue.ForeColor = valueColor;
                    btnZero.Visible = CurrentChannel.ZeroEnable;
                    // The menu receives the channel before InitializeMenu rebuilds it.
                    BTNMenu.CurrentChannel = _currentChannel;
                    BTNMenu.InitializeMenu();
                    BTNMenu.CurrentChannel = _currentChannel;
                    // Attaches to the new channel and replays its filter, scale, overrange and
                    // stable states, so the icons and value colour are correct without waiting for
                    // events.
                    RegisterModuleEvents(true);
                }               
            }
        }
        public ChannelLayoutStyle LayoutStyle
        {
            get { return _LayoutStyle; }
            // Relayout runs even when no channel is set. The menu is only rebuilt and flagged to
            // recompute its popup position when a channel exists.
            set { _LayoutStyle = value; 
                Relayout();
                if(CurrentChannel!=null)
                {
                    BTNMenu.InitializeMenu();
                    BTNMenu.NeedMenuLocationChange = true;
                }
            }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Every call first removes all handlers from the four modules, so repeated calls never
        /// register a handler twice, and false only detaches. With true, channel 2 listens to ExtPA
        /// and ExtHA and any other channel listens to ExtPB and ExtHB. The pressure module then
        /// takes precedence for the initial replay. For example, with channel 2, ExtPA offline and
        /// ExtHA online, the ExtHA status is replayed, which sets CurrentChannel to ExtHA.
        /// </summary>
        public void RegisterEvents(bool initial)
        {
            // Each new delegate for the same target and method compares equal to the one added
            // earlier, so -= removes it. When nothing was added, the removal does nothing.
            _externalModules.ExtPA.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
            _externalModules.ExtPA.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);

            _externalModules.ExtHA.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
            _externalModules.ExtHA.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);

            _externalModules.ExtPB.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);
            _externalModules.ExtPB.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);            

            _externalModules.ExtHB.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);
            _externalModules.ExtHB.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);

            _externalModules.ExtHB.OnChannelConfigChanged -= new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
            _externalModules.ExtHA.OnChannelConfigChanged -= new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
            _externalModules.ExtPB.OnChannelConfigChanged -= new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
            _externalModules.ExtPA.OnChannelConfigChanged -= new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);

            if (initial)
            {
                if (_channelNo == 2)
                {
                    _externalModules.ExtPA.OnChannelConfigChanged += new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
                    _externalModules.ExtPA.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
                    _externalModules.ExtPA.OnProcessValueChanged += new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);

                    _externalModules.ExtHA.OnChannelConfigChanged += new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
                    _externalModules.ExtHA.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
                    _externalModules.ExtHA.OnProcessValueChanged += new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);

                    // Only one module of the pair is replayed. Status comes first so that
                    // CurrentChannel is already the module when the config refresh compares
                    // senders.
                    if (_externalModules.ExtPA.IsOnline)
                    {
                        ExtA_OnModuleStatusChanged(_externalModules.ExtPA, _externalModules.ExtPA.ModuleStatus);
                        Ext_OnChannelConfigChanged(_externalModules.ExtPA, _externalModules.ExtPA.CurrentConfig);
                    }
                    else if (_externalModules.ExtHA.IsOnline)
                    {
                        ExtA_OnModuleStatusChanged(_externalModules.ExtHA, _externalModules.ExtHA.ModuleStatus);
                        Ext_OnChannelConfigChanged(_externalModules.ExtHA, _externalModules.ExtHA.CurrentConfig);
                    }
                }
                else
                {
                    // B pair: the same wiring as above, but with the B status handler, which maps
                    // status changes to ExtPB or ExtHB.
                    _externalModules.ExtHB.OnChannelConfigChanged += new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
                    _externalModules.ExtPB.OnChannelConfigChanged += new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);

                    _externalModules.ExtPB.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);
                    _externalModules.ExtPB.OnProcessValueChanged += new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);
                    _externalModules.ExtHB.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);
                    _externalModules.ExtHB.OnProcessValueChanged += new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);
                    if (_externalModules.ExtPB.IsOnline)
                    {
                        ExtB_OnModuleStatusChanged(_externalModules.ExtPB, _externalModules.ExtPB.ModuleStatus);
                        Ext_OnChannelConfigChanged(_externalModules.ExtPB, _externalModules.ExtPB.CurrentConfig);
                    }
                    else if (_externalModules.ExtHB.IsOnline)
                    {
                        ExtB_OnModuleStatusChanged(_externalModules.ExtHB, _externalModules.ExtHB.ModuleStatus);
                        Ext_OnChannelConfigChanged(_externalModules.ExtHB, _externalModules.ExtHB.CurrentConfig);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no channel is set. Both true and false first detach the four channel
        /// events and reset the unit tap. Note that false still re-adds the tap when UnitOptions is
        /// present. With true it subscribes again and replays the current states through the
        /// handlers.
        /// </summary>
        private void RegisterModuleEvents(bool initial)
        {
            if (_currentChannel != null)
            {
                CurrentChannel.OnStabledStatusChanged -= new OnStabledStatusChangedEventHandler(CurrentChannel_OnStabledStatusChanged);
                _currentChannel.OnChannelFeatureStateChanged -= new OnChannelFeatureStateChangedEventHandler(_currentChannel_OnChannelFeatureStateChanged);
                _currentChannel.OnChannelUnitChanged -= new OnUnitChangedEventHandler(_currentChannel_OnChannelUnitChanged);
                CurrentChannel.OnOverrangeChanged -= new OnOverrangeChangedEventHandler(CurrentChannel_OnOverrangeChanged);
                // Removing before adding keeps at most one tap handler. A channel without
                // UnitOptions leaves the unit label untappable.
                this.lblUnit.Tapped -= new EventHandler(lblUnit_Tapped);
                if (_currentChannel.UnitOptions != null)
                {
                    this.lblUnit.Tapped += new EventHandler(lblUnit_Tapped);
                }

                if (initial)
                {
                    CurrentChannel.OnOverrangeChanged += new OnOverrangeChangedEventHandler(CurrentChannel_OnOverrangeChanged);
                    CurrentChannel.OnStabledStatusChanged += new OnStabledStatusChangedEventHandler(CurrentChannel_OnStabledStatusChanged);
                    _currentChannel.OnChannelUnitChanged += new OnUnitChangedEventHandler(_currentChannel_OnChannelUnitChanged);
                    _currentChannel.OnChannelFeatureStateChanged += new OnChannelFeatureStateChangedEventHandler(_currentChannel_OnChannelFeatureStateChanged);
                    // Filter and scale settings are optional; only the ones present are replayed
                    // into the icon bar. The sender is null because the handler ignores it.
                    if (_currentChannel.ChannelSettings.FilterConfig != null)
                        _currentChannel_OnChannelFeatureStateChanged(null, FeatureType.Filter, _currentChannel.ChannelSettings.FilterConfig.Enable);
                    if (_currentChannel.ChannelSettings.ScaleConfig != null)
                        _currentChannel_OnChannelFeatureStateChanged(null, FeatureType.Scale, _currentChannel.ChannelSettings.ScaleConfig.ScaleEnable);
                    // The config argument is unused by the handler. With CurrentChannel as sender,
                    // the refresh also redraws the value.
                    Ext_OnChannelConfigChanged(CurrentChannel, null);
                    // Overrange is replayed before the stable state. The stable handler checks
                    // IsOverRange itself, so the alarm colour wins either way.
                    CurrentChannel_OnOverrangeChanged(CurrentChannel, CurrentChannel.IsOverRange);
                    if (CurrentChannel is PressureChannel) 
                    {
                        CurrentChannel_OnStabledStatusChanged(CurrentChannel, (CurrentChannel as PressureChannel).Stabled);
                    }
                }
            }
        }
        /// <summary>
        /// set the event handler for datalogger.
        /// </summary>
        public void DataLoggerRegisterEvents(bool initial)
        {
            // Same detach-first pattern as RegisterEvents, plus the BMP tared-value handler used
            // for barometric channels.
            _externalModules.ExtPA.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
            _externalModules.ExtPA.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);

            _externalModules.ExtHA.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
            _externalModules.ExtHA.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);

            _externalModules.ExtPB.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);
            _externalModules.ExtPB.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);

            _externalModules.ExtHB.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);
            _externalModules.ExtHB.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);

            _externalModules.ExtHB.OnChannelConfigChanged -= new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
            _externalModules.ExtHA.OnChannelConfigChanged -= new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
            _externalModules.ExtPB.OnChannelConfigChanged -= new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
            _externalModules.ExtPA.OnChannelConfigChanged -= new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);

            BMP.Entity.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(ATM_OnPVChanged);

            if (initial)
            {
                // PressureAndAnalog and PressureAndDigital channels use the A pair, and Baro
                // channels listen only to BMP. Every other function type uses the B pair.
                // CurrentChannel must be set when initial is true.
                if (CurrentChannel.FunctionType == FunctionType.PressureAndAnalog || CurrentChannel.FunctionType == FunctionType.PressureAndDigital)
                {
                    _externalModules.ExtPA.OnChannelConfigChanged += new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
                    _externalModules.ExtPA.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
                    _externalModules.ExtPA.OnProcessValueChanged += new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);

                    _externalModules.ExtHA.OnChannelConfigChanged += new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
                    _externalModules.ExtHA.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
                    _externalModules.ExtHA.OnProcessValueChanged += new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);

                    if (_externalModules.ExtPA.IsOnline)
                    {
                        ExtA_OnModuleStatusChanged(_externalModules.ExtPA, _externalModules.ExtPA.ModuleStatus);
                        Ext_OnChannelConfigChanged(_externalModules.ExtPA, _externalModules.ExtPA.CurrentConfig);
                    }
                    else if (_externalModules.ExtHA.IsOnline)
                    {
                        ExtA_OnModuleStatusChanged(_externalModules.ExtHA, _externalModules.ExtHA.ModuleStatus);
                        Ext_OnChannelConfigChanged(_externalModules.ExtHA, _externalModules.ExtHA.CurrentConfig);
                    }
                }
                else if (CurrentChannel.FunctionType == FunctionType.Baro)
                {
                    BMP.Entity.OnTaredVarChanged += new OnTaredVarChangedEventHandler(ATM_OnPVChanged);
                }
                else
                {
                    _externalModules.ExtHB.OnChannelConfigChanged += new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);
                    _externalModules.ExtPB.OnChannelConfigChanged += new OnConfigChangedEventHandler(Ext_OnChannelConfigChanged);

                    _externalModules.ExtPB.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);
                    _externalModules.ExtPB.OnProcessValueChanged += new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);
                    _externalModules.ExtHB.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);
                    _externalModules.ExtHB.OnProcessValueChanged += new OnProcessValueChangedEventHandler(Ext_OnProcessValueChanged);
                    if (_externalModules.ExtPB.IsOnline)
                    {
                        ExtB_OnModuleStatusChanged(_externalModules.ExtPB, _externalModules.ExtPB.ModuleStatus);
                        Ext_OnChannelConfigChanged(_externalModules.ExtPB, _externalModules.ExtPB.CurrentConfig);
                    }
                    else if (_externalModules.ExtHB.IsOnline)
                    {
                        ExtB_OnModuleStatusChanged(_externalModules.ExtHB, _externalModules.ExtHB.ModuleStatus);
                        Ext_OnChannelConfigChanged(_externalModules.ExtHB, _externalModules.ExtHB.CurrentConfig);
                    }
                }
            }
        }

        /// <summary>
        /// The config argument is not read; everything is refreshed from CurrentChannel. The value
        /// redraw at the end only updates when the sender is the current channel. For example, an
        /// ExtHA config change while ExtPA is displayed updates the texts but not the value.
        /// </summary>
        private void Ext_OnChannelConfigChanged(IChannel sender, ChannelConfig config)
        {
            SelreFen.OS.UIHelper.UIThread(this, new UIThreadDelegate(() =>
            {
                if (CurrentChannel != null)
                {
                    // Runs before the texts are set, so the statistics row and reset button follow
                    // any newly enabled or disabled statistics.
                    JudgeVisible();
                    BTNMenu.InitializeMenu();
                    this.btnZero.Visible = CurrentChannel.ZeroEnable;
                    this.lblItem.Text = CurrentChannel.ItemText;
                    this.lblUnit.Text = CurrentChannel.UnitName;
                    Ext_OnProcessValueChanged(sender);
                }
            }), () =>
            {
                RegisterModuleEvents(false);
                RegisterEvents(false);
            });
        }

        /// <summary>
        /// Overrange takes priority over stable, so the alarm colour is never replaced by the
        /// stable colour.
        /// </summary>
        private void CurrentChannel_OnStabledStatusChanged(IChannel sender, bool stabled)
        {
            SelreFen.OS.UIHelper.UIThread(this, new UIThreadDelegate(() =>
            {
                if (CurrentChannel.IsOverRange)
                {
                    this.lblValue.ForeColor = Resources.ThemesManager.Theme.AlarmTextClr;
                }
                else
                {
                    this.lblValue.ForeColor = stabled ? Resources.ThemesManager.Theme.StabledTextClr : this.ValueColor;
                }
            }), () =>
            {
                RegisterModuleEvents(false);
                RegisterEvents(false);
            });

        }

        private void Ext_OnProcessValueChanged(IChannel sender)
        {
            SelreFen.OS.UIHelper.UIThread(this, new UIThreadDelegate(() =>
            {
                // Only the current channel updates the panel. The value text is taken from a
                // PressureModule or HumidityModule sender.
                if (!object.ReferenceEquals(sender, CurrentChannel)) return;
                if (sender is PressureModule)
                {
                    lblValue.Text = ((PressureModule)sender).PVText;
                }
                else if (sender is HumidityModule) // humidity
                {
                    lblValue.Text = ((HumidityModule)sender).PVText;
                }

                // VisibleReal is checked so that hidden statistic items are skipped. Each visible
                // label gets the item name as Text and the value as SecondText.
                if (Statistic.lblSVValue.VisibleReal)
                {
                    Statistic.lblSVValue.Text = CurrentChannel.SVItemText;
                    Statistic.lblSVValue.SecondText = CurrentChannel.SVText;
                }
                if (Statistic.lblTVValue.VisibleReal)
                {
                    Statistic.lblTVValue.Text = CurrentChannel.TVItemText;
                    Statistic.lblTVValue.SecondText = CurrentChannel.TVText;
                }
                if (Statistic.lblFVValue.VisibleReal)
                {
                    Statistic.lblFVValue.Text = CurrentChannel.FVItemText;
                    Statistic.lblFVValue.SecondText = CurrentChannel.FVText;
                }
                if (Statistic.lblFifVValue.VisibleReal)
                {
                    Statistic.lblFifVValue.Text = CurrentChannel.FifthVItemText;
                    Statistic.lblFifVValue.SecondText = CurrentChannel.FifthVText;
                }
                if (Statistic.lblSixVValue.VisibleReal)
                {
                    Statistic.lblSixVValue.Text = CurrentChannel.SixthVItemText;
                    Statistic.lblSixVValue.SecondText = CurrentChannel.SixthVText;
                }
            }), () =>
            {
                RegisterEvents(false);
            });
        }

        /// <summary>
        /// The panel follows the module that reported last. An online sender becomes the channel,
        /// and an offline one sets null, which shows "---". Any sender that is not a PressureModule
        /// is treated as the humidity module ExtHA.
        /// </summary>
        private void ExtA_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            SelreFen.OS.UIHelper.UIThread(this, new UIThreadDelegate(() =>
            {
                if (sender is PressureModule)
                {
                    CurrentChannel = sender.IsOnline ? ExternalModules.Entity.ExtPA : null;
                }
                else // humidity
                {
                    CurrentChannel = sender.IsOnline ? ExternalModules.Entity.ExtHA : null;
                }

            }), () =>
            {
                RegisterEvents(false);
            });
        }

        /// <summary>
        /// Same mapping as the A handler, but for ExtPB and ExtHB.
        /// </summary>
        private void ExtB_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            SelreFen.OS.UIHelper.UIThread(this, new UIThreadDelegate(() =>
            {
                if (sender is PressureModule)
                {
                    CurrentChannel = sender.IsOnline ? ExternalModules.Entity.ExtPB : null;
                }
                else // humidity
                {
                    CurrentChannel = sender.IsOnline ? ExternalModules.Entity.ExtHB : null;
                }
            }), () =>
            {
                RegisterEvents(false);
            });
        }

        /// <summary>
        /// Used only for Baro channels in data-logger mode. Both the value and the unit text are
        /// copied from the sender. Senders that are not a PressureChannel change nothing.
        /// </summary>
        private void ATM_OnPVChanged(IChannel sender, TVar value)
        {
            SelreFen.OS.UIHelper.UIThread(this, new UIThreadDelegate(() =>
            {
                if (sender is PressureChannel)
                {
                    lblValue.Text = ((PressureModule)sender).PVText;
                    lblUnit.Text = ((PressureModule)sender).UnitName;
                }                
            }), () =>
            {
                RegisterEvents(false);
            });
        }

        /// <summary>
        /// Colours the value only by overrange. When overrange clears, the colour returns to
        /// valueColor even if the reading is stable, until the next stable event.
        /// </summary>
        private void CurrentChannel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            SelreFen.OS.UIHelper.UIThread(this, new UIThreadDelegate(() =>
            {
                this.lblValue.ForeColor = isOverrange ? Resources.ThemesManager.Theme.AlarmTextClr : this.valueColor;
            }), () =>
            {
                RegisterModuleEvents(false);
            });
        }

        /// <summary>
        /// Unlike the other handlers, this one does not go through UIHelper.UIThread. The tap
        /// handler is rewired because the channel's UnitOptions are checked again after the unit
        /// changes.
        /// </summary>
        void _currentChannel_OnChannelUnitChanged(IChannel sender, Unit unit)
        {
            this.lblUnit.Text = CurrentChannel.UnitName;
            this.lblUnit.Tapped -= new EventHandler(lblUnit_Tapped);
            if (_currentChannel.UnitOptions != null)
            {
                this.lblUnit.Tapped += new EventHandler(lblUnit_Tapped);
            }
        }
        /// <summary>
        /// The icon bar shows the feature's running state. JudgeVisible then rechecks the
        /// statistics row and reset button.
        /// </summary>
        void _currentChannel_OnChannelFeatureStateChanged(IChannel sender, FeatureType item, bool isRunning)
        {
            logobar.OnChannelFeatureStateChanged(item, isRunning);
            JudgeVisible();
        }
        /// <summary>
        /// Fixes the height at 680 and pins the statistics row 5 px above the bottom. With the
        /// designer's 55 px row height its top is 680 − 55 − 5 = 620. Baro channels have no menu,
        /// reset or zero.
        /// </summary>
        private void LayoutForDataLogger()
        {
            this.Size = new System.Drawing.Size(480, 680);
            this.Statistic.Location = new System.Drawing.Point(0, this.Height - this.Statistic.Height - 5);
            if (CurrentChannel.FunctionType == FunctionType.Baro) // Baro
            {
                btnMenu.Visible = false;
                btnReset.Visible = false;
                btnZero.Visible = false;
            }
        }

        /// <summary>
        /// 226 px is the smallest height that keeps the statistics row. The flags go to
        /// ChangeVisible in the order SV, TV, FV, fifth, sixth. The reset button also needs a
        /// DataStatisticsConfig whose Enable is set. For example, FourChannels at height 170 hides
        /// both.
        /// </summary>
        private void JudgeVisible() //change visible based on the channel`s info
        {
            SelreFen.OS.UIHelper.UIThread(this, new UIThreadDelegate(() =>
            {
                if (CurrentChannel != null)
                {
                    Statistic.Visible = this.Height >= 226 ;
                    Statistic.ChangeVisible(new bool[] { CurrentChannel.SVVisible, CurrentChannel.TVVisible, CurrentChannel.FVVisible, CurrentChannel.FifthVVisible, CurrentChannel.SixthVVisible });
                    btnReset.Visible = btnReset.Visible = this.Height >= 226 && (CurrentChannel.ChannelSettings.DataStatisticsConfig != null && CurrentChannel.ChannelSettings.DataStatisticsConfig.Enable);
                }
            }), () =>
            {
                RegisterEvents(false);
                RegisterModuleEvents(false);
            });
        }
        /// <summary>
        /// Change the layout based on the channel size
        /// </summary>
        private void Relayout()
        {
            // Named styles set a fixed size and fonts. Automatic layout keeps the current size and
            // picks fonts by height band.
            this.SuspendLayout();
            switch (_LayoutStyle)
            {
                case ChannelLayoutStyle.OneChannel:
                    lblItem.Font =  new System.Drawing.Font("Arial", 14, FontStyle.Bold);
                    lblValue.Font = new System.Drawing.Font("Arial", 70, FontStyle.Bold);
                    lblValue.Size = new System.Drawing.Size(420, 170);
                    lblUnit.Size = new System.Drawing.Size(345, 50);
                    lblUnit.Font = new System.Drawing.Font("Arial", 22, FontStyle.Bold);
                    Statistic.Visible = true;
                    JudgeVisible();
                    this.Size = new System.Drawing.Size(480, 680);
                    break;
                case ChannelLayoutStyle.TwoChannels:
                    this.Size = new System.Drawing.Size(480, 340);
                    lblItem.Font = new System.Drawing.Font("Arial", 14, FontStyle.Bold);
                    lblValue.Font = new System.Drawing.Font("Arial", 70, FontStyle.Bold);
                    lblValue.Size = new System.Drawing.Size(415, 120);
                    lblUnit.Size = new System.Drawing.Size(345, 50);
                    lblUnit.Font = new System.Drawing.Font("Arial", 22, FontStyle.Bold);
                    btnReset.Location = new System.Drawing.Point(260, 15);
                    logobar.Location = new System.Drawing.Point(320, 20);
                    Statistic.Location = new System.Drawing.Point(0, this.Height - this.Statistic.Height - 5);
                    Statistic.Visible = true;
                    JudgeVisible();
                    break;
                case ChannelLayoutStyle.ThreeChannels:
                    lblValue.Size = new System.Drawing.Size(415, 65);
                    lblValue.Font = new System.Drawing.Font("Arial", 60, FontStyle.Bold);
                    lblUnit.Size = new System.Drawing.Size(345, 35);
                    lblUnit.Font = new System.Drawing.Font("Arial", 22, FontStyle.Bold);
                    btnReset.Location = new System.Drawing.Point(260, 5);
                    logobar.Location = new System.Drawing.Point(320, 10);
                    Statistic.Visible = true;
                    JudgeVisible();
                    this.Size = new System.Drawing.Size(480, 226);
                    break;
                case ChannelLayoutStyle.FourChannels:
                    this.Size = new System.Drawing.Size(480, 170);
                    lblValue.Size = new System.Drawing.Size(415, 65);
                    lblValue.Font = new System.Drawing.Font("Arial", 60, FontStyle.Bold);
                    lblUnit.Size = new System.Drawing.Size(345, 35);
                    btnReset.Visible = false;
                    Statistic.Visible = false;
                    break;
                case ChannelLayoutStyle.FiveChannels:
                    this.Size = new System.Drawing.Size(480, 136);
                    lblValue.Size = new System.Drawing.Size(415, 50);
                    lblValue.Font = new System.Drawing.Font("Arial", 45, FontStyle.Bold);
                    lblUnit.Size = new System.Drawing.Size(345, 35);
                    lblUnit.Font = new System.Drawing.Font("Arial", 15, FontStyle.Bold);
                    btnReset.Location = new System.Drawing.Point(260, 5);
                    logobar.Location = new System.Drawing.Point(320, 10);
                    btnReset.Visible = false;
                    Statistic.Visible = false;
                    break;
                // The bands are 170–225 (compact, no statistics), 226–339, 340–469 and everything
                // else. The last case covers heights of 470 and above as well as heights below
                // 170, and uses the large fonts. This branch reads CurrentChannel directly.
                default: //Autolayout
                    logobar.Visible = true;
                    this.lblItemImg.Location = new Point(15, 10);
                    this.lblItem.Visible = true;
                    this.lblItem.Text = CurrentChannel.ItemText;//set item text again for the  channel config changed
                    this.btnZero.Visible = CurrentChannel.ZeroEnable;
                    if (this.Height >= 170 && this.Height < 226)
                    {
                        lblValue.Size = new System.Drawing.Size(415, 65);
                        lblValue.Font = new System.Drawing.Font("Arial", 60, FontStyle.Bold);
                        lblUnit.Size = new System.Drawing.Size(345, 35);
                        btnReset.Visible = false;
                        Statistic.Visible = false;
                    }
                    else if (this.Height >= 226 && this.Height < 340)
                    {
                        lblValue.Size = new System.Drawing.Size(415, 65);
                        lblValue.Font = new System.Drawing.Font("Arial", 60, FontStyle.Bold);
                        lblUnit.Size = new System.Drawing.Size(345, 35);
                        lblUnit.Font = new System.Drawing.Font("Arial", 22, FontStyle.Bold);
                        JudgeVisible();
                    }
                    else if (this.Height >= 340 && this.Height < 470)
                    {
                        lblItem.Font = new System.Drawing.Font("Arial", 14, FontStyle.Bold);
                        lblValue.Font = new System.Drawing.Font("Arial", 70, FontStyle.Bold);
                        lblValue.Size = new System.Drawing.Size(420, 170);
                        lblUnit.Size = new System.Drawing.Size(345, 50);
                        lblUnit.Font = new System.Drawing.Font("Arial", 22, FontStyle.Bold);
                        JudgeVisible();
                    }
                    else
                    {
                        lblItem.Font = new System.Drawing.Font("Arial", 14, FontStyle.Bold);
                        lblValue.Font = new System.Drawing.Font("Arial", 70, FontStyle.Bold);
                        lblValue.Size = new System.Drawing.Size(420, 170);
                        lblUnit.Size = new System.Drawing.Size(345, 50);
                        lblUnit.Font = new System.Drawing.Font("Arial", 22, FontStyle.Bold);
                        JudgeVisible();
                    }
                    break;
            }
            // Above 300 px the value is centred between the item row bottom and the statistics
            // top: OneChannel gives (680 − 55 − 170 + 60) / 2 = 257. From 226 to 300 it sits 63 px
            // above the bottom: ThreeChannels gives 226 − 63 − 65 = 98. Below 226 it sits 5 px
            // above: FourChannels gives 170 − 5 − 65 = 100.
            lblValue.Location = new System.Drawing.Point(0, this.Height > 300 ? (this.Height - Statistic.Height - lblValue.Height + lblItem.Bottom) / 2 : (this.Height >= 226 ? this.Height - 63 - lblValue.Height : this.Height - 5 - lblValue.Height));
            // Centres the unit between the item row and the value. For ThreeChannels that is (98 −
            // 60 − 35) / 2 + 60 = 61; for OneChannel it is (257 − 60 − 50) / 2 + 60 = 133, with
            // integer division.
            lblUnit.Location = new System.Drawing.Point(70, (lblValue.Top - lblItem.Bottom - lblUnit.Height) / 2 + lblItem.Bottom);
            Statistic.Location = new System.Drawing.Point(0, this.Height - this.Statistic.Height - 5);
            // When the statistics row has four items, the zero button sits 55 px above it;
            // otherwise it is level with the row's top. At height 340 with a 55 px row, both give
            // 280 − 55 = 225 and 340 − 55 − 5 = 280 respectively.
            btnZero.Top = Statistic.HasFourItem ? Statistic.Top - 55 : this.Height - Statistic.Height - 5;
            this.ResumeLayout();
        }
        #endregion

        #region Button Event handlers

        private void lblUnit_Tapped(object sender, EventArgs e)
        {
            // An offline channel ignores the tap. Otherwise a unit list is opened with the current
            // unit, the custom unit count and the pressure range. The dialog is disposed when the
            // block ends.
            if (!CurrentChannel.IsOnline) return;          
            using (SelectionsBoxForm frmOptions = new SelectionsBoxForm(_currentChannel.UnitOptions, _currentChannel.Unit, CustomUnitEditForm.CUSTOM_COUNT, true, (CurrentChannel as PressureChannel).PRange))
            {
                frmOptions.Title = Resources.StringsManager.GetString("UnitSelect");
                if (frmOptions.ShowDialog() == DialogResult.OK)
                {
                    // SetUnit reports failure by returning false, which plays the error sound. On
                    // success the unit change event updates the label.
                    if (!_currentChannel.SetUnit(frmOptions.unit)) BRILERO.Core.Sound.Error();                   
                }
            };
        }

        private void OnResetClick(object sender, EventArgs e)
        {
            // Only channels with a statistics function can be reset; otherwise the tap does
            // nothing.
            if (CurrentChannel != null && CurrentChannel.DataStatisticFunc != null) CurrentChannel.DataStatisticFunc.Reset(); 
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // The menu opens in the direction set by ToolMenuPopupDirection, and only for an
            // online channel.
            if (CurrentChannel != null && CurrentChannel.IsOnline) BTNMenu.Show(btnMenu, _toolMenuPopupDirection);
        }
        private void btnZero_Tapped(object sender, EventArgs e)
        {
            // The error sound plays both when there is no online channel and when Zero() returns
            // false.
            if (CurrentChannel == null || !CurrentChannel.IsOnline) BRILERO.Core.Sound.Error();
            else if (!CurrentChannel.Zero()) BRILERO.Core.Sound.Error();
        }
        #endregion
    }
}
