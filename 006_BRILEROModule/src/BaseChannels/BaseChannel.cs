using System;
using System.Collections.Generic;
using System.Drawing;
using BRILERO.Module.Base;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using BRILERO.Module.Functions;
using SelreFen.Application.Core;

namespace BRILERO.Module.BaseChannels
{
    /// <summary>
    /// A measuring channel: identity, range, the chain of process values (raw, trimmed, filtered,
    /// tared, scaled), the feature functions built from its ChannelSettings on first use, and the
    /// events the screens, SCPI and the remote link listen to. The constructor touches no settings.
    /// </summary>
    public abstract class BaseChannel : IChannel
    {
        #region Constants
        /// <summary>
        /// The thermocouple function of channel 1.
        /// </summary>
        public const FunctionType FunctionTM1 = FunctionType.TM_TC1;

        /// <summary>
        /// The resistance thermometer function of channel 1.
        /// </summary>
        public const FunctionType FunctionRTD = FunctionType.TM_RTD1;

        /// <summary>
        /// The temperature difference function.
        /// </summary>
        public const FunctionType FunctionTMDifference = FunctionType.TM_Diff;

        /// <summary>
        /// The transmitter function, which this instrument has no channel for.
        /// </summary>
        public const FunctionType FunctionTransMitter = FunctionType.Unknown;
        #endregion

        #region Events
        /// <summary>
        /// A feature (filter, tare, ...) started or stopped.
        /// </summary>
        public event OnChannelFeatureStateChangedEventHandler OnChannelFeatureStateChanged;

        /// <summary>
        /// Digits or decimals changed.
        /// </summary>
        public event OnResolutionChangedEventHandler OnResolutionChanged;

        /// <summary>
        /// The over-range state changed.
        /// </summary>
        public event OnOverrangeChangedEventHandler OnOverrangeChanged;

        /// <summary>
        /// The over-range alarm state changed.
        /// </summary>
        public event OnOverrangeAlarmChangedEventHandler OnOverrangeAlarmChanged;

        /// <summary>
        /// New process values are in.
        /// </summary>
        public event OnProcessValueChangedEventHandler OnProcessValueChanged;

        /// <summary>
        /// The applied configuration changed.
        /// </summary>
        public event OnConfigChangedEventHandler OnChannelConfigChanged;

        /// <summary>
        /// The display unit changed.
        /// </summary>
        public event OnUnitChangedEventHandler OnChannelUnitChanged;

        /// <summary>
        /// The tared value was updated.
        /// </summary>
        public event OnTaredVarChangedEventHandler OnTaredVarChanged;

        /// <summary>
        /// The value became stable or unstable.
        /// </summary>
        public event OnStabledStatusChangedEventHandler OnStabledStatusChanged;

        #endregion

        #region Fields
        private int digits;
        private bool isOverRange;
        private bool isOverRangeAlarm;
        private bool stabled;
        private DataFilter filter;
        private TareFunction tareFunc;
        private DataStatistics dataStatisticFunc;
        private readonly MeasureSamples measureSamples = new MeasureSamples();
        #endregion

        #region Properties
        /// <summary>
        /// Channel id.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Channel name.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// The function the channel measures.
        /// </summary>
        public FunctionType FunctionType { get; private set; }

        /// <summary>
        /// Icon.
        /// </summary>
        public Image Image { get; private set; }

        /// <summary>
        /// Icon of the active channel.
        /// </summary>
        public Image ActiveImage { get; private set; }

        /// <summary>
        /// Accuracy text.
        /// </summary>
        public string Accuracy { get; protected set; }

        /// <summary>
        /// Date of the last calibration (null when unknown).
        /// </summary>
        public DateTime? CalDate { get; protected set; }

        /// <summary>
        /// The displayed range.
        /// </summary>
        public virtual TRange Range { get; protected set; }

        /// <summary>
        /// The range's unit.
        /// </summary>
        public Unit Unit
        {
            get { return Range == null ? null : Range.Unit; }
        }

        /// <summary>
        /// The range's unit name ("" without a range).
        /// </summary>
        public string UnitName
        {
            get { return Range == null ? string.Empty : Range.UnitName; }
        }

        /// <summary>
        /// The range with its unit.
        /// </summary>
        public string RangeText
        {
            get { return Range == null ? string.Empty : Range.RangeText; }
        }

        /// <summary>
        /// The range without its unit.
        /// </summary>
        public string RangeTextWithoutUnit
        {
            get { return Range == null ? string.Empty : Range.RangeTextWithoutUnit; }
        }

        /// <summary>
        /// Digits shown (the range's until set).
        /// </summary>
        public int Digits
        {
            get { return digits > 0 || Range == null ? digits : Range.Digits; }
            protected set
            {
                if (digits == value) return;
                digits = value;
                TriggerOnResolutionChanged();
            }
        }

        /// <summary>
        /// Decimals shown: those of PV (of the range without a PV).
        /// </summary>
        public int Decimals
        {
            get { return PV != null ? PV.Decimals : (Range == null ? 0 : Range.Decimals); }
            protected set
            {
                if (PV == null || PV.Decimals == value) return;
                TVar.SetDigits(PV, PV.Digits, value);
                TriggerOnResolutionChanged();
            }
        }

        /// <summary>
        /// Primary value.
        /// </summary>
        public TVar PV { get; protected set; }

        /// <summary>
        /// Secondary value.
        /// </summary>
        public TVar SV { get; protected set; }

        /// <summary>
        /// Third value.
        /// </summary>
        public TVar TV { get; protected set; }

        /// <summary>
        /// Fourth value.
        /// </summary>
        public TVar FV { get; protected set; }

        /// <summary>
        /// Fifth value.
        /// </summary>
        public TVar FifthV { get; protected set; }

        /// <summary>
        /// Sixth value.
        /// </summary>
        public TVar SixthV { get; protected set; }

        /// <summary>
        /// Value after the scale function.
        /// </summary>
        public TVar ScaledVar { get; protected set; }

        /// <summary>
        /// Value after tare.
        /// </summary>
        public TVar TaredVar { get; protected set; }

        /// <summary>
        /// Value after the filter.
        /// </summary>
        public TVar FilterVar { get; protected set; }

        /// <summary>
        /// Sensor value after the trim (calibration).
        /// </summary>
        public TVar SensorTrimmedVar { get; protected set; }

        /// <summary>
        /// Raw sensor value.
        /// </summary>
        public TVar SensorRawVar { get; protected set; }

        /// <summary>
        /// PV formatted ("" without a PV).
        /// </summary>
        public string PVText
        {
            get { return PV == null ? string.Empty : PV.ValueText; }
        }

        /// <summary>
        /// Whether the channel filters.
        /// </summary>
        public bool FilterSupport { get; protected set; }

        /// <summary>
        /// Whether the channel detects stability.
        /// </summary>
        public bool StableSupport { get; protected set; }

        /// <summary>
        /// Whether the channel tares.
        /// </summary>
        public bool TareSupport { get; protected set; }

        /// <summary>
        /// Whether the channel keeps statistics.
        /// </summary>
        public bool StatisticSupport { get; protected set; }

        /// <summary>
        /// Whether the channel scales.
        /// </summary>
        public bool ScaleSupport { get; protected set; }

        /// <summary>
        /// Whether the channel steps.
        /// </summary>
        public bool StepSupport { get; protected set; }

        /// <summary>
        /// Whether the channel ramps.
        /// </summary>
        public bool SlopeSupport { get; protected set; }

        /// <summary>
        /// Whether the value is out of range; a change raises OnOverrangeChanged.
        /// </summary>
        public bool IsOverRange
        {
            get { return isOverRange; }
            protected set
            {
                if (isOverRange == value) return;
                isOverRange = value;
                if (OnOverrangeChanged != null) OnOverrangeChanged(this, value);
            }
        }

        /// <summary>
        /// Whether the value is out of the alarm limits; a change raises OnOverrangeAlarmChanged.
        /// </summary>
        public bool IsOverRangeAlarm
        {
            get { return isOverRangeAlarm; }
            protected set
            {
                if (isOverRangeAlarm == value) return;
                isOverRangeAlarm = value;
                if (OnOverrangeAlarmChanged != null) OnOverrangeAlarmChanged(this, value);
            }
        }

        /// <summary>
        /// Whether an over-range alarm is signalled.
        /// </summary>
        public bool OverRangeAlarmEnabled { get; set; } = true;

        /// <summary>
        /// Channel kind.
        /// </summary>
        public virtual ChannelType ChannelType
        {
            get { return ChannelType.None; }
        }

        /// <summary>
        /// The module the channel belongs to.
        /// </summary>
        public virtual ModuleType ModuleType
        {
            get { return ModuleType.Unknown; }
        }

        /// <summary>
        /// Whether the channel's module is online.
        /// </summary>
        public virtual bool IsOnline { get; protected set; }

        /// <summary>
        /// Whether the channel measures.
        /// </summary>
        public virtual bool IsCanMeasure
        {
            get { return true; }
        }

        /// <summary>
        /// Whether the channel sources.
        /// </summary>
        public virtual bool IsCanSource
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the channel sources automatically.
        /// </summary>
        public virtual bool IsCanAutoSource
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the channel only indicates.
        /// </summary>
        public virtual bool IsIndication
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the channel can be zeroed.
        /// </summary>
        public virtual bool ZeroEnable
        {
            get { return false; }
        }

        /// <summary>
        /// Units the channel can show, with whether each is enabled (null: no choice).
        /// </summary>
        public virtual Dictionary<Unit, bool> UnitOptions
        {
            get { return null; }
        }

        /// <summary>
        /// The channel's stored settings (null for a channel without).
        /// </summary>
        public virtual ChannelSettings ChannelSettings
        {
            get { return null; }
        }

        /// <summary>
        /// The configuration applied now.
        /// </summary>
        public virtual ChannelConfig CurrentConfig
        {
            get { return null; }
        }

        /// <summary>
        /// The configuration stored.
        /// </summary>
        public virtual ChannelConfig ProfileConfig
        {
            get { return null; }
        }

        /// <summary>
        /// The item text shown with the value (the name).
        /// </summary>
        public virtual string ItemText
        {
            get { return Name; }
        }

        /// <summary>
        /// The channels of this channel's module: the channel itself.
        /// </summary>
        public virtual IChannel[] Channels
        {
            get { return new IChannel[] { this }; }
        }

        /// <summary>
        /// Filter, built on first use from ChannelSettings.
        /// </summary>
        public virtual DataFilter Filter
        {
            get
            {
                if (filter == null) filter = new DataFilter(FilterSupport, ChannelSettings == null ? null : ChannelSettings.FilterConfig);
                return filter;
            }
        }

        /// <summary>
        /// Tare, built on first use from ChannelSettings.
        /// </summary>
        public virtual TareFunction TareFunc
        {
            get
            {
                if (tareFunc == null) tareFunc = new TareFunction(TareSupport, ChannelSettings == null ? null : ChannelSettings.TareConfig);
                return tareFunc;
            }
        }

        /// <summary>
        /// Statistics, built on first use from ChannelSettings.
        /// </summary>
        public virtual DataStatistics DataStatisticFunc
        {
            get
            {
                if (dataStatisticFunc == null) dataStatisticFunc = new DataStatistics(StatisticSupport, ChannelSettings == null ? null : ChannelSettings.DataStatisticsConfig);
                return dataStatisticFunc;
            }
        }

        /// <summary>
        /// Whether the value is stable; a change raises OnStabledStatusChanged.
        /// </summary>
        public bool Stabled
        {
            get { return stabled; }
            protected set
            {
                if (stabled == value) return;
                stabled = value;
                if (OnStabledStatusChanged != null) OnStabledStatusChanged(this, value);
            }
        }

        /// <summary>
        /// Whether stability detection is supported and enabled.
        /// </summary>
        public bool IsStableRunning
        {
            get
            {
                ChannelSettings s = ChannelSettings;
                return StableSupport && s != null && s.StableConfig != null && s.StableConfig.Enable;
            }
        }

        /// <summary>
        /// The readings stability is judged on.
        /// </summary>
        public MeasureSamples MeasureFuncSample
        {
            get { return measureSamples; }
        }

        /// <summary>
        /// SV shown.
        /// </summary>
        public virtual bool SVVisible { get { return false; } }

        /// <summary>
        /// SV item text.
        /// </summary>
        public virtual string SVItemText { get { return string.Empty; } }

        /// <summary>
        /// SV text.
        /// </summary>
        public virtual string SVText { get { return string.Empty; } }

        /// <summary>
        /// TV shown.
        /// </summary>
        public virtual bool TVVisible { get { return false; } }

        /// <summary>
        /// TV item text.
        /// </summary>
        public virtual string TVItemText { get { return string.Empty; } }

        /// <summary>
        /// TV text.
        /// </summary>
        public virtual string TVText { get { return string.Empty; } }

        /// <summary>
        /// FV shown.
        /// </summary>
        public virtual bool FVVisible { get { return false; } }

        /// <summary>
        /// FV item text.
        /// </summary>
        public virtual string FVItemText { get { return string.Empty; } }

        /// <summary>
        /// FV text.
        /// </summary>
        public virtual string FVText { get { return string.Empty; } }

        /// <summary>
        /// Fifth value shown.
        /// </summary>
        public virtual bool FifthVVisible { get { return false; } }

        /// <summary>
        /// Fifth value item text.
        /// </summary>
        public virtual string FifthVItemText { get { return string.Empty; } }

        /// <summary>
        /// Fifth value text.
        /// </summary>
        public virtual string FifthVText { get { return string.Empty; } }

        /// <summary>
        /// Sixth value shown.
        /// </summary>
        public virtual bool SixthVVisible { get { return false; } }

        /// <summary>
        /// Sixth value item text.
        /// </summary>
        public virtual string SixthVItemText { get { return string.Empty; } }

        /// <summary>
        /// Sixth value text.
        /// </summary>
        public virtual string SixthVText { get { return string.Empty; } }
        #endregion

        #region Constructors
        /// <summary>
        /// A channel with its id, name, function and icons.
        /// </summary>
        protected BaseChannel(Guid id, string name, FunctionType functionType, Image image, Image activeImage)
        {
            Id = id;
            Name = name;
            FunctionType = functionType;
            Image = image;
            ActiveImage = activeImage;
            Accuracy = string.Empty;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Applies a configuration; false when the channel does not take it.
        /// </summary>
        public virtual bool SetConfig(ChannelConfig config)
        {
            return false;
        }

        /// <summary>
        /// Changes the display unit; false when the channel does not take it.
        /// </summary>
        public virtual bool SetUnit(Unit targetUnit)
        {
            return false;
        }

        /// <summary>
        /// Clears the over-range states.
        /// </summary>
        public virtual void Reset()
        {
            IsOverRange = false;
            IsOverRangeAlarm = false;
        }

        /// <summary>
        /// Stores ChannelSettings.
        /// </summary>
        public virtual void SaveChannelSettings()
        {
        }

        /// <summary>
        /// Zeroes the channel; false when it cannot.
        /// </summary>
        public virtual bool Zero()
        {
            return false;
        }

        /// <summary>
        /// Cancels the zero; false when it cannot.
        /// </summary>
        public virtual bool CancelZero()
        {
            return false;
        }

        /// <summary>
        /// Takes new process values; false when the channel does not.
        /// </summary>
        public virtual bool SetProcessValues(params double[] processValues)
        {
            return false;
        }

        /// <summary>
        /// Sets the stability window (sampled every periodMs) and the tolerances above and below.
        /// </summary>
        public void UpdateMeasureSamples(int periodMs, int seconds, double upper, double lower)
        {
            measureSamples.Update(seconds, upper, lower);
        }

        /// <summary>
        /// Sets the stability window and the tolerances above and below.
        /// </summary>
        public void UpdateMeasureSamples(int seconds, double upper, double lower)
        {
            measureSamples.Update(seconds, upper, lower);
        }

        /// <summary>
        /// Forgets the stability readings.
        /// </summary>
        public void ClearMeasureSampleData()
        {
            measureSamples.Clear();
        }

        /// <summary>
        /// Adds a stability reading.
        /// </summary>
        public void AddMeasureSampleData(float value)
        {
            measureSamples.Add(value);
        }

        /// <summary>
        /// Raises OnChannelFeatureStateChanged.
        /// </summary>
        protected void TriggerOnChannelFeatureStateChanged(FeatureType item, bool isRunning)
        {
            if (OnChannelFeatureStateChanged != null) OnChannelFeatureStateChanged(this, item, isRunning);
        }

        /// <summary>
        /// Raises OnResolutionChanged with the current digits and decimals.
        /// </summary>
        protected void TriggerOnResolutionChanged()
        {
            if (OnResolutionChanged != null) OnResolutionChanged(this, Digits, Decimals);
        }

        /// <summary>
        /// Raises OnProcessValueChanged.
        /// </summary>
        protected void TriggerOnProcessValueChanged()
        {
            if (OnProcessValueChanged != null) OnProcessValueChanged(this);
        }

        /// <summary>
        /// Raises OnChannelConfigChanged.
        /// </summary>
        protected void TriggerOnChannelConfigChanged(ChannelConfig config)
        {
            if (OnChannelConfigChanged != null) OnChannelConfigChanged(this, config);
        }

        /// <summary>
        /// Raises OnChannelUnitChanged.
        /// </summary>
        protected void TriggerOnChannelUnitChanged(Unit unit)
        {
            if (OnChannelUnitChanged != null) OnChannelUnitChanged(this, unit);
        }

        /// <summary>
        /// Raises OnTaredVarChanged.
        /// </summary>
        protected void TriggerOnTaredVarChanged(TVar value)
        {
            if (OnTaredVarChanged != null) OnTaredVarChanged(this, value);
        }

        /// <summary>
        /// Raises OnOverrangeChanged with the state given (the stored state is not changed).
        /// </summary>
        protected void TriggerOnOverrangeChanged(bool isOverrange)
        {
            if (OnOverrangeChanged != null) OnOverrangeChanged(this, isOverrange);
        }
        #endregion
    }
}
