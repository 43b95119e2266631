/*
 * Drives one external pressure module over a serial ASCII dispatcher and presents the module as
 * its own single channel. Handshake finds a working speed from BaudRates by asking for the
 * firmware version. DoInitialize switches to RunningBaudRate and runs a retrying step machine that
 * reads firmware, quartz work mode, serial number and range, then derives over-range limits in kPa
 * for both gauge and absolute. DoConnect starts burst mode if the module accepts it, applies the
 * profile config and starts a stabilization task and a sampling thread. DoOnlineWork reads one
 * live value and pushes it through filter, over-range check, tare and statistics in
 * SetProcessValues, and DoOfflineWork stops burst and both stabilization workers.
 */
using System;
using System.Collections.Generic;

using System.Text;
using SelreFen.Comm.Dispatcher;
using SelreFen.Application.Core;
using SelreFen.Protocols;
using SelreFen.Protocols.Ascii;
using System.Threading;
using BRILERO.Module.Base;
using System.Drawing;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Functions;
using BRILERO.Core;
using BRILERO.Module.Common;
using BRILERO.Core.Platform;
using SelreFen.Comm;
using SelreFen.Comm.Core;

namespace BRILERO.Module.ExternalModules
{
    public class PressureModule : PressureChannel,IModule, IExternalChannel
    {
        #region constants
        /// <summary>
        /// Speed that DoInitialize asks the module to switch to through ChangeBaudRate; DoHandShake
        /// itself talks at 4800, and MatchBaudRate at whichever entry of BaudRates answers.
        /// </summary>
        public const int RunningBaudRate = 9600;
        #endregion
        #region fields
        #region module
        /// <summary>
        /// Backing delegate for OnModuleStatusChanged; the ModuleStatus setter raises it only when
        /// the status really changes.
        /// </summary>
        event OnModuleStatusChangedEventHandler _OnModuleStatusChanged;
        public event OnModuleStatusChangedEventHandler OnModuleStatusChanged
        {
            add
            {
                _OnModuleStatusChanged += value;
            }
            remove
            {
                _OnModuleStatusChanged -= value;
            }
        }
        /// <summary>
        /// Filled as an out argument in Initialize step 10; ChannelSettings, ProfileConfig and
        /// every save use it as the key for stored settings.
        /// </summary>
        string sn = string.Empty;

        /// <summary>
        /// Written through SWVersion, whose setter also classifies Model and sets the
        /// factory-calibration and quartz flags.
        /// </summary>
        iVersion swVersion = iVersion.Default;

        iVersion hwVersion = iVersion.Default;

        /// <summary>
        /// Starts at PowerOff; entering PowerOff or Connected clears InnerRange in the ModuleStatus
        /// setter.
        /// </summary>
        ModuleStatus moduleStatus = ModuleStatus.PowerOff;
        #endregion
        #region tricks
        /// <summary>
        /// Created in DoConnect and registered with StabilizationManager so
        /// ControllerStabilizingTask runs; DoOfflineWork removes it again.
        /// </summary>
        StabilzingTask _StabilizingTask = null;
        /// <summary>
        /// Thread running UpdateSamplePoint, started in DoConnect and aborted by
        /// stopStabilizingUpdateTask.
        /// </summary>
        Thread _stabilizingUpdateTask = null;
        bool firstTem = true;
        int temperatureReadCount = 0;
        /// <summary>
        /// Loop flag of UpdateSamplePoint; set true before the thread starts and cleared in
        /// DoOfflineWork before the thread is stopped.
        /// </summary>
        bool stabilizeUpdateThreadRunning = false;
        /// <summary>
        /// Sampling period in milliseconds; also handed to UpdateMeasureSamples so the stability
        /// window matches the sampling thread's cadence.
        /// </summary>
        int updateStabilizeInterval = 330;
        /// <summary>
        /// Latest filtered but untared reading in kPa, written by SetProcessValues on the polling
        /// path and read by the sampling thread; NaN until the first reading.
        /// </summary>
        float stabilizingPoint = float.NaN;
        #endregion
        #region channel
        /// <summary>
        /// Filled lazily by the ChannelSettings getter.
        /// </summary>
        PressureChannelSettings _channelSettings = null;
        #endregion
        /// <summary>
        /// Over-range limits in kPa: the G set is gauge and the A set absolute. SetOverrangeLimits
        /// fills the set matching the range type and SetOverRangeLimitInkPaNonRawType derives the
        /// other. They stay NaN until then, and every comparison with NaN is false, so IsOverRange
        /// and IsOverRangeAlarm stay false before limits exist.
        /// </summary>
        double _OverRangeHighLimitInkPaG = double.NaN;

        double _OverRangeHighHighLimitInkPaG = double.NaN;

        double _OverRangeLowLimitInkPaG = double.NaN;

        double _OverRangeLowLowLimitInkPaG = double.NaN;

        double _OverRangeHighLimitInkPaA = double.NaN;

        double _OverRangeHighHighLimitInkPaA = double.NaN;

        double _OverRangeLowLimitInkPaA = double.NaN;

        double _OverRangeLowLowLimitInkPaA = double.NaN;

        /// <summary>
        /// Backs MaxFailerCount; DoConnect sets it to 15 when burst mode starts and to 3 otherwise,
        /// and Initialize also assigns it from the reading rate.
        /// </summary>
        int maxFailerCount = 3;
        #endregion
        #region properties

        #region module
        /// <summary>
        /// Any FunctionType other than the three listed maps to ModuleType value 0.
        /// </summary>
        public override ModuleType ModuleType
        {
            get
            {
                ModuleType mType = 0;
                switch(FunctionType )
                {
                    case FunctionType.DPS:
                        mType = ModuleType.DPS;
                        break;
                    case FunctionType.DPS_EX:
                        mType = ModuleType.DPS_EX;
                        break;
                    case FunctionType.PNEUMATIC_UNIT:
                        mType = ModuleType.PNEUMATIC_UNIT;
                        break;
                }
                return mType;
            }
        }
        /// <summary>
        /// Every command, baud change and burst read of this module goes through the dispatcher
        /// held by PMCommands.
        /// </summary>
        public IDispatcher Dispatcher
        {
            get
            {
                return PMCommands.Dispatcher;
            }
        }

        public string SN
        {
            get { return sn; }
            protected set { sn = value; }
        }

        /// <summary>
        /// The setter runs SetPressureModuleFeatures, so assigning the firmware version also fixes
        /// Model, IsFactoryCalibrationEnable and IsQuartzSensor.
        /// </summary>
        public virtual iVersion SWVersion
        {
            get { return swVersion; }
            protected set {
                swVersion = value;
                SetPressureModuleFeatures(this, value);
            }
        }

        public virtual iVersion HWVersion
        {
            get { return hwVersion; }
            private set { hwVersion = value; }
        }

        /// <summary>
        /// Assigning the current value does nothing and raises no event. On PowerOff or Connected
        /// InnerRange is reset to TPressureRange.Empty before listeners are told, so handlers
        /// already see the cleared range.
        /// </summary>
        public virtual ModuleStatus ModuleStatus
        {
            get { return moduleStatus; }
            protected set 
            {
                if(moduleStatus!=value)
                {
                    moduleStatus = value;
                    if (moduleStatus == ModuleStatus.PowerOff ||
                        moduleStatus == ModuleStatus.Connected)
                        InnerRange = TPressureRange.Empty;
                    if (_OnModuleStatusChanged != null)
                        _OnModuleStatusChanged(this, value);
                }
            }
        }

        /// <summary>
        /// A new one-element array each call, holding the module itself as its only channel.
        /// </summary>
        public virtual IChannel[] Channels
        {
            get { return new IChannel[]{this}; }
        }
        /// <summary>
        /// The setter maps true to Online and false to Connected; it never sets PowerOff.
        /// </summary>
        public override bool IsOnline
        {
            get
            {
                return ModuleStatus == ModuleStatus.Online;
            }
            protected set
            {
                ModuleStatus = value ? ModuleStatus.Online : ModuleStatus.Connected;
            }
        }

        public IChannel Channel
        {
            get { return this; }
        }
        #endregion
        #region channel
        #region configs
        /// <summary>
        /// First access loads the settings for the current SN, hooks the feature callback and
        /// replays it for Filter, Tare, Stable and Statistics so the live functions take the stored
        /// configs. The replay works because _channelSettings is assigned before the callback reads
        /// ChannelSettings, and each replayed call also saves the settings.
        /// </summary>
        public override ChannelSettings ChannelSettings
        {
            get
            {
                if (_channelSettings == null)
                {
                    _channelSettings = PressureChannelSettings.GetPressureChSettings(this, SN);

                    _channelSettings.OnChannelFeatureSettingsChanged = ChannelSetting_OnChFuncItemConfigChanged;

                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Filter);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Tare);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Stable);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Statistics);
                }
                return _channelSettings;
            }
        }

        public PressureChannelSettings PMChannelSettings
        {
            get { return ChannelSettings as PressureChannelSettings; }
        }

        /// <summary>
        /// Builds a new PressureConfig from the cached settings on every call, so changing the
        /// returned object alters nothing until it is passed to SetConfig.
        /// </summary>
        public override ChannelConfig CurrentConfig
        {
            get
            {
                return new PressureConfig(PMChannelSettings.Digits,
                    PMChannelSettings.UnitID,isSupportRateSetting(this), PMChannelSettings.PMReadingRate,
                    PMChannelSettings.PType,PMChannelSettings.FilterConfig,
                    PMChannelSettings.TareConfig, PMChannelSettings.StableConfig,
                    PMChannelSettings.DataStatisticsConfig);
            }
        }
        /// <summary>
        /// Unlike CurrentConfig, gets a fresh settings object from GetPressureChSettings for SN
        /// instead of the cached _channelSettings; DoConnect applies this through SetConfig.
        /// </summary>
        public override ChannelConfig ProfileConfig
        {
            get
            {
                PressureChannelSettings ps = PressureChannelSettings.GetPressureChSettings(this, SN) as PressureChannelSettings;
                return new PressureConfig(ps.Digits, ps.UnitID, isSupportRateSetting(this), ps.PMReadingRate, ps.PType,
                    ps.FilterConfig, ps.TareConfig, ps.StableConfig, ps.DataStatisticsConfig);
            }
        }
        #endregion

        /// <summary>
        /// Empty text while no inner range exists.
        /// </summary>
        public override string ItemText
        {
            get
            {
                return InnerRange != null ? InnerRange.RangeText : string.Empty;
            }
        }
        
        #region online
        #region OverRange info
        public double OverRangeHighLimitInkPaG
        {
            get 
            {
                return _OverRangeHighLimitInkPaG;
            }
            protected set
            {
                _OverRangeHighLimitInkPaG = value;
            }
        }

        public double OverRangeHighHighLimitInkPaG
        {
            get
            {
                return _OverRangeHighHighLimitInkPaG;
            }
            protected set
            {
                _OverRangeHighHighLimitInkPaG = value;
            }
        }

        public double OverRangeLowLimitInkPaG
        {
            get
            {
                return _OverRangeLowLimitInkPaG;
            }
            protected set
            {
                _OverRangeLowLimitInkPaG = value;
            }
        }

        public double OverRangeLowLowLimitInkPaG
        {
            get
            {
                return _OverRangeLowLowLimitInkPaG;
            }
            protected set
            {
                _OverRangeLowLowLimitInkPaG = value;
            }
        }

        public double OverRangeHighLimitInkPaA
        {
            get
            {
                return _OverRangeHighLimitInkPaA;
            }
            protected set
            {
                _OverRangeHighLimitInkPaA = value;
            }
        }

        public double OverRangeHighHighLimitInkPaA
        {
            get
            {
                return _OverRangeHighHighLimitInkPaA;
            }
            protected set
            {
                _OverRangeHighHighLimitInkPaA = value;
            }
        }

        public double OverRangeLowLimitInkPaA
        {
            get
            {
                return _OverRangeLowLimitInkPaA;
            }
            protected set
            {
                _OverRangeLowLimitInkPaA = value;
            }
        }

        public double OverRangeLowLowLimitInkPaA
        {
            get
            {
                return _OverRangeLowLowLimitInkPaA;
            }
            protected set
            {
                _OverRangeLowLowLimitInkPaA = value;
            }
        }
        /// <summary>
        /// Computes the four over-range limits for the range's own pressure type and then the other
        /// type. Absolute ranges widen by Span times the profile factors and never go below 0 kPa.
        /// Gauge ranges with a negative LRV widen by the size of LRV and never go below -100 kPa,
        /// and gauge ranges from zero up use fixed -50 kPa lows. Example: gauge 0..100 kPa with
        /// PHighLimit 0.1 gives a high limit of 100 + 100 × 0.1 = 110 kPa. Returns true once the
        /// limits are set.
        /// </summary>
        protected bool SetOverrangeLimits(TPressureRange innerRange)
        {
            bool result = false;
            PressureType ptype = innerRange.PType;
            double low = double.NaN;
            double lowlow = double.NaN;
            if (innerRange != null )
            {
                if (innerRange.IsAbsolute )
                {
                    if (innerRange .LRV >0)
                    {
                        // The margin is added in the range unit and only the sum is converted to
                        // kPa; a negative absolute result is clamped to 0 below.
                        low = PressureUnit.ConverttoKPa(innerRange.LRV - innerRange.Span * Settings.OverRangeProfile.PLowLimit, innerRange.PUnit);
                        lowlow = PressureUnit.ConverttoKPa(innerRange.LRV - innerRange.Span * Settings.OverRangeProfile.PLowLowLimit, innerRange.PUnit);
                        OverRangeHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighLimit, innerRange.PUnit);
                        OverRangeHighHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        OverRangeLowLimitInkPaA = low > 0 ? low : 0;
                        OverRangeLowLowLimitInkPaA = lowlow > 0 ? lowlow : 0;

                        SetOverRangeLimitInkPaNonRawType(ptype);
                        result = true;
                    }
                    else
                    {
                        // LRV at or below zero: absolute pressure cannot fall below zero, so both
                        // low limits are pinned at 0.
                        OverRangeHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighLimit, innerRange.PUnit);
                        OverRangeHighHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        OverRangeLowLimitInkPaA = 0;
                        OverRangeLowLowLimitInkPaA = 0;

                        SetOverRangeLimitInkPaNonRawType(ptype);
                        result = true;
                    }

                }
                else
                {
                    // Gauge range reaching into vacuum: the low margin is a proportion of the size
                    // of LRV, not of span. Example: LRV -80 kPa with PLowLimit 0.5 gives -80 - 40
                    // = -120, clamped to -100 kPa.
                    if (innerRange.LRV < 0)
                    {
                        double low2 = PressureUnit.ConverttoKPa(innerRange.LRV - Math.Abs(innerRange.LRV) * Settings.OverRangeProfile.PLowLimit, innerRange.PUnit);
                        OverRangeLowLimitInkPaG = low2 >= -100 ? low2 : -100;
                        low2 = PressureUnit.ConverttoKPa(innerRange.LRV - Math.Abs(innerRange.LRV) * Settings.OverRangeProfile.PLowLowLimit, innerRange.PUnit);
                        OverRangeLowLowLimitInkPaG = low2 >= -100 ? low2 : -100;
                        if (innerRange.URV > 0)
                        {
                            OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + Math.Abs(innerRange.URV) * Settings.OverRangeProfile.PHighLimit, innerRange.PUnit);
                            OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + Math.Abs(innerRange.URV) * Settings.OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        }
                        else
                        {
                            // Range lies wholly at or below zero: the high limits are placed above
                            // 0 kPa by the size of LRV times the factor, e.g. LRV -100 kPa and
                            // PHighLimit 0.1 give 10 kPa.
                            OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(Math.Abs(innerRange.LRV) * Settings.OverRangeProfile.PHighLimit, innerRange.PUnit);
                            OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(Math.Abs(innerRange.LRV) * Settings.OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        }
                        SetOverRangeLimitInkPaNonRawType(ptype);
                        result = true;
                    }
                    else
                    {

                        // Gauge ranges starting at or above zero get fixed low limits of -50 kPa,
                        // whatever their span.
                        OverRangeLowLowLimitInkPaG = -50;
                        OverRangeLowLimitInkPaG = -50;
                        OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighLimit, innerRange.PUnit);
                        OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        SetOverRangeLimitInkPaNonRawType(ptype);
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// When rawType is Absolute the gauge set is converted from the absolute set; any other
        /// type, Gauge or UnKnown, fills the absolute set from the gauge set with t as Absolute.
        /// </summary>
        protected void SetOverRangeLimitInkPaNonRawType(PressureType rawType)
        {
            PressureType t = rawType == PressureType.Absolute ? PressureType.Gauge : PressureType.Absolute;
            if( rawType == PressureType.Absolute)
            {
                OverRangeHighLimitInkPaG = Helper.PTypeConvert(OverRangeHighLimitInkPaA, PressureUnit.kPa, rawType, t);
                OverRangeHighHighLimitInkPaG = Helper.PTypeConvert(OverRangeHighHighLimitInkPaA, PressureUnit.kPa, rawType, t);
                OverRangeLowLimitInkPaG = Helper.PTypeConvert(OverRangeLowLimitInkPaA, PressureUnit.kPa, rawType, t);
                OverRangeLowLowLimitInkPaG = Helper.PTypeConvert(OverRangeLowLowLimitInkPaA, PressureUnit.kPa, rawType, t);
            }
            else
            {
                OverRangeHighLimitInkPaA = Helper.PTypeConvert(OverRangeHighLimitInkPaG, PressureUnit.kPa, rawType, t);
                OverRangeHighHighLimitInkPaA = Helper.PTypeConvert(OverRangeHighHighLimitInkPaG, PressureUnit.kPa, rawType, t);
                OverRangeLowLimitInkPaA = Helper.PTypeConvert(OverRangeLowLimitInkPaG, PressureUnit.kPa, rawType, t);
                OverRangeLowLowLimitInkPaA = Helper.PTypeConvert(OverRangeLowLowLimitInkPaG, PressureUnit.kPa, rawType, t);
            }
        }
        #endregion

        /// <summary>
        /// Last reading stored by DoOnlineWork; stays at its previous value when a read fails.
        /// </summary>
        public PMLiveData Livedata { get; private set; }

        /// <summary>
        /// Set only by StartBurst and StopBurst; chooses burst-buffer reads in GetLiveData and the
        /// 100 ms polling interval.
        /// </summary>
        public bool IsBurst { get; private set; }

        public TVar TemperatureVar
        {
            get;
            protected set;
        }

        /// <summary>
        /// The SV, TV and FV slots show statistics maximum, minimum and average only while
        /// statistics run; otherwise they are hidden with empty texts.
        /// </summary>
        public override bool SVVisible
        {
            get 
            { 
                return DataStatisticFunc.IsRunning;
            }
        }

        #region Override DataStatistic Variable

        public override string SVItemText
        {

            get 
            {
                if (DataStatisticFunc.IsRunning)
                {
                    return DataStatistics.MAX_ITEMTEXT;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Formatted with the channel's Decimals so it lines up with the main reading.
        /// </summary>
        public override string SVText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    return TextFormat.Format(DataStatisticFunc.Max, Decimals);
                }
                else
                    return string.Empty;
            }
        }


        public override bool TVVisible
        {
            get
            {
                return DataStatisticFunc.IsRunning;
            }
        }

        public override string TVItemText
        {

            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    return DataStatistics.MIN_ITEMTEXT;
                }
                else
                    return string.Empty;
            }
        }

        public override string TVText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    return TextFormat.Format(DataStatisticFunc.Min, Decimals);
                }
                else
                    return string.Empty;
            }
        }


        public override bool FVVisible
        {
            get
            {
                return DataStatisticFunc.IsRunning;
            }
        }
        public override string FVItemText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    return DataStatistics.AVG_ITEMTEXT;
                }
                else
                    return string.Empty;
            }
        }
        public override string FVText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    return TextFormat.Format(DataStatisticFunc.Average, Decimals);
                }
                else
                    return string.Empty;
            }
        }

        #endregion

        public int MaxFailerCount
        {
            get { return maxFailerCount; }
            set { maxFailerCount = value; }
        }

        /// <summary>
        /// 100 ms while burst mode is on, otherwise 330 ms, the same as the default
        /// updateStabilizeInterval.
        /// </summary>
        public int RunningPollingInterval
        {
            get
            {
                if (IsBurst)
                    return 100;
                else
                    return 330;
            }
        }
        
        #endregion
        #endregion
        #endregion
        #region ctor&init
        /// <summary>
        /// Builds the command set for this bus address and creates vars of unknown type and empty
        /// unit, so properties can be read before Initialize replaces them with range-based ones.
        /// </summary>
        public PressureModule(Guid id, string name, FunctionType funcType,
            Image normal, Image active,
            IDispatcher dispatcher, byte address, bool isProxied)
            : base(id, name, funcType, normal, active)
        {
            // Read once from the host settings at construction.
            IsSupportPressureTypeChange = BRILERO.Core.Settings.BRILEROHost.IsSupportPTypeChange;

            #region command
            PMCommands = new PModuleCommands(address, dispatcher, isProxied);
            #endregion
            #region Var init
            SensorRawVar = new TPressureVar(PressureType.UnKnown, 
                Unit.Empty, 0, 0);
            SensorTrimmedVar = new TPressureVar(PressureType.UnKnown,
                Unit.Empty, 0, 0);
            FilterVar = new TPressureVar(PressureType.UnKnown, 
                Unit.Empty, 0, 0);
            TaredVar = new TPressureVar(PressureType.UnKnown, 
                Unit.Empty, 0, 0);
            ScaledVar = new TVar(Unit.Empty, 0, 0);
            // All four display slots refer to one TaredVar object, so one update shows in all of
            // them.
            SV = PV = FV = TV = TaredVar;
            #endregion
            #region Support init
            FilterSupport = true;
            StableSupport = true;
            TareSupport = true;
            StatisticSupport = true;
            // Scaling, step and slope functions are switched off for this channel.
            ScaleSupport = false;
            StepSupport = false;
            SlopeSupport = false;
            #endregion
        }
        #region FeatureConfigChanged
        /// <summary>
        /// Pushes the changed feature's stored config into its running function, raises the
        /// feature-state event and then saves both general and advanced settings.
        /// </summary>
        void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
        {
            #region config switch

            switch (item)
            {
                case FeatureType.Filter:
                    this.Filter.Config = this.ChannelSettings.FilterConfig;
                    TriggerOnChannelFeatureStateChanged(item, this.Filter.IsRunning);
                    break;

                case FeatureType.Tare:
                    this.TareFunc.TareConfig = this.ChannelSettings.TareConfig;
                    TriggerOnChannelFeatureStateChanged(item, TareFunc.IsRunning);
                    break;

                case FeatureType.Stable:
                    // Only while stabilization runs: the window gets the configured time, and a
                    // tolerance equal to StableTolerance percent of the span in kPa, e.g. 0.1 ×
                    // 0.01 × 200 kPa = 0.2 kPa.
                    if (IsStableRunning)
                    {
                        UpdateMeasureSamples(updateStabilizeInterval, ChannelSettings.StableConfig.StableTimeSeconds,
                            ChannelSettings.StableConfig.StableTolerance * 0.01 * PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit),
                            ChannelSettings.StableConfig.StableTolerance * 0.01 * PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit));
                        // Samples gathered under the old window are dropped so they do not count
                        // toward the new stability decision.
                        ClearMeasureSampleData();
                    }
                    TriggerOnChannelFeatureStateChanged(item, IsStableRunning);
                    break;

                case FeatureType.Statistics:
                    this.DataStatisticFunc.DataStatisticConfig = this.ChannelSettings.DataStatisticsConfig;
                    TriggerOnChannelFeatureStateChanged(item, DataStatisticFunc.IsRunning);
                    break;

            }
            #endregion
            SaveChannelSettings();
        }
        #endregion
        #endregion
        #region methods
        #region overide features function
        /// <summary>
        /// Applies a PressureConfig; any other config type returns false with nothing changed. A
        /// unit change forces tare off and resets statistics, and a pressure-type change resets
        /// statistics. Range and vars are updated to the new unit, digits and type, then each
        /// feature config is compared and copied, and the event fires before saving.
        /// </summary>
        public override bool SetConfig(ChannelConfig config)
        {
            bool result = false;
            bool bStatisticChanged = false;

            PressureConfig _c = config as PressureConfig;
            PressureChannelSettings _cs = ChannelSettings as PressureChannelSettings;

            bool bResetTare = false;
            bool bStatisticReset = false;

            if (_c != null )
            {
                if (_cs.UnitID != _c.UnitID)
                {
                    _cs.UnitID = _c.UnitID;
                    bResetTare = true;
                    bStatisticReset = true;
                }
                if (_cs.PType != _c.PType)
                {
                    _cs.PType = _c.PType;
                    bStatisticReset = true;
                }
                _cs.Digits = _c.Digits;

                // PRange takes the new unit and type relative to InnerRange; FilterVar and
                // TaredVar then follow PRange so displayed values use the new unit.
                TPressureRange.SetPUnitAndPType(PRange, Units.GetUnitById(_cs.UnitID) as PressureUnit, _cs.PType,InnerRange);
                TRange.SetDigits(PRange, _cs.Digits);

                TVar.SetUnit(FilterVar, PRange.Unit, PRange.Digits, PRange.Decimals);
                TVar.SetUnit(TaredVar, PRange.Unit, PRange.Digits, PRange.Decimals);

                // Atmosphere of 100 is used when no GetAtmosphere provider is hooked.
                float atm = 100.0f;
                if (GetAtmosphere != null)
                    atm = GetAtmosphere();

                TPressureVar.SetPType(FilterVar as TPressureVar, PRange.PType, atm);
                TPressureVar.SetPType(TaredVar as TPressureVar, PRange.PType, atm);


                // Done before the TareConfig comparison below, so that when the tare config is
                // stored it carries Enable false.
                if (bResetTare)
                    _c.TareConfig.Enable = false;

                if (_cs.DataStatisticsConfig != _c.DataStatisticsConfig)
                {
                    bStatisticChanged = true;
                    _cs.DataStatisticsConfig = _c.DataStatisticsConfig;
                }
                if (_cs.FilterConfig != _c.FilterConfig)
                {
                    bStatisticChanged = true;
                    _cs.FilterConfig = _c.FilterConfig;
                }
                // A tare change also resets statistics, because collected values were tared
                // differently.
                if (_cs.TareConfig != _c.TareConfig)
                {
                    bStatisticReset = true;
                    bStatisticChanged = true;
                    _cs.TareConfig = _c.TareConfig;
                }
                if (_cs.StableConfig != _c.StableConfig)
                {
                    bStatisticChanged = true;
                    _cs.StableConfig = _c.StableConfig;
                }

                if (bStatisticReset)
                    DataStatisticFunc.Reset();

                // Listeners get a fresh CurrentConfig; general settings are always saved, advanced
                // ones only when a feature config changed.
                TriggerOnChannelConfigChanged(CurrentConfig);
                SaveChannelSettings(bStatisticChanged);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Accepts only pressure units present and enabled in UnitOptions; goes through SetConfig,
        /// so the unit-change tare disable and statistics reset apply.
        /// </summary>
        public override bool SetUnit(Unit targetUnit)
        {
            PressureUnit _u = targetUnit as PressureUnit;
            if (_u != null && UnitOptions.ContainsKey(_u) && UnitOptions[_u])
            {
                PressureConfig _c = CurrentConfig as PressureConfig;
                _c.UnitID = targetUnit.Id;
                SetConfig(_c);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Saves both general and advanced configs under SN.
        /// </summary>
        public override void SaveChannelSettings()
        {
            PressureChannelSettings.SaveGeneralConfig(SN, PMChannelSettings as PressureChannelSettings);
            PressureChannelSettings.SaveAdvancedConfig(SN, PMChannelSettings as PressureChannelSettings);
        }

        /// <summary>
        /// False saves only the general config; the rate methods use this.
        /// </summary>
        public void SaveChannelSettings(bool SaveAdvanceConfig)
        {
            if (SaveAdvanceConfig)
            {
                SaveChannelSettings();
            }
            else {
                PressureChannelSettings.SaveGeneralConfig(SN, PMChannelSettings);
            }
        }

        /// <summary>
        /// GetLiveData passes RunMode == 0 as the flag to ReadLastBurstData.
        /// </summary>
        public int RunMode { get;  set; }
        #endregion
        #region communcation

        /// <summary>
        /// Reaches the serial port under either dispatcher type; the async one has its received
        /// data cleared first. Returns false when the dispatcher is of neither type or its client
        /// is not serial.
        /// </summary>
        protected bool SetCommClientBaudRate(IDispatcher dispacther, int baudRate)
        {
            iSerialCommClient client = null;
            if (dispacther is AsciiDispatcher)
            {
                var d = dispacther as AsciiDispatcher;
                client = d.Client as iSerialCommClient;
            }
            else if (dispacther is AsyncAsciiDispatcher)
            {
                var ad = dispacther as AsyncAsciiDispatcher;
                ad.ClearReceived();
                client = ad.Client as iSerialCommClient;
            }
            
            if (client != null)
            {
                client.Client.BaudRate = baudRate;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tried in this order by MatchBaudRate.
        /// </summary>
        public static readonly int[] BaudRates = new int[] { 4800, 9600, 19200, 38400 };
        #region DAL
        /// <summary>
        /// Talks at a fixed 4800 and sends up to three firmware queries; the first answer returns
        /// true.
        /// </summary>
        public bool DoHandShake()
        {
            SetCommClientBaudRate(Dispatcher, 4800);

            string fwVersion;

            for (int i = 0; i < 3; i++)
            {
                if (PMCommands.GetFirmwareVersion(out fwVersion))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Initialize runs even when the baud change fails.
        /// </summary>
        public bool DoInitialize()
        {
            ChangeBaudRate(RunningBaudRate);

            return Initialize();
        }
        /// <summary>
        /// Burst support decides the failure tolerance, the profile config is applied, and the
        /// stabilization task and sampling thread start; always returns true.
        /// </summary>
        public bool DoConnect()
        {
            if (StartBurst())
            {
                maxFailerCount = 15;
            }
            else
            {
                maxFailerCount = 3;
            }

            this.SetConfig(ProfileConfig);

            // Task and thread must exist before DoOfflineWork, which removes and aborts them.
            _StabilizingTask = new StabilzingTask(null, ControllerStabilizingTask);
            StabilizationManager.Entity.Add(_StabilizingTask);

            stabilizeUpdateThreadRunning = true;
            _stabilizingUpdateTask = new Thread(UpdateSamplePoint);
            _stabilizingUpdateTask.Start();

            return true;
        }
        /// <summary>
        /// The reading is passed as both trimmed and raw value, and the third value, read by
        /// SetProcessValues as atmosphere, is BMP.Entity.PV converted to kPa.
        /// </summary>
        public bool DoOnlineWork()
        {            
            PMLiveData d = new PMLiveData();
            if (GetLiveData(out d))
            {
                Livedata = d;
                SetProcessValues(PType, d.PressurekPa, d.PressurekPa, PressureUnit.Convert(BMP.Entity.PV.Value, BMP.Entity.PV.Unit, PressureUnit.kPa));
                TriggerOnProcessValueChanged();
                return true;
            }
            else
                return false;            
        }

        /// <summary>
        /// Clears the over-range flags, tells the sampling loop to end before stopping burst,
        /// removes the stabilization task and stops the thread; always returns true.
        /// </summary>
        public bool DoOfflineWork()
        {
            IsOverRange = false;
            IsOverRangeAlarm = false;

            stabilizeUpdateThreadRunning = false;
            StopBurst();

            StabilizationManager.Entity.Remove(_StabilizingTask);

            stopStabilizingUpdateTask();


            return true;
        }
        /// <summary>
        /// Aborts the thread and waits at most 50 ms for it; exceptions are swallowed and the field
        /// is nulled regardless, so the next DoConnect starts a new thread.
        /// </summary>
        private void stopStabilizingUpdateTask()
        {
            try
            {

                if (_stabilizingUpdateTask != null)
                {
                    _stabilizingUpdateTask.Abort();
                    _stabilizingUpdateTask.Join(50);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                _stabilizingUpdateTask = null;
            }
        }

        /// <summary>
        /// Values are in kPa: [0] trimmed reading, [1] raw reading, [2] atmosphere. The reading
        /// passes through the filter, is stored in FilterVar and checked against the limits of
        /// InnerRange's type, then is tared, stored in TaredVar, announced and added to statistics.
        /// Example: gauge 0..100 kPa with a 110 kPa high limit; a filtered 112 kPa sets
        /// IsOverRange, and IsOverRangeAlarm only if it also exceeds the high-high limit.
        /// </summary>
        public override bool SetProcessValues(PressureType dataPType, params double[] processValues)
        {
            float atmosphere = (float)processValues[2];
            double value = processValues[0];
            if (processValues.Length > 1 && SensorRawVar != null)
                TVar.SetValue(SensorRawVar, processValues[1], PressureUnit.kPa);
            TVar.SetValue(SensorTrimmedVar, value, PressureUnit.kPa);

            if (Filter.IsRunning)
            {
                // The filter gets the span in kPa alongside the value.
                value = Filter.GetFilterResult(value, PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit));
            }
            TPressureVar.SetTypeAndValue(FilterVar as TPressureVar, value, PressureUnit.kPa, InnerRange.PType, atmosphere);

            // Limits are checked on the filtered value before tare, so a tare offset cannot hide
            // an over-range.
            if (InnerRange.PType == PressureType.Absolute)
            {
                IsOverRange = value < OverRangeLowLimitInkPaA || value > OverRangeHighLimitInkPaA;
                IsOverRangeAlarm = value < OverRangeLowLowLimitInkPaA || value > OverRangeHighHighLimitInkPaA;
            }
            else
            {
                IsOverRange = value < OverRangeLowLimitInkPaG || value > OverRangeHighLimitInkPaG;
                IsOverRangeAlarm = value < OverRangeLowLowLimitInkPaG || value > OverRangeHighHighLimitInkPaG;
            }

            // Stored before tare so stability is judged on the untared pressure.
            stabilizingPoint = (float)value;

            if (TareFunc.IsRunning)
            {
                value = TareFunc.GetTaredValue(value, PressureUnit.kPa);
            }
            TPressureVar.SetTypeAndValue(TaredVar as TPressureVar, value, PressureUnit.kPa, InnerRange.PType, atmosphere);
            TriggerOnTaredVarChanged(TaredVar);

            if (DataStatisticFunc.IsRunning)
                DataStatisticFunc.AddNewValue(TaredVar.Value);

            return true;
        }

        /// <summary>
        /// Runs from StabilizationManager; Stabled becomes true only when online, stabilization
        /// runs and the sample statistics report stable, and it is left alone while offline.
        /// </summary>
        private void ControllerStabilizingTask()
        {
            if (IsOnline)
            {
                if (IsStableRunning)
                    Stabled = MeasureFuncSample.Statistics.StatisticInfo.IsStabled();
                else
                    Stabled = false;
            }
        }

        #region functions of DAL
        /// <summary>
        /// Step machine: 0 reads firmware and goes to 1 for quartz sensors or 10 otherwise; 1 makes
        /// sure the quartz work mode is absolute, setting it if needed; 10 reads the serial number;
        /// 20 reads the range and finishes. A failed step repeats, and the fourth failed try of one
        /// step returns false. After the loop it reads the date and builds ranges, vars and reading
        /// rate.
        /// </summary>
        public virtual bool Initialize()
        {
            #region Worker steps
            int step = 0;
            int stepStayCount = 0;
            int lastStep = step;

            string temp;
            PressureType pType;
            float vLRV, vURV;
            int unitId;
            PressureType intialType;
            string strAccuracy;
            PressureUnit _pu;
            int digitLower, digitUpper;
            double urv,lrv;

            while (true)
            {
                #region Steps
                switch (step)
                {
                    case 0:
                        if (PMCommands.GetFirmwareVersion(out temp))
                        {
                            SWVersion = new iVersion(temp);
                            if (IsQuartzSensor)
                                step = 1;
                            else
                                step = 10;
                        }
                        break;
                    case 1:
                        pType = PressureType.UnKnown;
                        if (PMCommands.GetQuartzSensorWorkMode(out pType))
                        {
                            if (pType == PressureType.Absolute)
                                step = 10;
                            else if (PMCommands.SetQuartzSensorWorkMode(PressureType.Absolute))
                                step = 10;
                        }
                        break;
                    case 10:
                        if (PMCommands.GetSerialNumber(Model, out sn))
                            step = 20;
                        break;
                    case 20:
                        
                        if (PMCommands.GetRange(out vLRV,
                            out vURV,
                            out unitId,
                            out intialType,
                            out strAccuracy))
                        {
                            _pu = Units.GetUnitById(unitId) as PressureUnit;
                            Accuracy = strAccuracy;

                            GetDigitLimits(this, SWVersion, out digitLower, out digitUpper);
                            // Outer bounds are 5% beyond the module's range, e.g. LRV -100 and URV
                            // 200 give -105 and 210; for an absolute range a negative lower bound
                            // becomes 0.
                            lrv = (double)vLRV * 1.05;
                            urv = (double)vURV * 1.05;
                            if (intialType == PressureType.Absolute && lrv < 0)
                                lrv = 0;
                            InnerRange = new TPressureRange("",
                                    TVarType.PRESSURE,
                                    Math.Round(vLRV, SettledDigits),
                                    Math.Round(vURV, SettledDigits),
                                    _pu,
                                    strAccuracy, 
                                    lrv, 
                                    urv, 
                                    SettledDigits, 
                                    intialType);

                            // Over-range limits are set at once from the new range.
                            SetOverrangeLimits(InnerRange);
                            step = int.MaxValue;
                        }
                        break;
                }
                #endregion
                if (step == int.MaxValue)
                    break;

                // Trace: three failed tries raise stepStayCount to 3, and the fourth finds 3 > 2
                // and returns false; any step change resets the count.
                if (lastStep == step)
                {
                    if (stepStayCount++ > 2)
                        return false;
                }
                else
                {
                    stepStayCount = 0;
                    lastStep = step;
                }
            }
            #endregion

            string mfrDate;
            // The call's result is not checked; MFRDate takes whatever the out argument holds.
            PMCommands.GetMFRDate(out mfrDate);
            MFRDate = mfrDate;

            // PRange starts as a copy of InnerRange; the raw var follows InnerRange while the
            // other vars follow PRange, so only the raw var keeps the module's own unit and type
            // after SetConfig.
            PRange = new TPressureRange(InnerRange);
            SensorRawVar = new TPressureVar(InnerRange);
            SensorTrimmedVar = new TPressureVar(PRange);
            FilterVar = new TPressureVar(PRange);
            TaredVar = new TPressureVar(PRange);
            ScaledVar = new TVar(PRange);

            // PV and SV are pointed at the new TaredVar.
            PV = SV = TaredVar;
            InitPMRate();
            MaxFailerCount = (int)(1 / PMChannelSettings.PMReadingRate * 10);

            return true;
        }

        /// <summary>
        /// Public way to change the status; same no-op and event rules as the ModuleStatus setter.
        /// </summary>
        public void SetModuleStatus(ModuleStatus status)
        {
            ModuleStatus = status;
        }

        /// <summary>
        /// Classifies Model by substring of the firmware category, checked in order so a "DPS-EX"
        /// category is not taken as plain "DPS"; "273" maps to CDP. Factory calibration is off for
        /// Unknown, for NotSupported below 1.2 and for PMK below 1.3. NotSupported with major
        /// version 3 or 4 counts as quartz with 7 digits; every other case gets 6.
        /// </summary>
        private void SetPressureModuleFeatures(PressureModule pm,iVersion swVersion)
        {            
            if (pm == null || swVersion == null)
                return;
            if (swVersion.Category.IndexOf("DPS-EX") != -1)
            {
                pm.Model = PressureModelCategory.DPS_EX;
            }
            else if (swVersion.Category.IndexOf("DPS") != -1)
            {
                pm.Model = PressureModelCategory.DPS;
            }
            else if (swVersion.Category.IndexOf("PMK") != -1)
            {
                pm.Model = PressureModelCategory.PMK;
            }
            else if (swVersion.Category.IndexOf("273") != -1)
            {
                pm.Model = PressureModelCategory.CDP;
            }
            else if (string.IsNullOrEmpty(swVersion.Category))
            {
                pm.Model = PressureModelCategory.Unknown;
            }
            else
            {
                pm.Model = PressureModelCategory.NotSupported;
            }

            if (pm.Model == PressureModelCategory.Unknown ||
                (pm.Model == PressureModelCategory.NotSupported && (swVersion.Major == 1 && swVersion.Minor < 2)))
            {
                pm.IsFactoryCalibrationEnable = false;
            }
            else if (pm.Model == PressureModelCategory.PMK && (swVersion.Major == 1 && swVersion.Minor < 3))
            {
                pm.IsFactoryCalibrationEnable = false;
            }
            else
                pm.IsFactoryCalibrationEnable = true;

            if (pm.Model == PressureModelCategory.NotSupported &&
                (swVersion.Major == 3 || swVersion.Major == 4))
            {
                pm.IsQuartzSensor = true;
                if (pm.InnerRange != null)
                    TRange.SetDigits(pm.InnerRange, 7);
            }
            else
            {
                pm.IsQuartzSensor = false;
                if (pm.InnerRange != null)
                    TRange.SetDigits(pm.InnerRange, 6);
            }
            
            
        }
        /// <summary>
        /// Quartz sensor - 7, others - 6
        /// </summary>
        /// <param name="pm"></param>
        /// <param name="swVersion"></param>
        private void GetDigitLimits(PressureModule pm, iVersion swVersion, out int digitLower, out int digitUpper)
        {
            // Also sets IsQuartzSensor for the same case, but never clears it.
            digitLower = 4;
            digitUpper = 6;

            if (pm == null || swVersion == null)
                return;


            if (pm.Model == PressureModelCategory.NotSupported &&
                (swVersion.Major == 3 || swVersion.Major == 4))
            {
                pm.IsQuartzSensor = true;
                digitLower = 4;
                digitUpper = 7;
            }
        }





        /// <summary>
        /// Sampling thread body: every updateStabilizeInterval ms adds the latest stabilizingPoint,
        /// only while stabilization runs, until the loop flag drops or the thread is aborted.
        /// </summary>
        private void UpdateSamplePoint()
        {
            while (stabilizeUpdateThreadRunning)
            {
                if (IsStableRunning)
                    AddMeasureSampleData(stabilizingPoint);
                Thread.Sleep(updateStabilizeInterval);
            }
        }


        #endregion
        #endregion
        #endregion
        #region measurement

        #region DAL
        #region DPX speed
        #region Speed Priority
        /// <summary>
        /// For rate-settable models queries the module and writes rate / interval in integer
        /// arithmetic, e.g. 20 / 2 = 10, into a fresh CurrentConfig and returns it; on a failed
        /// query it returns the stored rate. Other models return the stored rate unchanged.
        /// </summary>
        public int GetPMRate()
        {
            if (isSupportRateSetting(this))
            {
                PMReadingRate id;
                int interval;
                int rate;
                bool result = PMCommands.GetMeasurementSpeed(out id, out interval, out rate);
                PressureConfig _c = CurrentConfig as PressureConfig;

                if (result)
                {
                    _c.PMReadingRate = rate / interval;
                    
                }
                return _c.PMReadingRate;
            }
            else
            {
                PressureChannelSettings _c = ChannelSettings as PressureChannelSettings;
                return _c.PMReadingRate;
            }
        }
        /// <summary>
        /// Only for DPS_EX models; sends the rate with model and firmware, and only on success
        /// stores it and saves the general settings.
        /// </summary>
        public bool SetPMRate(int rate)
        {
            if (isSupportRateSetting(this ))
            {
                bool result = PMCommands.SetMeasurementSpeed(rate,Model,SWVersion);
                if (result)
                {
                    PressureChannelSettings _c = this.ChannelSettings as PressureChannelSettings;
                    _c.PMReadingRate = rate;
                    SaveChannelSettings(false);
                }
                return result;
            }
            else
                return false;
        }
        /// <summary>
        /// Settable models get the stored rate with up to three attempts, then the real rate is
        /// read back, capped at 10 (e.g. 30 / 2 = 15 becomes 10), marked settable and saved. Other
        /// models get a fixed 3, or 10 for category exactly "PMK2005", and are marked not settable.
        /// </summary>
        public void InitPMRate()
        {
            
            if (isSupportRateSetting(this))
            {
                PressureChannelSettings _c = this.ChannelSettings as PressureChannelSettings;
                int v = _c.PMReadingRate;
                for (int i = 0; i < 3; i++)
                {

                    if (SetPMRate(v))
                    {
                        break;
                    }
                }

                PMReadingRate id;
                int interval;
                int rate;
                bool result = PMCommands.GetMeasurementSpeed(out id, out interval, out rate);

                if (result)
                {
                    v = rate / interval;
                    if (v > 10)
                        v = 10;
                    _c.PMReadingRate = v;
                    _c.CanSetReadRate = true;
                    SaveChannelSettings(false);
                }
            }
            else
            {
                PressureChannelSettings _c = this.ChannelSettings as PressureChannelSettings;
                _c.PMReadingRate = 3;

                if (SWVersion.Category == "PMK2005")
                {
                    _c.PMReadingRate = 10;
                }
                _c.CanSetReadRate = false;
                SaveChannelSettings(false);
            }
        }
        #endregion
        /// <summary>
        /// Built in the constructor for this module's address.
        /// </summary>
        public PModuleCommands PMCommands { get; private set; }

        /// <summary>
        /// In burst mode uses the latest buffered line, accepted only with the "*P" prefix;
        /// otherwise polls ReadPV. Any failure returns false with NaN in kPa.
        /// </summary>
        public bool GetLiveData(out PMLiveData liveData)
        {
            if (IsBurst)
            {
                string _s = (Dispatcher as AsyncAsciiDispatcher).ReadLastBurstData(RunMode == 0);
                if (!string.IsNullOrEmpty(_s) && _s.StartsWith("*P"))
                {
                    float pv;
                    string unitText;
                    AnalizeStr(_s, out pv, out unitText);

                    // The unit is looked up by the name parsed from the reply; an unknown name
                    // leaves it null.
                    PressureUnit unit = Units.GetUnitByName(unitText) as PressureUnit;
                    liveData = new PMLiveData(pv, unit);
                    return true;
                }
            }
            else
            {
                float pv;
                string unitText;
                if (PMCommands.ReadPV(out pv, out unitText))
                {
                    PressureUnit unit = Units.GetUnitByName(unitText) as PressureUnit;
                    liveData = new PMLiveData(pv, unit);
                    return true;
                }
            }
            liveData = new PMLiveData(float.NaN,PressureUnit.kPa);
            return false;
        }

        /// <summary>
        /// Drains the burst buffer; the unit comes from the first line that resolves and is reused
        /// for the rest, and values are converted to the channel's PUnit. Returns true even when
        /// nothing was read.
        /// </summary>
        public bool GetContinuousLiveData(out List<float> datas)
        {
            PressureUnit unit = null;
            float pv;
            string unitText = string.Empty;
            datas = new List<float>();
            List<string> _l = (Dispatcher as AsyncAsciiDispatcher).ReadBurstDataList();
            for (int i = 0; i < _l.Count; i++)
            {
                if (!string.IsNullOrEmpty(_l[i]) && _l[i].StartsWith("*P"))
                {
                    AnalizeStr(_l[i], out pv, out unitText);
                    if (unit == null)
                        unit = Units.GetUnitByName(unitText) as PressureUnit;
                    if (unit != null)
                        datas.Add(PressureUnit.Convert(pv, unit, PUnit));
                }
            }
            return true;
        }

        /// <summary>
        /// Drops the two-character prefix, keeps leading sign, digit and point characters as the
        /// number, and takes the first word after them as the unit. Example: "*P 101.325 kPa" gives
        /// "101.325" and "kPa"; with no unit text, unitText stays empty.
        /// </summary>
        private void AnalizeStr(string temp, out float pv, out string unitText)
        {
            pv = float.NaN;
            unitText = string.Empty;

            string str = temp.Substring(2).Trim();
            StringBuilder sbV = new StringBuilder();

            int len = str.Length;

            for (int i = 0; i < len; i++)
            {
                char c = str[i];
                if (c == '-' ||
                    c == '.' ||
                    (c >= '0' && c <= '9'))
                {
                    sbV.Append(c);
                }
                else
                {
                    unitText = str.Substring(i).Trim().Split(' ')[0];
                    break;
                }
            }

            SelreFen.Conversion.TextConverter.TryParse(sbV.ToString(), out pv);
        }
        #endregion
        #region baud
        /// <summary>
        /// The module switches first, then the local port, and a firmware query at the new speed
        /// confirms the change.
        /// </summary>
        public bool ChangeBaudRate(int baudrate)
        {
            if (PMCommands.SetBaudRate(baudrate))
            {
                SetCommClientBaudRate(Dispatcher, baudrate);
                string version;
                if (PMCommands.GetFirmwareVersion(out version))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Tries each rate with up to three firmware queries and returns the first that answers, or
        /// 0; after a total miss the port is left at the last rate tried.
        /// </summary>
        public int MatchBaudRate()
        {
            string version;
            foreach (int rate in BaudRates)
            {
                SetCommClientBaudRate(Dispatcher, rate);
                for (int i = 0; i < 3; i++)
                {
                    if (PMCommands.GetFirmwareVersion(out version))
                    {
                        return rate;
                    }
                }
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// The loop body runs exactly once, so this is a single MatchBaudRate pass.
        /// </summary>
        public bool Handshake()
        {
            int c = 0;
            int baudRate = 0;
            while (c++ < 1)
            {
                baudRate = this.MatchBaudRate();
                if (baudRate > 0)
                {
                    break;
                }
            }
            return baudRate > 0 ? true : false;
        }

        /// <summary>
        /// IsBurst is cleared before asking, so a refused start leaves it false.
        /// </summary>
        public bool StartBurst()
        {
            IsBurst = false;            
            if (PMCommands.SetBurstStart())
            {
                IsBurst = true;                
                return true;
            }
            return false;
        }

        /// <summary>
        /// If the module refuses to stop, IsBurst stays true and reads keep using the burst buffer.
        /// </summary>
        public bool StopBurst()
        {
            if (PMCommands.SetBurstStop())
            {
                IsBurst = false;                
                return true;
            }
            return false;
        }

        #region ZeroOutput
        /// <summary>
        /// Zeroing is sent only when the current reading is within the zero limit.
        /// </summary>
        public override bool Zero()
        {
            if (ZeroLimitedMatched)
            {
                return PMCommands.Zero();
            }
            else
            {
                return false;
            }
        }

        public override bool CancelZero()
        {
            if (ZeroLimitedMatched)
            {
                return PMCommands.CancelZero();
            }
            else
            {
                return false;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Always false for absolute ranges. For gauge, the filtered reading's size in kPa must not
        /// exceed URV times ModuleZeroLimit, e.g. URV 100 kPa with limit 0.05 allows at most 5 kPa.
        /// </summary>
        public virtual bool ZeroLimitedMatched
        {
            get
            {
                bool result = false;
                if (!PRange.IsAbsolute)
                {
                    result = true;
                    double kpa = PressureUnit.ConverttoKPa(FilterVar.Value, FilterVar.Unit as PressureUnit);
                    if (Math.Abs(kpa) > PressureUnit.ConverttoKPa(InnerRange.URV * Settings.OverRangeProfile.ModuleZeroLimit, InnerRange.PUnit))
                        result = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Exact string comparison with the firmware category.
        /// </summary>
        public bool IsSupportPMOverRange
        {
            get
            {
                return this.SWVersion.Category == "DPS-Ex";
            }
        }
        #endregion
        #region special function
        /// <summary>
        /// True for category "DPS-Ex", or for "CDP" whose first token is 3 or 5 to 8, since
        /// &amp;&amp; binds tighter than ||.
        /// </summary>
        public static bool isSupportDirectCalibrator(PressureModule PM)
        {
            if (PM.SWVersion.Category == "DPS-Ex" ||
                (PM.SWVersion.Category == "CDP" && (PM.SWVersion.Token[0] == 3 || PM.SWVersion.Token[0] > 4 && PM.SWVersion.Token[0] < 9)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Depends on Model, which is set when SWVersion is assigned.
        /// </summary>
        public static bool isSupportRateSetting(PressureModule PM)
        {
            if (PM.Model == PressureModelCategory.DPS_EX )
            {
                return true;
            }
            return false;
        }
 

        #region static.channelModule
        /// <summary>
        /// Static and bound to no instance: switches the external enable line through Gpios and
        /// always returns true.
        /// </summary>
        public static bool PowerOn()
        {
            Gpios.SetExtABEnable(true);
            return true;
        }

        public static bool PowerOff()
        {
            Gpios.SetExtABEnable(false);
            return true;
        }
        #endregion
        #endregion 
        #endregion

    }


}
