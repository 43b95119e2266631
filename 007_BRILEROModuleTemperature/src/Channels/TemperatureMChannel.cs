/*
 * Implements a temperature measurement channel on top of BaseChannel. The first read of
 * ChannelSettings loads the stored settings, wires a change callback and replays it for filter,
 * scale, statistics and tare, so the lazily built feature objects match the loaded configuration.
 * Every later feature change goes through that callback, which also writes the profile back.
 * Measurement-item commands need the paired channel's item code and CJC state, read through static
 * handlers with fixed fallbacks. Smart reference sensor reports are matched against, or added to,
 * the sensor library and applied as the channel's sensor config, with events raised for status and
 * mismatches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using SelreFen.Application.Core;
using SelreFen.Application.ExceptionV2;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.IO.Profile;

using BRILERO.Core;
using BRILERO.Core.Module;

using BRILERO.Module.Base;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using BRILERO.Module.Functions;

namespace BRILERO.Module.Temperature.Channels
{
    /// <summary>
    /// Load, SetProcessValues and RefreshChannelLockInfo return false at this level, and
    /// OnConfigChanged does nothing.
    /// </summary>
    public class TemperatureMChannel : BaseChannel
    {
        public delegate void OnSmartSensorInfoAbnormalHandler(TemperatureMChannel ch, SmartReferenceSensorInfo sensor);
        /// <summary>
        /// Static, so every channel instance shares one handler per slot. GetTheOtherChannelInfos
        /// calls them to learn the opposite channel's item code and internal-CJC flag, and falls
        /// back to codes 7 or 6 with CJC off when a handler is unset.
        /// </summary>
        public static OnGetChannel1Infos OnGetChannel1InfosHandler = null;
        public static OnGetChannel2Infos OnGetChannel2InfosHandler = null;
        /// <summary>
        /// Raised by SmartSensorStatusChanged when a sensor comes online but its info is null or
        /// can't be resolved in the sensor library; the info passed on may be null.
        /// </summary>
        public event OnSmartSensorInfoAbnormalHandler OnSmartSensorInfoAbnormal = null;
        /// <summary>
        /// Raised only through TriggerInvalidSensorLoginEvent, with the flag that method receives.
        /// </summary>
        public event OnInvalidSensorLogin OnInvalidSmartSensorLoginEvent = null;
        public delegate void OnSmartSensorOnlineStatusHandler(TemperatureMChannel ch, bool online);
        /// <summary>
        /// Raised at the start of every SmartSensorStatusChanged call, for online and offline
        /// alike, before any library lookup.
        /// </summary>
        public event OnSmartSensorOnlineStatusHandler OnSmartSensorOnlineStatus = null;

        public TemperatureMChannel(Guid id, string name, FunctionType functionType, Image image, Image active)
            : base(id, name, functionType, image, active)
        {
        }

        public override ChannelType ChannelType
        {
            get
            {
                return ChannelType.TemperatureM;
            }
        }

        public override ModuleType ModuleType
        {
            get { return ModuleType.Temperature; }
        }

        public override bool IsCanMeasure
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reports the whole temperature module's connection state, so both channels of the module
        /// show the same value.
        /// </summary>
        public override bool IsOnline
        {
            get
            {
                return Temperature.Entity.IsOnline;
            }
        }

        /// <summary>
        /// True when the opposite channel is a thermocouple with electric CJC and this channel is
        /// in one of the opposite slot's TC functions. Example: CurrentMChannel1 is TC with CjcType
        /// Electric and this channel's FunctionType is TC_2, so the first branch returns true. The
        /// second branch only tests channel 2 for TC_2, not TCLinearization_2.
        /// </summary>
        public bool IsUsedAsCjcChannel
        {
            get
            {
                if (Temperature.Entity.CurrentMChannel1.FunctionType == FunctionType.TC
                    && (Temperature.Entity.CurrentMChannel1 as TC_MChannel).CjcChannel.CjcType == CJCType.Electric
                    && (this.FunctionType == FunctionType.TCLinearization_2 || this.FunctionType == FunctionType.TC_2))
                {
                    return true;
                }
                else if (Temperature.Entity.CurrentMChannel2.FunctionType == FunctionType.TC_2
                    && (Temperature.Entity.CurrentMChannel2 as TC_MChannel).CjcChannel.CjcType == CJCType.Electric
                    && (this.FunctionType == FunctionType.TCLinearization || this.FunctionType == FunctionType.TC))
                {
                    return true;
                }

                return false;
            }
        }

        public byte ItemCode { get; protected set; }
        /// <summary>
        /// The setter ignores null and the current reference, so once a sensor is assigned this
        /// property can't be cleared back to null.
        /// </summary>
        public TemperatureSensor Sensor
        {
            get { return _sensor; }

            protected set
            {
                if ((_sensor != value) && (value != null))
                {
                    _sensor = value;
                }
            }
        }
        /// <summary>
        /// Same rule as Sensor: null assignments are dropped, so the last non-null sensor is kept.
        /// </summary>
        public TemperatureSensor preSensor
        {
            get { return _preSensor; }

            protected set
            {
                if ((_preSensor != value) && (value != null))
                {
                    _preSensor = value;
                }
            }
        }
        public TRange InnerRange { get; protected set; }

        /// <summary>
        /// Uses an "as" cast, so it yields null whenever the range unit isn't a TemperatureUnit.
        /// </summary>
        public TemperatureUnit TUnit
        {
            get { return this.Range.Unit as TemperatureUnit; }
        }
        /// <summary>
        /// A single static dictionary handed out by reference to every instance through
        /// UnitOptions, so a change to it would affect all channels.
        /// </summary>
        protected static Dictionary<Unit, Boolean> _UnitOptions =
            new Dictionary<Unit, bool>()
                {
                    { TemperatureUnit.C, true },
                    { TemperatureUnit.K, true },
                    { TemperatureUnit.F, true }
                };
        /// <summary>
        /// Null means the unit can't be switched, because the current sensor reports it isn't
        /// temperature-convertible.
        /// </summary>
        public override Dictionary<Unit, Boolean> UnitOptions
        {
            get
            {
                if (this.Sensor.IsTemperatureConvertible)
                    return _UnitOptions;
                else
                    return null;
            }
        }
        /// <summary>
        /// Built on first use from the base filter support flag and the settings' current
        /// FilterConfig. Later config changes reach it through
        /// ChannelSetting_OnChFuncItemConfigChanged, not through this getter.
        /// </summary>
        public virtual DataFilter Filter
        {
            get
            {
                if (_dataFilter == null)
                    _dataFilter = new DataFilter(base.FilterSupport, ChannelSettings.FilterConfig);
                return _dataFilter;
            }
        }

        public virtual TareFunction TareFunc
        {
            get
            {
                if (_tareFunction == null)
                    _tareFunction = new TareFunction(base.TareSupport, ChannelSettings.TareConfig);
                return _tareFunction;
            }
        }
        public override DataStatistics DataStatisticFunc
        {
            get
            {
                if (_dataStatisticFunc == null)
                    _dataStatisticFunc = new DataStatistics(base.StatisticSupport, ChannelSettings.DataStatisticsConfig);
                return _dataStatisticFunc;
            }
        }
        /// <summary>
        /// Null unless scaling is enabled; only the Scale branch of
        /// ChannelSetting_OnChFuncItemConfigChanged assigns it.
        /// </summary>
        public TXferFunction TXferFunc
        {
            get { return _tXferFunction; }
        }

        protected DataFilter _dataFilter = null;
        protected TareFunction _tareFunction = null;
        protected DataStatistics _dataStatisticFunc = null;
        protected TXferFunction _tXferFunction = null;
        TemperatureSensor _sensor = null;
        TemperatureSensor _preSensor = null;
        private TemperatureMChannelSettings _channelSettins = null;
        /// <summary>
        /// On first read the settings object is stored before the callback runs, so the callback's
        /// own reads of ChannelSettings, Filter, TareFunc and DataStatisticFunc get this cached
        /// object instead of recursing. Each of the four replayed calls also ends with
        /// SaveChannelSettings, so first access writes the profile four times.
        /// </summary>
        public override ChannelSettings ChannelSettings
        {
            get
            {
                if (_channelSettins == null)
                {
                    _channelSettins = TemperatureMChannelSettings.GetElectricChSettings(this);

                    _channelSettins.OnChannelFeatureSettingsChanged = ChannelSetting_OnChFuncItemConfigChanged;

                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Filter);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Scale);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Statistic);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Tare);
                }
                return _channelSettins;
            }
        }

        public TemperatureMChannelSettings TMChannelSettings
        {
            get { return (TemperatureMChannelSettings)ChannelSettings; }
        }

        /// <summary>
        /// Set false by Reset; otherwise only changed through the public setter.
        /// </summary>
        bool smartRtdOnline = false;

        public bool SmartRtdOnline
        {
            get { return smartRtdOnline; }
            set { smartRtdOnline = value; }
        }

        SmartReferenceSensorInfo smartRefSensorInfo = null;
        public SmartReferenceSensorInfo SmartRefSensorInfo
        {
            get { return smartRefSensorInfo; }
            set { smartRefSensorInfo = value; }
        }

        TemperatureSensor smartSensor = null;

        public TemperatureSensor SmartSensor
        {
            get { return smartSensor; }
            set { smartSensor = value; }
        }

        bool smartSensorInited = false;
        public bool SmartSensorInited
        {
            get { return smartSensorInited; }
            set { smartSensorInited = value; }
        }

        /// <summary>
        /// TC and TCLinearization are treated as the channel-1 functions, so they ask the channel-2
        /// handler, and every other function asks the channel-1 handler. For TC and TC_2 a fixed
        /// CJC forces innerCJCEnabled on. Example: this channel is TC, no channel-2 handler is set
        /// and CjcType is Fixed, so the outputs are code 7 and true. The cast to TC_MChannel
        /// requires the instance to be one whenever FunctionType is TC or TC_2.
        /// </summary>
        protected void GetTheOtherChannelInfos(out byte otherChannelitemCode, out bool innerCJCEnabled)
        {
            if (this.FunctionType == FunctionType.TCLinearization || this.FunctionType == FunctionType.TC)
            {
                if (OnGetChannel2InfosHandler != null)
                {
                    OnGetChannel2InfosHandler(out otherChannelitemCode, out innerCJCEnabled);
                }
                else
                {
                    otherChannelitemCode = 7;
                    innerCJCEnabled = false;
                }
                if (this.FunctionType == FunctionType.TC)
                {
                    TC_MChannel tCMChannel = ((TC_MChannel)this);
                    innerCJCEnabled = (innerCJCEnabled || tCMChannel.CjcChannel.CjcType == CJCType.Fixed);
                }
            }
            else
            {
                if (OnGetChannel1InfosHandler != null)
                {
                    OnGetChannel1InfosHandler(out otherChannelitemCode, out innerCJCEnabled);
                }
                else
                {
                    otherChannelitemCode = 6;
                    innerCJCEnabled = false;
                }
                if (this.FunctionType == FunctionType.TC_2)
                {
                    TC_MChannel tCMChannel = ((TC_MChannel)this);
                    innerCJCEnabled = (innerCJCEnabled || tCMChannel.CjcChannel.CjcType == CJCType.Fixed);
                }
            }
        }
        /// <summary>
        /// Pushes the feature's current config into its object, then reports the feature's running
        /// state to listeners. SaveChannelSettings runs after the switch for every call, including
        /// feature types no case handles.
        /// </summary>
        void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
        {
            switch (item)
            {
                case FeatureType.Filter:
                    {
                        this.Filter.Config = ChannelSettings.FilterConfig;
                        base.TriggerOnChannelFeatureStateChanged(item, Filter.IsRunning);

                        break;
                    }
                case FeatureType.Tare:
                    {
                        this.TareFunc.TareConfig = ChannelSettings.TareConfig;
                        base.TriggerOnChannelFeatureStateChanged(item, TareFunc.IsRunning);
                        break;
                    }

                // With scaling enabled, a new transfer function is built and ScaledVar takes the
                // configured output unit and format. A textual unit is renamed to the configured
                // output name first. With scaling off, ScaledVar copies TaredVar's unit, digits
                // and decimals. Statistics are reset in both branches because scaled values change
                // meaning. The reported state is simply whether a transfer function now exists.
                case FeatureType.Scale:
                    {
                        ScaleConfig scaleConfig = ChannelSettings.ScaleConfig;
                        
                        if(scaleConfig != null && scaleConfig.ScaleEnable)
                        {
                            _tXferFunction = new TStandardXferFunction(scaleConfig);
                            Unit scaledUnit = Units.GetUnitById(scaleConfig.OutputUnitID);
                            if (scaledUnit is TextualUnit)
                                scaledUnit.Name = scaleConfig.OutputUnitName;
                            TVar.SetUnit(ScaledVar, scaledUnit, scaleConfig.OutputDigits, scaleConfig.OutputDecimals);
                            DataStatisticFunc.Reset();
                        }
                        else
                        {
                            _tXferFunction = null;
                            TVar.SetUnit(ScaledVar, this.TaredVar.Unit, this.TaredVar.Digits, this.TaredVar.Decimals);
                            DataStatisticFunc.Reset();
                        }
                        base.TriggerOnChannelUnitChanged(ScaledVar.Unit);
                        base.TriggerOnChannelFeatureStateChanged(item, _tXferFunction != null);
                        break;
                    }
                case FeatureType.Statistic:
                    {
                        this.DataStatisticFunc.DataStatisticConfig = ChannelSettings.DataStatisticsConfig;
                        base.TriggerOnChannelFeatureStateChanged(item, DataStatisticFunc.IsRunning);
                        break;
                    }
            }

            this.SaveChannelSettings();
        }

        public override void SaveChannelSettings()
        {
            TemperatureMChannelSettings.SaveProfile(this.FunctionType, this.TMChannelSettings);
        }

        /// <summary>
        /// Load overloads chain Load() → Load(false, null) → Load(noSave, config, false), so
        /// overriding the three-argument form changes every entry point.
        /// </summary>
        internal bool Load()
        {
            return Load(false, null);
        }
        internal virtual bool Load(bool noSave, ChannelConfig config)
        {
            return Load(noSave, config, false);
        }
        internal virtual bool Load(bool noSave, ChannelConfig config, bool autoDetect)
        {
            return false;
        }

        /// <summary>
        /// The first SetMeasureItem argument is the channel-1 slot and the second the channel-2
        /// slot, matching the channel-1 function types used in GetTheOtherChannelInfos. This
        /// channel's slot gets 255, and the other slot gets the code reported for the other channel
        /// so its item is resent with it. Returns the command's result.
        /// </summary>
        internal virtual bool CloseChannel()
        {
            bool ret = false;
            byte otherChannelitemCode; bool innerCJCEnabled;
            GetTheOtherChannelInfos(out otherChannelitemCode, out innerCJCEnabled);

            if (FunctionType == FunctionType.TC || FunctionType == FunctionType.TCLinearization)
                ret = Temperature.Commands.SetMeasureItem(255, otherChannelitemCode, true, false);
            else
                ret = Temperature.Commands.SetMeasureItem(otherChannelitemCode, 255, true, false);

            return ret;
        }

        public virtual bool SetProcessValues(params double[] processValues)
        {
            return false;
        }
        /// <summary>
        /// A null unit fails and the current unit succeeds without touching anything. Otherwise the
        /// old decimals are kept and digits become the integer width of the larger range bound
        /// magnitude plus those decimals. Example: bounds -328 and 1220 with 3 decimals, where
        /// Integerbits gives 4 for 1220, produce 7 digits. FilterVar, TaredVar and ScaledVar all
        /// take the new unit and format. The cast at the end requires targetUnit to be a
        /// TemperatureUnit.
        /// </summary>
        public override bool SetUnit(Unit targetUnit)
        {
            if (targetUnit == null) return false;
            if (targetUnit == Unit) return true;

            int decimals = this.Range.Decimals;

            if (TRange.SetUnit(Range, targetUnit))
            {
                TRange.SetDigits(Range, TextConverter.Integerbits((long)Math.Max(Math.Abs(Range.LRV), Math.Abs(Range.URV))) + decimals);
                TVar.SetUnit(FilterVar, targetUnit, Range.Digits, Range.Decimals);
                TVar.SetUnit(TaredVar, targetUnit, Range.Digits, Range.Decimals);
                TVar.SetUnit(ScaledVar, targetUnit, Range.Digits, Range.Decimals);

                OnTemperatureUnitChanged((TemperatureUnit)targetUnit);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Override point for derived channels; the default only raises the base unit-changed
        /// notification.
        /// </summary>
        protected virtual void OnTemperatureUnitChanged(TemperatureUnit unit)
        {
            base.TriggerOnChannelUnitChanged(unit);
        }

        /// <summary>
        /// Clears the smart RTD flag after the base reset. Other smart-sensor fields keep their
        /// values.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            SmartRtdOnline = false;
        }

        /// <summary>
        /// Enabled filters always lose their history. A sensor change turns off tare and scaling by
        /// assigning disabled copies, which leaves the previous config objects unchanged.
        /// Statistics restart when either the value or the sensor changed. Settings are saved in
        /// every case, even if nothing was reset.
        /// </summary>
        public void ResetChannelFunctions(bool isValueChanged, bool sensorChanged)
        {
            if (ChannelSettings.FilterConfig.Enable)
                Filter.Clear();
            if (sensorChanged
                && ChannelSettings.TareConfig != null
                && ChannelSettings.TareConfig.Enable)
            {
                TareConfig tare = new TareConfig(ChannelSettings.TareConfig);
                tare.Enable = false;
                ChannelSettings.TareConfig = tare;
            }
            if (sensorChanged
                && ChannelSettings.ScaleConfig != null
                && ChannelSettings.ScaleConfig.ScaleEnable)
            {
                ScaleConfig scale = new ScaleConfig(ChannelSettings.ScaleConfig);
                scale.ScaleEnable = false;
                ChannelSettings.ScaleConfig = scale;
            }
            if ((isValueChanged || sensorChanged)
                && ChannelSettings.DataStatisticsConfig != null
                && ChannelSettings.DataStatisticsConfig.Enable)
            {
                DataStatisticFunc.Reset();
            }
            this.SaveChannelSettings();
            
        }
        internal virtual void OnConfigChanged(SensorConfig currentConfig, SensorConfig preConfig, bool noSave)
        {
        }

        /// <summary>
        /// Offline only raises the status event. Online with info that resolves in the library
        /// builds the sensor, writes it into the current config, calls SetConfig and returns
        /// without an abnormal event. Online with null or unresolved info raises
        /// OnSmartSensorInfoAbnormal.
        /// </summary>
        public void SmartSensorStatusChanged(bool online, SmartReferenceSensorInfo sensorInfo)
        {
            if (OnSmartSensorOnlineStatus != null)
                OnSmartSensorOnlineStatus(this, online);

            if (online)
            {
                if (sensorInfo != null)
                {
                    SelreFen.SensorLib.TemperatureSensorInfo dbInfo;
                    if (CheckInSensorLib(sensorInfo, out dbInfo))
                    {
                        SmartSensor = SensorInfosMgr.GetSensor(dbInfo);
                        // CurrentConfig is cast to SensorConfig and changed in place before being
                        // passed back to SetConfig.
                        SensorConfig tempSensorConfig = (SensorConfig)CurrentConfig;
                        tempSensorConfig.Sensor = SmartSensor;
                        this.SetConfig(tempSensorConfig);
                        return;
                    }
                }
                if (OnSmartSensorInfoAbnormal != null)
                {
                    OnSmartSensorInfoAbnormal(this, sensorInfo);
                }
            }
        }

        /// <summary>
        /// Returns false for null info, an empty serial number or an unknown sensor type. For types
        /// 1 and 2 it looks up a library record by name, SN and type. A found record counts only if
        /// every stored field matches. When no record exists, one is built from the smart info,
        /// added, and the method returns true. Exceptions are swallowed and give false, and sensor
        /// can still hold an object assigned before the failure, such as a new record whose
        /// AddSensor call threw.
        /// </summary>
        public static bool CheckInSensorLib(SmartReferenceSensorInfo sensorInfo, out SelreFen.SensorLib.TemperatureSensorInfo sensor)
        {
            sensor = null;
            if (sensorInfo == null || string.IsNullOrEmpty(sensorInfo.SN))
                return false;

            switch (sensorInfo.SensorType)
            {
                case 1://CVD
                    try
                    {
                        sensor = SelreFen.SensorLib.DataAccess.TableUUTSensor.GetSensor(sensorInfo.Name, sensorInfo.SN, SelreFen.SensorLib.Enums.SensorType.RTDCVD, true);
                        if (sensor != null)
                        {
                            return EqualsSmartTemperatureSensorInfo(sensorInfo, sensor);
                        }
                        else
                        {
                            // The new CVD record copies name, range, calibration date, validity
                            // days, SN, note, R0 and the A, B and C coefficients from the smart
                            // info. The other numeric arguments are passed as the literals shown.
                            sensor = new SelreFen.SensorLib.Sensors.RTDCVDSensor(
                                Guid.NewGuid(),
                                sensorInfo.Name,
                                1281, 1001,
                                sensorInfo.TMin, sensorInfo.TMax,
                                sensorInfo.Date, sensorInfo.IndateDays,
                                sensorInfo.SN, sensorInfo.Note,
                                sensorInfo.R0_Rtp, 0, 400,
                                sensorInfo.A, sensorInfo.B, sensorInfo.C, true);

                            SelreFen.SensorLib.DataAccess.TableUUTSensor.AddSensor(sensor);
                            return true;
                        }
                    }
                    catch
                    {
                    }
                    break;

                case 2://SPRT
                    try
                    {
                        sensor = SelreFen.SensorLib.DataAccess.TableUUTSensor.GetSensor(sensorInfo.Name, sensorInfo.SN, SelreFen.SensorLib.Enums.SensorType.RTDSPRT, true);
                        if (sensor != null)
                        {
                            return EqualsSmartTemperatureSensorInfo(sensorInfo, sensor);
                        }
                        else
                        {
                            // The SPRT record additionally copies W660_323, D, A4, B4 and the
                            // LR/HR range types. It uses the same leading literal pair as the CVD
                            // record.
                            sensor = new SelreFen.SensorLib.Sensors.SPRTSensor(
                                Guid.NewGuid(),
                                sensorInfo.Name,
                                1281, 1001,
                                sensorInfo.TMin, sensorInfo.TMax,
                                sensorInfo.Date, sensorInfo.IndateDays,
                                sensorInfo.SN, sensorInfo.Note,
                                sensorInfo.R0_Rtp, sensorInfo.W660_323,
                                sensorInfo.A, sensorInfo.B, sensorInfo.C, sensorInfo.D,
                                sensorInfo.A4, sensorInfo.B4, true,
                                sensorInfo.LRType, sensorInfo.HRType);

                            SelreFen.SensorLib.DataAccess.TableUUTSensor.AddSensor(sensor);
                            return true;
                        }
                    }
                    catch
                    {
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Dispatches on the stored record's type. Any type other than CVD or SPRT never matches.
        /// </summary>
        private static bool EqualsSmartTemperatureSensorInfo(SmartReferenceSensorInfo smart, SelreFen.SensorLib.TemperatureSensorInfo tsensor)
        {
            if (tsensor.Type == SelreFen.SensorLib.Enums.SensorType.RTDCVD)
            {
                return EqualsSmartTemperatureSensorInfo(smart, tsensor as SelreFen.SensorLib.Sensors.RTDCVDSensor);
            }
            else if (tsensor.Type == SelreFen.SensorLib.Enums.SensorType.RTDSPRT)
            {
                return EqualsSmartTemperatureSensorInfo(smart, tsensor as SelreFen.SensorLib.Sensors.SPRTSensor);
            }

            return false;
        }

        /// <summary>
        /// Name, SN and note are compared ignoring case. The calibration date is compared by year,
        /// month and day only, so time of day is ignored. TMin and TMax match after rounding to two
        /// decimals, for example 0.004 and 0.001 both become 0.00. Every coefficient is compared
        /// with exact equality, so 100.0001 against 100.0002 fails.
        /// </summary>
        private static bool EqualsSmartTemperatureSensorInfo(SmartReferenceSensorInfo smart, SelreFen.SensorLib.Sensors.SPRTSensor sprt)
        {
            if (smart.SensorType == 2
                && sprt.Type == SelreFen.SensorLib.Enums.SensorType.RTDSPRT
                && smart.Name.Equals(sprt.Name, StringComparison.OrdinalIgnoreCase)
                && smart.SN.Equals(sprt.SN, StringComparison.OrdinalIgnoreCase)
                && smart.Date.Year == sprt.CalibrateDate.Year
                && smart.Date.Month == sprt.CalibrateDate.Month
                && smart.Date.Day == sprt.CalibrateDate.Day
                && smart.IndateDays == sprt.IndateDays
                && smart.Note.Equals(sprt.Note, StringComparison.OrdinalIgnoreCase)
                && Math.Round(smart.TMin, 2).Equals(Math.Round(sprt.TMin, 2))
                && Math.Round(smart.TMax, 2).Equals(Math.Round(sprt.TMax, 2))
                && smart.R0_Rtp == sprt.Rtp
                && smart.A == sprt.a && smart.B == sprt.b && smart.C == sprt.c
                && smart.D == sprt.d
                && smart.A4 == sprt.a4 && smart.B4 == sprt.b4
                && smart.W660_323 == sprt.W660_323
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same rules as the SPRT comparison but checks only R0 and the A, B and C
        /// coefficients, without D, A4, B4 or W660_323.
        /// </summary>
        private static bool EqualsSmartTemperatureSensorInfo(SmartReferenceSensorInfo smart, SelreFen.SensorLib.Sensors.RTDCVDSensor cvd)
        {
            if (smart.SensorType == 1
                && cvd.Type == SelreFen.SensorLib.Enums.SensorType.RTDCVD
                && smart.Name.Equals(cvd.Name, StringComparison.OrdinalIgnoreCase)
                && smart.SN.Equals(cvd.SN, StringComparison.OrdinalIgnoreCase)
                && smart.Note.Equals(cvd.Note, StringComparison.OrdinalIgnoreCase)
                && smart.Date.Year == cvd.CalibrateDate.Year
                && smart.Date.Month == cvd.CalibrateDate.Month
                && smart.Date.Day == cvd.CalibrateDate.Day
                && smart.IndateDays == cvd.IndateDays
                && Math.Round(smart.TMin, 2).Equals(Math.Round(cvd.TMin, 2))
                && Math.Round(smart.TMax, 2).Equals(Math.Round(cvd.TMax, 2))
                && smart.R0_Rtp == cvd.R0
                && smart.A == cvd.A && smart.B == cvd.B && smart.C == cvd.C
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Nothing in this class writes this field; it is exposed read-only through
        /// InvalidSensorLockOpen.
        /// </summary>
        protected bool invalidSensorLockOpen = false;
        public bool InvalidSensorLockOpen
        {
            get
            {
                return invalidSensorLockOpen;
            }
        }
        public virtual bool RefreshChannelLockInfo()
        {
            return false;
        }

        /// <summary>
        /// The parameter has the same name as the field and hides it, so the event carries the
        /// value passed in, not the stored field.
        /// </summary>
        protected void TriggerInvalidSensorLoginEvent(bool invalidSensorLockOpen)
        {
            if (this.OnInvalidSmartSensorLoginEvent != null)
            {
                this.OnInvalidSmartSensorLoginEvent(this, invalidSensorLockOpen);
            }
        }
    }
}
