/*
 * Shows one temperature measurement channel on a touch panel: the item name and image, the live
 * process value, its unit, optional statistics rows and feature icons, and buttons for the tool
 * menu, zeroing, statistics reset and unit selection. The constructor chooses the channel in one
 * of two ways. In data logger mode it takes an index into the channel manager's list; otherwise it
 * takes channel 1, channel 2 or the difference channel of the temperature module. It then
 * subscribes to module-level and channel-level events. Assigning CurrentChannel unhooks the old
 * channel, refreshes labels and the tool menu, replays the config and value handlers, and hooks
 * the new channel. Module callbacks pass two delegates to UIHelper.UIThread: one updates the
 * controls and the other detaches this panel's subscriptions. Relayout sizes the children from
 * LayoutStyle, or from Height for unnamed styles, and JudgeVisible decides whether the statistics
 * strip and reset button are shown.
 */
using BRILERO.Core;
using BRILERO.Module;
using BRILERO.Module.Base;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Functions;
using BRILERO.Module.Temperature;
using BRILERO.Module.Temperature.Channels;
using BRILERO.UI.Base.SettingForms;
using BRILERO.UI.Components;
using BRILERO.UI.Components.Components;
using BRILERO.UI.Components.PopupForms;
using BRILERO.Windows.Forms;
using Resources;
using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.OS;
using ucForm = BRILERO.Windows.Forms.ucForm;
using ucLabel = BRILERO.Windows.Forms.ucLabel;
using SelreFen.Formulae;

namespace BRILERO.UI.Base.Channels
{
    /// <summary>
    /// Panel control for a single channel; its size and child placement depend on LayoutStyle, and
    /// its content follows whatever channel is assigned to CurrentChannel.
    /// </summary>
    public class ucTemperatureMeasure : ucUserControl
    {
        #region Controls
        private System.ComponentModel.IContainer components = null;
        ucLabel lblItem;
        ucLabel lblItemImg;
        ucNumericLabel lblValue;
        ucButton btnMenu;
        ucLabel lblUnit;
        ucIconBar logobar;
        ucStatistic Statistic;
        ucButton btnReset;
        ucButton btnZero;
        ucLabel lbDisableSensor;
        #endregion
        #region Fields
        /// <summary>
        /// Module singleton captured once; every module-level subscription made in RegisterEvents
        /// and DataLoggerRegisterEvents is attached to this instance.
        /// </summary>
        private Temperature _temperature = Temperature.Entity;
        /// <summary>
        /// Constructor argument that is kept for the panel's lifetime. Outside data logger mode,
        /// RegisterEvents maps 0 to channel 1 events and 1 to channel 2 events, and any other
        /// number to the difference channel events.
        /// </summary>
        private int _channelNo = 0;
        private int _temperatureChannelNo = -1;
        /// <summary>
        /// Tool menu popup owned by this panel; the CurrentChannel setter keeps its channel in
        /// step, and Dispose disposes it.
        /// </summary>
        ucMeasureBtnMenu BTNMenu = new ucMeasureBtnMenu();
        /// <summary>
        /// Channel selection popup opened from the item label or image; it is given _channelNo so
        /// it knows which slot it changes.
        /// </summary>
        ucMeasureItemsMenu _itemMenu = new ucMeasureItemsMenu();
        BaseChannel _currentChannel = null;
        /// <summary>
        /// Backing field for PreClosedChannel; the CurrentChannel setter updates it only with
        /// ordinary measurement channels.
        /// </summary>
        BaseChannel preClosedChannel;
        /// <summary>
        /// Cached visibility of the invalid-sensor lock icon, so that Relayout can restore
        /// lbDisableSensor.Visible after its layout branches have changed child visibility.
        /// </summary>
        bool sensorLockOpened = false;
        /// <summary>
        /// Fixed id for this panel's invalid-sensor message, passed to GlobalPopupManager each time
        /// the message is shown.
        /// </summary>
        Guid popGuid = Guid.NewGuid();

        /// <summary>
        /// Backing field for IsFolded; it is written only inside the UI-thread delegate of the
        /// IsFolded setter.
        /// </summary>
        private bool isFolded = false;

        /// <summary>
        /// 第一路通道的前一个通道。
        /// </summary>
        public BaseChannel PreClosedChannel
        {
            get { return preClosedChannel; }
            set
            {
                preClosedChannel = value;
            }
        }

        /// <summary>
        /// Switching channels goes through this setter, so the event wiring, labels and menu stay
        /// tied to the channel on display. The setter reads value members without a null check.
        /// </summary>
        public BaseChannel CurrentChannel
        {
            get
            {
                return _currentChannel;
            }
            set
            {
                // Temperature difference and transmitter channels are not recorded, so
                // PreClosedChannel keeps the last ordinary measurement channel that was assigned.
                if (value != null && value.FunctionType != TemperatureMChannel.FunctionTMDifference && value.FunctionType != TemperatureMChannel.FunctionTransMitter)
                    PreClosedChannel = value;
                // Unhooks before the field changes: RegisterModuleEvents works on _currentChannel,
                // so doing this after the assignment would detach from the new channel and leave
                // the old one calling into this panel.
                RegisterModuleEvents(false);
                _currentChannel = value;
                lblItemImg.Image = CurrentChannel.ActiveImage;
                lblItem.Text = CurrentChannel.ItemText;
                lblUnit.Text = CurrentChannel.UnitName;
                // Resets the value colour to the base colour; the overrange replay inside
                // RegisterModuleEvents(true) at the end of the setter may then switch it to the
                // alarm colour.
                lblValue.ForeColor = valueColor;
                BTNMenu.CurrentChannel = _currentChannel;
                BTNMenu.InitializeMenu();
                // The lock icon and the cached flag are set together, so that a later Relayout
                // shows the same state.
                sensorLockOpened = lbDisableSensor.Visible = (CurrentChannel as TemperatureMChannel).InvalidSensorLockOpen;
                btnZero.Visible = _currentChannel.ZeroEnable;                    
                // The tool menu is disabled for difference and transmitter channels, and enabled
                // for any other function type.
                if (_currentChannel.FunctionType == TemperatureMChannel.FunctionTMDifference || _currentChannel.FunctionType == TemperatureMChannel.FunctionTransMitter)
                    BTNMenu.Enabled = false;
                else
                    BTNMenu.Enabled = true;
                // Replays the config and value handlers so the labels show the new channel at
                // once, without waiting for a module event. Outside data logger mode these
                // handlers pick their channel by _channelNo, not by value.
                _temperature_OnMChannelConfigChanged(_temperature, _currentChannel.CurrentConfig);
                _temperature_OnMChannelProcessValueChanged(_temperature);
                // Rehooks the channel events; this also applies the current filter, scale and
                // overrange state to the icons and colour.
                RegisterModuleEvents(true);
            }
        }

        /// <summary>
        /// Default opening direction for the tool menu; callers can override it through
        /// ToolMenuPopupDirection.
        /// </summary>
        private MenuPopupDirection _toolMenuPopupDirection = MenuPopupDirection.Left | MenuPopupDirection.Top;

        /// <summary>
        /// 菜单popup的方向。
        /// </summary>
        public MenuPopupDirection ToolMenuPopupDirection
        {
            get { return _toolMenuPopupDirection; }
            set { _toolMenuPopupDirection = value; }
        }

        /// <summary>
        /// Direction for the channel selection popup; the default branch of Relayout sets it again
        /// to the same value.
        /// </summary>
        private MenuPopupDirection _channelMenuPopDirection = MenuPopupDirection.Left | MenuPopupDirection.Bottom;

        /// <summary>
        /// Base colour for the value text. The overrange and stability handlers fall back to it
        /// when neither the alarm colour nor the stable colour applies.
        /// </summary>
        private Color valueColor = ThemesManager.Theme.ForeColor;
        /// <summary>
        /// 设置lblValue标签的颜色
        /// </summary>
        public Color ValueColor
        {
            get { return valueColor; }
            set
            {
                // The setter stores the colour and applies it immediately, so it can overwrite an
                // alarm or stable colour until the next event arrives.
                valueColor = value;
                lblValue.ForeColor = value;
            }
        }

        /// <summary>
        /// Defaults to TwoChannels, which matches the 480x340 size set by the designer code.
        /// </summary>
        private ChannelLayoutStyle _LayoutStyle = ChannelLayoutStyle.TwoChannels;
        /// <summary>
        /// 布局风格
        /// </summary>
        public ChannelLayoutStyle LayoutStyle
        {
            get { return _LayoutStyle; }
            set
            {
                // Assigning a style lays out the children again at once. When a channel is
                // present, the tool menu is rebuilt and flagged through NeedMenuLocationChange.
                _LayoutStyle = value;
                Relayout();
                if (CurrentChannel != null)
                {
                    BTNMenu.InitializeMenu();
                    BTNMenu.NeedMenuLocationChange = true;
                }
            }
        }

        #endregion

        public ucTemperatureMeasure(int channelNo)
        {
            // Must run first: the menu lambda, the font settings and the CurrentChannel setter all
            // use the child controls created here.
            InitializeComponent();
            // The tool menu's Settings item opens the settings screen of the channel's sensor kind.
            BTNMenu.SettingTapped += (s, e) => { if (CurrentChannel.CurrentConfig is TCConfig) TCbtnSetting_Tapped(s, e); else if (CurrentChannel.CurrentConfig is RTDConfig) RTDbtnSetting_Tapped(s, e); };
            SuspendLayout();

            btnReset.Image = ImagesManager.General.Reset;
            // These fonts replace the SimSun fonts set by the designer code; Relayout sets them
            // again for most styles.
            lblItem.Font = new Font("Arial", 14, FontStyle.Bold);
            lblValue.Font = new Font("Arial", 70, FontStyle.Bold);
            lblValue.ForeColor = valueColor;
            lblUnit.Font = new Font("Arial", 22, FontStyle.Bold);
            btnMenu.Image = ImagesManager.Menu.More;
            btnMenu.ActiveImage = ImagesManager.Menu.More_Active;
            btnZero.Image = ImagesManager.General.Zero;
            btnZero.ActiveImage = ImagesManager.General.ZeroActive;
            lbDisableSensor.Image = ImagesManager.ChannelIndicators.InvalidSensorLock;
            lbDisableSensor.Visible = false;
            BottomBorder = true;
            Border = false;
            // Stored before CurrentChannel is assigned, because the handlers replayed by the
            // setter read _channelNo to choose their channel outside data logger mode.
            _channelNo = channelNo;
            // In data logger mode channelNo is an index into CurrentChannels, the panel is sized
            // 480x680, and event wiring is chosen by the channel's function type rather than by
            // number.
            if (ChannelManager.Entity.Mode == ManagerMode.DataLogger)
            {
                CurrentChannel = ChannelManager.Entity.CurrentChannels[channelNo];
                LayoutForDataLogger();
                DataLoggerRegisterEvents(true);
            }
            else
            {
                // 0 selects channel 1, 1 selects channel 2 and 5 selects the temperature
                // difference channel; any other number also falls to channel 1.
                switch (channelNo)
                {
                    case 0:
                    default:
                        CurrentChannel = Temperature.Entity.CurrentMChannel1;
                        break;
                    case 1:
                        CurrentChannel = Temperature.Entity.CurrentMChannel2;
                        break;
                    case 5:
                        CurrentChannel = Temperature.Entity.CurrentTMDiffChannel;
                        break;
                }
                RegisterEvents(true);
            }
            // This is safe to call after the setter has already hooked the channel, because
            // RegisterModuleEvents removes each handler before adding it, leaving a single
            // subscription.
            RegisterModuleEvents(true);
           
            ResumeLayout(false);
            
            // Runs after ResumeLayout so that sizes and positions are computed for the current
            // LayoutStyle once the children exist.
            Relayout();
            
        }

        /// <summary>
        /// 根据通道号注册或注销对应通道的数值与配置事件
        /// </summary>
        /// <param name="initial"></param>
        public void RegisterEvents(bool initial)
        {
            if (_channelNo == 0)
            {
                _temperature.OnMChannel1Changed -= new OnMChannel1ChangedEventHandler(_temperature_OnMChannel1Changed);
                _temperature.OnMChannel1ProcessValueChanged -= new OnMChannel1ProcessValueChangedEventHandler(_temperature_OnMChannelProcessValueChanged);
                _temperature.OnMChannel1ConfigChanged -= new OnMChannel1ConfigChangedEventHandler(_temperature_OnMChannelConfigChanged);
                if (initial)
                {
                    _temperature.OnMChannel1Changed += new OnMChannel1ChangedEventHandler(_temperature_OnMChannel1Changed);
                    _temperature.OnMChannel1ProcessValueChanged += new OnMChannel1ProcessValueChangedEventHandler(_temperature_OnMChannelProcessValueChanged);
                    _temperature.OnMChannel1ConfigChanged += new OnMChannel1ConfigChangedEventHandler(_temperature_OnMChannelConfigChanged);
                    _temperature_OnMChannelConfigChanged(_temperature, _temperature.CurrentMChannel1.CurrentConfig);
                    _temperature_OnMChannelProcessValueChanged(_temperature);
                }
            }
            else if (_channelNo == 1)
            {
                _temperature.OnMChannel2Changed -= new OnMChannel2ChangedEventHandler(_temperature_OnMChannel2Changed);
                _temperature.OnMChannel2ProcessValueChanged -= new OnMChannel2ProcessValueChangedEventHandler(_temperature_OnMChannelProcessValueChanged);
                _temperature.OnMChannel2ConfigChanged -= new OnMChannel2ConfigChangedEventHandler(_temperature_OnMChannelConfigChanged);
                if (initial)
                {
                    _temperature.OnMChannel2Changed += new OnMChannel2ChangedEventHandler(_temperature_OnMChannel2Changed);
                    _temperature.OnMChannel2ProcessValueChanged += new OnMChannel2ProcessValueChangedEventHandler(_temperature_OnMChannelProcessValueChanged);
                    _temperature.OnMChannel2ConfigChanged += new OnMChannel2ConfigChangedEventHandler(_temperature_OnMChannelConfigChanged);
                    _temperature_OnMChannelConfigChanged(_temperature, _temperature.CurrentMChannel2.CurrentConfig);
                    _temperature_OnMChannelProcessValueChanged(_temperature);
                }
            }
            else
            {
                // The difference-channel branch has no channel-changed event; only value and
                // config changes are followed.
                _temperature.OnMChannelTMDiffProcessValueChanged -= new OnMChannelTMDiffProcessValueChangedEventHandler(_temperature_OnMChannelProcessValueChanged);
                _temperature.OnMChannelTMDiffConfigChanged -= new OnMChannelTMDiffConfigChangedEventHandler(_temperature_OnMChannelConfigChanged);
                if (initial)
                {
                    _temperature.OnMChannelTMDiffProcessValueChanged += new OnMChannelTMDiffProcessValueChangedEventHandler(_temperature_OnMChannelProcessValueChanged);
                    _temperature.OnMChannelTMDiffConfigChanged += new OnMChannelTMDiffConfigChangedEventHandler(_temperature_OnMChannelConfigChanged);
                    _temperature_OnMChannelConfigChanged(_temperature, _temperature.CurrentTMDiffChannel.CurrentConfig);
                    _temperature_OnMChannelProcessValueChanged(_temperature);
                }
            }
        }
        private void LayoutForDataLogger()
        {
            Size = new Size(480, 680);
        }

        #region Data logger events
        /// <summary>
        /// Data logger counterpart of RegisterEvents. Channels with function type TM1 or RTD follow
        /// the module's channel 1 events, and every other channel follows channel 2; the channel's
        /// stability event is also rehooked.
        /// </summary>
        private void DataLoggerRegisterEvents(bool initial)
        {
            if (CurrentChannel.FunctionType == BaseChannel.FunctionTM1
                 || CurrentChannel.FunctionType == BaseChannel.FunctionRTD)
            {
                _temperature.OnMChannel1Changed -= new OnMChannel1ChangedEventHandler(_temperature_OnMChannel1Changed);
                _temperature.OnMChannel1ProcessValueChanged -= new OnMChannel1ProcessValueChangedEventHandler(_temperature_OnMChannelProcessValueChanged);
                _temperature.OnMChannel1ConfigChanged -= new OnMChannel1ConfigChangedEventHandler(_temperature_OnMChannelConfigChanged);
                CurrentChannel.OnStabledStatusChanged -= new OnStabledStatusChangedEventHandler(CurrentChannel_OnStabledStatusChanged);
                if (initial)
                {
                    CurrentChannel.OnStabledStatusChanged += new Module.BaseChannels.OnStabledStatusChangedEventHandler(CurrentChannel_OnStabledStatusChanged);
                    _temperature.OnMChannel1Changed += new OnMChannel1ChangedEventHandler(_temperature_OnMChannel1Changed);
                    _temperature.OnMChannel1ProcessValueChanged += new OnMChannel1ProcessValueChangedEventHandler(_temperature_OnMChannelProcessValueChanged);
                    _temperature.OnMChannel1ConfigChanged += new OnMChannel1ConfigChangedEventHandler(_temperature_OnMChannelConfigChanged);
                    _temperature_OnMChannelConfigChanged(_temperature, _temperature.CurrentMChannel1.CurrentConfig);
                    _temperature_OnMChannelProcessValueChanged(_temperature);
                }
            }
            else
            {
                CurrentChannel.OnStabledStatusChanged -= new OnStabledStatusChangedEventHandler(CurrentChannel_OnStabledStatusChanged);
                _temperature.OnMChannel2Changed -= new OnMChannel2ChangedEventHandler(_temperature_OnMChannel2Changed);
                _temperature.OnMChannel2ProcessValueChanged -= new OnMChannel2ProcessValueChangedEventHandler(_temperature_OnMChannelProcessValueChanged);
                _temperature.OnMChannel2ConfigChanged -= new OnMChannel2ConfigChangedEventHandler(_temperature_OnMChannelConfigChanged);
                if (initial)
                {
                    CurrentChannel.OnStabledStatusChanged += new Module.BaseChannels.OnStabledStatusChangedEventHandler(CurrentChannel_OnStabledStatusChanged);
                    _temperature.OnMChannel2Changed += new OnMChannel2ChangedEventHandler(_temperature_OnMChannel2Changed);
                    _temperature.OnMChannel2ProcessValueChanged += new OnMChannel2ProcessValueChangedEventHandler(_temperature_OnMChannelProcessValueChanged);
                    _temperature.OnMChannel2ConfigChanged += new OnMChannel2ConfigChangedEventHandler(_temperature_OnMChannelConfigChanged);
                    _temperature_OnMChannelConfigChanged(_temperature, _temperature.CurrentMChannel2.CurrentConfig);
                    _temperature_OnMChannelProcessValueChanged(_temperature);
                }
            }
        }
        #endregion

        /// <summary>
        /// Wires the events of the channel currently held in _currentChannel, and does nothing
        /// while the field is null. Removal always runs first, so repeated calls with true never
        /// stack duplicate handlers.
        /// </summary>
        private void RegisterModuleEvents(bool initial)
        {
            if (_currentChannel != null)
            {
                _currentChannel.OnChannelFeatureStateChanged -= new OnChannelFeatureStateChangedEventHandler(_currentChannel_OnChannelFeatureStateChanged);
                _currentChannel.OnChannelUnitChanged -= new OnUnitChangedEventHandler(_currentChannel_OnChannelUnitChanged);
                CurrentChannel.OnStabledStatusChanged -= new Module.BaseChannels.OnStabledStatusChangedEventHandler(CurrentChannel_OnStabledStatusChanged);
                CurrentChannel.OnOverrangeChanged -= new OnOverrangeChangedEventHandler(CurrentChannel_OnOverrangeChanged);
                (CurrentChannel as TemperatureMChannel).OnInvalidSmartSensorLoginEvent -= new OnInvalidSensorLogin(InValidSensorLoginChanged);
                lblUnit.Tapped -= new EventHandler(lblUnit_Tapped);
                // The unit label's tap handler is reattached whenever the channel offers unit
                // options, even when initial is false.
                if (_currentChannel.UnitOptions != null)
                {
                    lblUnit.Tapped += new EventHandler(lblUnit_Tapped);
                }
                if (initial)
                {
                    _currentChannel.OnChannelUnitChanged += new OnUnitChangedEventHandler(_currentChannel_OnChannelUnitChanged);
                    _currentChannel.OnChannelFeatureStateChanged += new OnChannelFeatureStateChangedEventHandler(_currentChannel_OnChannelFeatureStateChanged);
                    CurrentChannel.OnStabledStatusChanged += new Module.BaseChannels.OnStabledStatusChangedEventHandler(CurrentChannel_OnStabledStatusChanged);
                    CurrentChannel.OnOverrangeChanged += new OnOverrangeChangedEventHandler(CurrentChannel_OnOverrangeChanged);
                    (CurrentChannel as TemperatureMChannel).OnInvalidSmartSensorLoginEvent += new OnInvalidSensorLogin(InValidSensorLoginChanged);

                    // Replays the current filter and scale states into the icon bar, with a null
                    // sender, so the icons match the new channel before any feature event arrives.
                    if (_currentChannel.ChannelSettings.FilterConfig != null)
                        _currentChannel_OnChannelFeatureStateChanged(null, FeatureType.Filter_t, _currentChannel.ChannelSettings.FilterConfig.Enable);
                    if (_currentChannel.ChannelSettings.ScaleConfig != null)
                        _currentChannel_OnChannelFeatureStateChanged(null, FeatureType.Scale_t, _currentChannel.ChannelSettings.ScaleConfig.ScaleEnable);

                    // Applies the current overrange state to the value colour right after
                    // subscribing.
                    CurrentChannel_OnOverrangeChanged(_currentChannel, _currentChannel.IsOverRange);
                }
            }
        }

        /// <summary>
        /// The alarm colour needs three things: an overrange, a unit that is not an ElectricUnit,
        /// and IsOverRangeAlarm set on the channel. For example, an overrange on a channel with
        /// alarms disabled keeps valueColor.
        /// </summary>
        void CurrentChannel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            UIHelper.UIThread(this, () => lblValue.ForeColor = (isOverrange && !(CurrentChannel.Unit is ElectricUnit) && CurrentChannel.IsOverRangeAlarm) ? ThemesManager.Theme.AlarmTextClr : valueColor,
                () =>
            {
                RegisterEvents(false);
            });
        }

        void CurrentChannel_OnStabledStatusChanged(IChannel sender, bool stabled)
        {
            // Overrange takes priority: while the channel is over range the alarm colour stays,
            // even if it becomes stable. Otherwise a stable reading shows StabledTextClr and an
            // unstable one shows valueColor.
            UIHelper.UIThread(this, () =>
            {
                if (!CurrentChannel.IsOverRange)
                    lblValue.ForeColor = stabled ? ThemesManager.Theme.StabledTextClr : valueColor;
                else
                    lblValue.ForeColor = ThemesManager.Theme.AlarmTextClr;
            }
                , () =>
            {
                if (ChannelManager.Entity.Mode == ManagerMode.DataLogger)
                {
                    DataLoggerRegisterEvents(false);
                }
                else
                {
                    RegisterEvents(false);
                }
                RegisterModuleEvents(false);
            });
        }
        /// <summary>
        /// 触发单位改变事件，根据单位修改相应的标签值
        /// </summary>
        /// <param name="sender">改变单位的channel通道</param>
        /// <param name="unit">要更改的单位</param>
        void _currentChannel_OnChannelUnitChanged(IChannel sender, Unit unit)
        {
            lblUnit.Text = CurrentChannel.UnitName;
            lblUnit.Tapped -= new EventHandler(lblUnit_Tapped);
            if (_currentChannel.UnitOptions != null)
            {
                lblUnit.Tapped += new EventHandler(lblUnit_Tapped);
            }
        }
        /// <summary>
        /// 触发Channle的功能状态改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="item"></param>
        /// <param name="isRunning"></param>
        void _currentChannel_OnChannelFeatureStateChanged(IChannel sender, FeatureType item, bool isRunning)
        {
            logobar.OnChannelFeatureStateChanged(item, isRunning);
            JudgeVisible();
        }
        /// <summary>
        /// 1通道的channel发生改变事件
        /// </summary>
        /// <param name="entity"></param>
        void  _temperature_OnMChannel1Changed(Module.Temperature.Temperature entity)
        {
            UIHelper.UIThread(this, () =>
            {
                CurrentChannel = Temperature.Entity.CurrentMChannel1;
                CheckChannelLock();
            }
                , () =>
                {
                    if (ChannelManager.Entity.Mode == ManagerMode.DataLogger)
                    {
                        DataLoggerRegisterEvents(false);
                    }
                    else
                    {
                        RegisterEvents(false);
                    }
                    RegisterModuleEvents(false);
                });
        }
        /// <summary>
        /// 2通道的channel发生改变事件
        /// </summary>
        /// <param name="entity"></param>
        void _temperature_OnMChannel2Changed(Module.Temperature.Temperature entity)
        {
            UIHelper.UIThread(this, () =>
            {
                CurrentChannel = Temperature.Entity.CurrentMChannel2;
                CheckChannelLock();
            }
                , () =>
                {
                    if (ChannelManager.Entity.Mode == ManagerMode.DataLogger)
                    {
                        DataLoggerRegisterEvents(false);
                    }
                    else
                    {
                        RegisterEvents(false);
                    }
                    RegisterModuleEvents(false);
                });
        }
        /// <summary>
        /// 更新通道上新的值
        /// </summary>
        void _temperature_OnMChannelProcessValueChanged(Module.Temperature.Temperature entity)
        {
            UIHelper.UIThread(this, () =>
            {
                BaseChannel bc = null;
                // In data logger mode _channelNo is a list index, so the panel's own channel is
                // read; otherwise 0, 1 and 5 pick the temperature channel, and any other number
                // falls back to channel 1 as in the constructor.
                if (ChannelManager.Entity.Mode == ManagerMode.DataLogger) bc = CurrentChannel; else
                switch (_channelNo)
                {
                    case 0: default: bc = entity.CurrentMChannel1; break;
                    case 1: bc = entity.CurrentMChannel2; break;
                    case 5: bc = entity.CurrentTMDiffChannel; break;
                }
                lblValue.Text = bc.PVText;
                // VisibleReal gates each row, so hidden rows are not refreshed; their text is
                // caught up on the next value event after they become visible.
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
            }
                , () =>
                {
                    if (ChannelManager.Entity.Mode == ManagerMode.DataLogger)
                    {
                        DataLoggerRegisterEvents(false);
                    }
                    else
                    {
                        RegisterEvents(false);
                    }
                    RegisterModuleEvents(false);
                });
        }
        /// <summary>
        /// 通道改变了，更新通道上的参数
        /// </summary>
        void _temperature_OnMChannelConfigChanged(Module.Temperature.Temperature entity, ChannelConfig config)
        {
            UIHelper.UIThread(this, () =>
            {
                BaseChannel bc = null;
                if (ChannelManager.Entity.Mode == ManagerMode.DataLogger) bc = CurrentChannel; else
                switch (_channelNo)
                {
                    case 0: default: bc = entity.CurrentMChannel1; break;
                    case 1: bc = entity.CurrentMChannel2; break;
                    case 5: bc = entity.CurrentTMDiffChannel; break;
                }
                JudgeVisible();
                BTNMenu.InitializeMenu();
                // The zero button follows the channel's ZeroEnable flag, which can change with the
                // configuration.
                btnZero.Visible = CurrentChannel.ZeroEnable;
                lblUnit.Text = bc.UnitName;
                lblItem.Text = CurrentChannel.ItemText;
                
                sensorLockOpened = lbDisableSensor.Visible = (CurrentChannel as TemperatureMChannel).InvalidSensorLockOpen;
                // Forces a repaint so the lock icon appears or disappears at once.
                lbDisableSensor.Refresh();
               
                lblUnit.Tapped -= new EventHandler(lblUnit_Tapped);
                if (_currentChannel.UnitOptions != null)
                {
                    lblUnit.Tapped += new EventHandler(lblUnit_Tapped);
                }
                // Runs the value handler so the value and statistics text match the new
                // configuration.
                _temperature_OnMChannelProcessValueChanged(entity);
            }
                , () =>
                {
                    if (ChannelManager.Entity.Mode == ManagerMode.DataLogger)
                    {
                        DataLoggerRegisterEvents(false);
                    }
                    else
                    {
                        RegisterEvents(false);
                    }
                    RegisterModuleEvents(false);
                });
        }

        /// <summary>
        /// Shows or hides the lock icon. When locked, it also pops up the invalid-sensor message
        /// under this panel's popGuid.
        /// </summary>
        private void InValidSensorLoginChanged(IChannel sender, bool locked)
        {
            UIHelper.UIThread(this, () =>
                {
                    sensorLockOpened = lbDisableSensor.Visible = locked;
                    ///显示选择“图标”时，弹出提示信息
                    if (locked)
                        GlobalPopupManager.ShowMessagePopup(popGuid, StringsManager.GetString("Invalid sensor! support sensor from setting"), StringsManager.GetString("ChannelLockError"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }, () =>
                    {
                        (CurrentChannel as TemperatureMChannel).OnInvalidSmartSensorLoginEvent -= new OnInvalidSensorLogin(InValidSensorLoginChanged);
                    });
        }


        /// <summary>
        /// 重新布局
        /// </summary>
        private void Relayout()
        {
            // Named styles use fixed sizes; any other style keeps the current size and picks
            // settings from Height. After the switch, the lock icon and zero button are restored,
            // and the value, unit, statistics strip and zero button are positioned from the
            // resulting heights.
            SuspendLayout();
            #region Layout
            switch (LayoutStyle)
            {
                case ChannelLayoutStyle.OneChannel:
                    Size = new Size(480, 680);
                    lblItem.Font = new Font("Arial", 14, FontStyle.Bold);
                    lblValue.Font = new Font("Arial", 70, FontStyle.Bold);
                    lblValue.Size = new Size(420, 170);
                    lblUnit.Size = new Size(175, 50);
                    lblUnit.Font = new Font("Arial", 22, FontStyle.Bold);
                    JudgeVisible();
                    break;
                case ChannelLayoutStyle.TwoChannels:
                    Size = new Size(480, 340);
                    lblItem.Font = new Font("Arial", 14, FontStyle.Bold);
                    lblValue.Font = new Font("Arial", 70, FontStyle.Bold);
                    lblValue.Size = new Size(415, 120);
                    lblUnit.Size = new Size(175, 50);
                    lblUnit.Font = new Font("Arial", 22, FontStyle.Bold);
                    btnReset.Location = new Point(260, 15);
                    logobar.Location = new Point(363, 20);
                    lbDisableSensor.Location = new Point(320, 20);
                    Statistic.Location = new Point(0, Height - Statistic.Height - 5);
                    JudgeVisible();
                    break;
                case ChannelLayoutStyle.ThreeChannels:
                    Size = new Size(480, 226);
                    lblValue.Size = new Size(415, 65);
                    lblValue.Font = new Font("Arial", 60, FontStyle.Bold);
                    lblUnit.Size = new Size(175, 35);
                    lblUnit.Font = new Font("Arial", 22, FontStyle.Bold);
                    btnReset.Location = new Point(260, 5);
                    logobar.Location = new Point(363, 10);
                    lbDisableSensor.Location = new Point(320, 10);
                    BottomBorder = true;
                    JudgeVisible();
                    break;
                case ChannelLayoutStyle.FourChannels:
                    Size = new Size(480, 170);
                    lblValue.Size = new Size(415, 65);
                    lblValue.Font = new Font("Arial", 60, FontStyle.Bold);
                    btnReset.Location = new Point(260, 5);
                    lbDisableSensor.Location = new Point(320, 10);
                    logobar.Location = new Point(363, 10);
                    lblUnit.Size = new Size(175, 35);
                    // At height 170 the statistics strip and reset button are hidden directly;
                    // JudgeVisible would hide them too, since 170 is below 226.
                    btnReset.Visible = false;
                    Statistic.Visible = false;
                    BottomBorder = true;
                    break;
                case ChannelLayoutStyle.FiveChannels:
                    Size = new Size(480, 136);
                    lblValue.Size = new Size(415, 50);
                    lblValue.Font = new Font("Arial", 45, FontStyle.Bold);
                    btnReset.Location = new Point(260, 5);
                    logobar.Location = new Point(363, 10);
                    lbDisableSensor.Location = new Point(320, 10);
                    lblUnit.Size = new Size(175, 30);
                    lblUnit.Font = new Font("Arial", 15, FontStyle.Bold);
                    btnReset.Visible = false;
                    Statistic.Visible = false;
                    BottomBorder = true;
                    break;
                // Height buckets: 170 to 225 is compact, with no statistics; 226 to 339 is
                // three-channel sizing; 340 to 469 is two-channel sizing; anything else, including
                // heights under 170, uses the large one-channel settings. For example, a height of
                // 300 takes the second bucket.
                default:
                    _channelMenuPopDirection = MenuPopupDirection.Left | MenuPopupDirection.Bottom;
                    logobar.Visible = lblItem.Visible = true;
                    // Reads ZeroEnable without a null check, so this branch expects a channel to
                    // be assigned.
                    btnZero.Visible = CurrentChannel.ZeroEnable;//添加ZeroEnable属性，便于判断是否能置零（datalogger使用）
                    lblItemImg.Location = new Point(15, 10);
                    lblItem.Text = CurrentChannel.ItemText;
                    lblUnit.AutoAdjustmentFont = false;
                    if (Height >= 170 && Height < 226)
                    {
                        lblValue.Size = new Size(415, 65);
                        lblValue.Font = new Font("Arial", 60, FontStyle.Bold);
                        btnReset.Location = new Point(230, 5);
                        logobar.Location = new Point(339, 5);
                        lbDisableSensor.Location = new Point(320, 5);
                        lblUnit.Size = new Size(345, 35);
                        btnReset.Visible = false;
                        Statistic.Visible = false;
                        BottomBorder = true;
                    }
                    else if (Height >= 226 && Height < 340)//三通道
                    {
                        lblValue.Size = new Size(415, 65);
                        lblValue.Font = new Font("Arial", 60, FontStyle.Bold);
                        lblUnit.Size = new Size(345, 35);
                        lblUnit.Font = new Font("Arial", 22, FontStyle.Bold);
                        btnReset.Location = new Point(230, 5);
                        logobar.Location = new Point(339, 5);
                        lbDisableSensor.Location = new Point(320, 5);
                        BottomBorder = true;
                        JudgeVisible();
                    }
                    else if (Height >= 340 && Height < 470)
                    {
                        lblItem.Font = new Font("Arial", 14, FontStyle.Bold);
                        lblValue.Font = new Font("Arial", 70, FontStyle.Bold);
                        lblValue.Size = new Size(415, 120);
                        lblUnit.Size = new Size(345, 50);
                        lblUnit.Font = new Font("Arial", 22, FontStyle.Bold);
                        btnReset.Location = new Point(230, 15);
                        logobar.Location = new Point(339, 15);
                        lbDisableSensor.Location = new Point(320, 15);
                        Statistic.Location = new Point(0, Height - Statistic.Height - 5);
                        JudgeVisible();
                    }
                    else
                    {
                        lblItem.Font = new Font("Arial", 14, FontStyle.Bold);
                        lblValue.Font = new Font("Arial", 70, FontStyle.Bold);
                        lblValue.Size = new Size(420, 170);
                        lblUnit.Size = new Size(345, 50);
                        lblUnit.Font = new Font("Arial", 22, FontStyle.Bold);
                        JudgeVisible();
                    }
                    break;
            }
            // Branches above may have changed child visibility, so the cached lock state is
            // reapplied here.
            lbDisableSensor.Visible = sensorLockOpened;
            btnZero.Visible = CurrentChannel.ZeroEnable;
            // Worked example for TwoChannels (340 high, statistics 55, value 120, item bottom 60):
            // (340 - 55 - 120 + 60) / 2 = 112. At height 226 with a value height of 65: 226 - 65 -
            // 65 = 96. At 170: 170 - 5 - 65 = 100.
            lblValue.Location = new Point(
                             0,
                             Height > 300 ? (Height - Statistic.Height - lblValue.Height + lblItem.Bottom) / 2 : Height >= 226 ? Height - 65 - lblValue.Height : Height - 5 - lblValue.Height);
            // Centres the unit label between the item label and the value. In the TwoChannels
            // example: (112 - 60 - 50) / 2 + 60 = 61.
            lblUnit.Location = new Point(
                             240,
                             (lblValue.Top - lblItem.Bottom - lblUnit.Height) / 2 + lblItem.Bottom);
            // Anchors the statistics strip 5 pixels above the bottom edge; at height 340 with a
            // strip height of 55 its top is 280.
            Statistic.Location = new Point(0, Height - Statistic.Height - 5);
            // With four statistics items the zero button sits 55 pixels above the strip (280 - 55
            // = 225 in the example); otherwise it is level with the strip's top.
            btnZero.Top = Statistic.HasFourItem ? Statistic.Top - 55 : Height - Statistic.Height - 5;
            #endregion
            ResumeLayout();
        }
        /// <summary>
        /// 根据长度判断相应控件显示在页面内
        /// </summary>
        private void JudgeVisible()
        {
            UIHelper.UIThread(this, () =>
                {
                    if (CurrentChannel != null)
                    {
                        Statistic.Visible = Height >= 226;
                        Statistic.ChangeVisible(new bool[] { CurrentChannel.SVVisible, CurrentChannel.TVVisible, CurrentChannel.FVVisible, CurrentChannel.FifthVVisible, CurrentChannel.SixthVVisible });
                        btnReset.Visible = Height >= 226 && CurrentChannel.ChannelSettings.DataStatisticsConfig != null
                            && CurrentChannel.ChannelSettings.DataStatisticsConfig.Enable;
                    }
                }
                , () =>
                {
                    if (ChannelManager.Entity.Mode == ManagerMode.DataLogger)
                    {
                        DataLoggerRegisterEvents(false);
                    }
                    else
                    {
                        RegisterEvents(false);
                    }
                    RegisterModuleEvents(false);
                });
        }


        #region Buttons && Events


        /// <summary>
        /// Both the item label and its image use this handler; the popup opens next to the image in
        /// _channelMenuPopDirection.
        /// </summary>
        void lblItem_Tapped(object sender, EventArgs e)
        {
            _itemMenu.Show(_channelNo, lblItemImg, _channelMenuPopDirection);
        }

        void btnMenu_Tapped(object sender, EventArgs e)
        {
            BTNMenu.Show(btnMenu, ToolMenuPopupDirection);//显示按钮菜单
        }


        /// <summary>
        /// Opens the RTD settings dialog on a copy of nothing but the channel's current RTD config.
        /// On OK the channel applies the new config, and a false result only plays the error sound.
        /// The dialog is disposed when the block ends.
        /// </summary>
        void RTDbtnSetting_Tapped(object sender, EventArgs e)
        {
            using (RTDSettingForm f = new RTDSettingForm(CurrentChannel.Name, CurrentChannel.CurrentConfig as RTDConfig, true, false))
            {
                if (f.ShowDialog() == DialogResult.OK)
                {
                    if (!CurrentChannel.SetConfig(f.Config))
                    {
                        Sound.Error();
                    }
                }
            }   
        }

        /// <summary>
        /// Same flow as the RTD dialog, but for thermocouple configuration.
        /// </summary>
        void TCbtnSetting_Tapped(object sender, EventArgs e)
        {
            using (TCSettingForm f = new TCSettingForm(CurrentChannel.Name, CurrentChannel.CurrentConfig as TCConfig))
            {
                if (f.ShowDialog() == DialogResult.OK)
                {
                    if (!CurrentChannel.SetConfig(f.Config))
                    {
                        Sound.Error();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the channel's statistics when it has a statistics function; without one, the tap
        /// does nothing.
        /// </summary>
        void OnResetClick(object sender, EventArgs e)
        {
            if (CurrentChannel.DataStatisticFunc != null) CurrentChannel.DataStatisticFunc.Reset();
        }
        #endregion

        /// <summary>
        /// Hides the panel first. It then closes the channel in the manager, but only when the
        /// channel is not used as a CJC channel and the temperature differential module is
        /// disabled.
        /// </summary>
        public void CloseOrHideFragment()
        {
            IsFolded = true;
            if ((!(CurrentChannel as TemperatureMChannel).IsUsedAsCjcChannel && !Settings.TemperatureDifferentialModuleConfig.Enable))
            {
                ChannelManager.Entity.CloseCurrentChannel(CurrentChannel.FunctionType);
            }
        }

        /// <summary>
        /// Only RTD channels replay the lock state, which may show the invalid-sensor popup. Other
        /// channel types leave the icon as the setter set it.
        /// </summary>
        public void CheckChannelLock()
        {
            if (CurrentChannel is RTD_MChannel)
            {
                InValidSensorLoginChanged(CurrentChannel, (CurrentChannel as TemperatureMChannel).InvalidSensorLockOpen);
            }
        }

        public bool IsFolded
        {
            set
            {
                // The flag and the visibility are both written inside the UI-thread delegate, so
                // the getter reflects a new value only after that delegate has run. Every child
                // and the panel itself get the same visibility.
                UIHelper.UIThread(this,
                    () =>
                    {
                        isFolded = value;
                        for (int i = 0; i < Controls.Count; i++)
                        {
                            Controls[i].Visible = !isFolded;
                        }
                        Visible = !isFolded;
                    });
            }
            get { return isFolded; }
        }

        public void HideMenu()
        {
            UIHelper.UIThread(this, () =>
                                           {
                                               BTNMenu.Hide();
                                               _itemMenu.Hide();
                                           }
                                           );
        }

        /// <summary>
        /// Lists the channel's unit options with the current unit preselected. A unit the channel
        /// refuses plays the error sound, and the label text is then updated by the unit-changed
        /// event.
        /// </summary>
        void lblUnit_Tapped(object sender, EventArgs e)
        {
            using (SelectionsBoxForm f = new SelectionsBoxForm(_currentChannel.UnitOptions, _currentChannel.Unit)
                       {
                           Title = StringsManager.GetString("UnitSelect")
                       })
            {
                if (f.ShowDialog() == DialogResult.OK)
                {
                    if (!_currentChannel.SetUnit(f.unit)) Sound.Error();
                }
            }
        }

        /// <summary>
        /// An offline channel is refused with the error sound before Zero is tried; a failed Zero
        /// also plays it.
        /// </summary>
        void btnZero_Tapped(object sender, EventArgs e)
        {
            if (!CurrentChannel.IsOnline)
            {
                Sound.Error();
                return;
            }
            if (!CurrentChannel.Zero()) Sound.Error();
        }

        #region Component Designer generated code

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribes from module and channel events before the base disposal, so the module
            // no longer calls into a disposed panel. The two menu popups are disposed only when
            // disposing is true and they are not already disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            RegisterEvents(false);
            RegisterModuleEvents(false);
            if (disposing && BTNMenu != null && !BTNMenu.IsDisposed) BTNMenu.Dispose();
            if (disposing && _itemMenu != null && !_itemMenu.IsDisposed) _itemMenu.Dispose();
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary>
        /// Creates the children with their default geometry for the 480x340 two-channel size.
        /// Relayout and the constructor later replace most positions and fonts.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblItem = new BRILERO.Windows.Forms.ucLabel();
            this.lblItemImg = new BRILERO.Windows.Forms.ucLabel();
            this.lblValue = new BRILERO.Windows.Forms.ucNumericLabel();
            this.btnMenu = new BRILERO.Windows.Forms.ucButton();
            this.lblUnit = new BRILERO.Windows.Forms.ucLabel();
            this.logobar = new BRILERO.UI.Components.Components.ucIconBar();
            this.Statistic = new BRILERO.UI.Components.Components.ucStatistic();
            this.btnReset = new BRILERO.Windows.Forms.ucButton();
            this.btnZero = new BRILERO.Windows.Forms.ucButton();
            this.lbDisableSensor = new BRILERO.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // lbDisableSensor
            // 
            this.lbDisableSensor.Location = new System.Drawing.Point(320, 20);
            this.lbDisableSensor.Size = new System.Drawing.Size(36, 36);
            this.lbDisableSensor.TextImageRelationStyle = BRILERO.Windows.Forms.TextImageRelationStyle.Overlay;
            this.lbDisableSensor.Visible = false;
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
            this.lblItem.Alignment = BRILERO.Windows.Forms.Alignment.VCenter;
            this.lblItem.DashBorder = false;
            this.lblItem.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.lblItem.IsDefaultColorKey = false;
            this.lblItem.Location = new System.Drawing.Point(73, 10);
            this.lblItem.Name = "lblItem";
            this.lblItem.Size = new System.Drawing.Size(187, 50);
            this.lblItem.TabIndex = 0;
            this.lblItem.TextImageRelationStyle = BRILERO.Windows.Forms.TextImageRelationStyle.TextBeforeImage;
            this.lblItem.Tapped += new System.EventHandler(this.lblItem_Tapped);
            this.lblItem.FormatTextAsRange = true;
            this.lblItem.OpenTextRectBackgroundBlock = true;
            // 
            // lblItemImg
            // 
            this.lblItemImg.Alignment = BRILERO.Windows.Forms.Alignment.VCenter;
            this.lblItemImg.DashBorder = false;
            this.lblItemImg.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.lblItemImg.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lblItemImg.IsDefaultColorKey = false;
            this.lblItemImg.Location = new System.Drawing.Point(15, 10);
            this.lblItemImg.Name = "lblItemImg";
            this.lblItemImg.Size = new System.Drawing.Size(50, 50);
            this.lblItemImg.TabIndex = 0;
            this.lblItemImg.TextImageRelationStyle = BRILERO.Windows.Forms.TextImageRelationStyle.TextBeforeImage;
            this.lblItemImg.Tapped += new System.EventHandler(this.lblItem_Tapped);
            // 
            // lblValue
            // 
            this.lblValue.Alignment = BRILERO.Windows.Forms.Alignment.Top;
            this.lblValue.DashBorder = false;
            this.lblValue.IsDefaultColorKey = false;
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
            this.lblUnit.Alignment = BRILERO.Windows.Forms.Alignment.Top;
            this.lblUnit.DashBorder = false;
            this.lblUnit.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.lblUnit.IsDefaultColorKey = false;
            this.lblUnit.Location = new System.Drawing.Point(70, 66);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(345, 50);
            this.lblUnit.TabIndex = 8;
            this.lblUnit.TextImageRelationStyle = BRILERO.Windows.Forms.TextImageRelationStyle.Overlay;
            // 
            // logobar
            // 
            this.logobar.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.logobar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.logobar.Location = new System.Drawing.Point(363, 20);
            this.logobar.Name = "logobar";
            this.logobar.Size = new System.Drawing.Size(40, 40);
            this.logobar.TabIndex = 7;
            // 
            // Statistic
            // 
            this.Statistic.Font = new System.Drawing.Font("Lucida Sans Unicode", 16F, System.Drawing.FontStyle.Regular);
            this.Statistic.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.Statistic.Location = new System.Drawing.Point(0, 270);
            this.Statistic.Name = "Statistic";
            this.Statistic.Size = new System.Drawing.Size(480, 55);
            this.Statistic.TabIndex = 8;
            // 
            // btnReset
            // 
            this.btnReset.CancelSelectedColor = false;
            this.btnReset.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.btnReset.Location = new System.Drawing.Point(260, 15);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(50, 50);
            this.btnReset.TabIndex = 5;
            this.btnReset.TextHeight = 50;
            this.btnReset.TransParent = true;
            this.btnReset.Tapped += new System.EventHandler(this.OnResetClick);
            // 
            // ucTemperatureMeasure
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.logobar);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblItem);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.btnZero);
            this.Controls.Add(this.Statistic);
            this.Controls.Add(this.lblItemImg);
            this.Controls.Add(this.lbDisableSensor);
            this.Name = "ucTemperatureMeasure";
            this.Size = new System.Drawing.Size(480, 340);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
