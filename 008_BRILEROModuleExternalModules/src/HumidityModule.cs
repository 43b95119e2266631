/*
 * Represents an external humidity sensor as both a module and its only channel, talking to the
 * device through HumidityCommands on a dispatcher and address. Initialize reads firmware version
 * and serial number with retries, then builds an RH range and the value variables. The serial
 * number keys the stored channel settings, which load lazily and are saved after each feature
 * change. DoConnect applies the stored profile and registers a stabilizing task, DoOnlineWork
 * parses one reading into SetProcessValues, and DoOfflineWork removes the task.
 */
using BRILERO.Core;
using BRILERO.Module.Base;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using BRILERO.Module.Functions;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols.Universal;
using System;
using System.Drawing;
using System.IO.Ports;

namespace BRILERO.Module.ExternalModules
{
    public class HumidityModule : HumidityChannel, IModule, IExternalChannel
    {
        #region Fields

        private OnModuleStatusChangedEventHandler _onModuleStatusChanged;
        private string sn;
        private string swVersionStr;
        private iVersion swVersion;
        private iVersion hwVersion;
        private ModuleStatus moduleStatus;
        protected const int LIVEDATA_POLLING_INTERVALTIME = 500;
        private HumidityChannelSettings _channelSettings;
        private int maxFailerCount;
        private StabilzingTask _StabilizingTask;
        private HumidityCommands _commandsSet;
        private HMLiveData _liveData;
        private TVar _temperatureVar;
        #endregion

        #region iModule

        public event OnModuleStatusChangedEventHandler OnModuleStatusChanged
        {
            add { _onModuleStatusChanged += value; }
            remove { _onModuleStatusChanged -= value; }
        }

        /// <summary>
        /// Maps the two humidity function types to their module types; any other function type
        /// gives ModuleType.None.
        /// </summary>
        public override ModuleType ModuleType
        {
            get
            {
                ModuleType type = ModuleType.None;
                switch (this.FunctionType)
                {
                    case FunctionType.Ext_Sensor_AERMHRC_Mod:
                        type = ModuleType.Humidity;
                        break;
                    case FunctionType.Ext_Sensor_ASMHRC_Mod:
                        type = ModuleType.MultiHumidity;
                        break;
                    default:
                        break;
                }
                return type;
            }
        }
        public IDispatcher Dispatcher
        {
            get { return HMCommands.Dispatcher; }
        }

        public string SN
        {
            get { return sn; }
            protected set { sn = value; }
        }

        public string SWVersionStr
        {
            get { return swVersionStr; }
            protected set { swVersionStr = value; }
        }

        public virtual iVersion SWVersion
        {
            get { return swVersion; }
            protected set { swVersion = value; }
        }

        public virtual iVersion HWVersion
        {
            get { return hwVersion; }
            private set { hwVersion = value; }
        }

        public virtual ModuleStatus ModuleStatus
        {
            get { return moduleStatus; }
            protected set
            {
                // The event fires only on an actual change, so setting the same status twice
                // notifies once.
                if (moduleStatus != value)
                {
                    moduleStatus = value;
                    if (_onModuleStatusChanged != null)
                        _onModuleStatusChanged(this, value);
                }
            }
        }

        public virtual IChannel[] Channels
        {
            get { return new IChannel[] { this }; }
        }

        public override bool IsOnline
        {
            get { return ModuleStatus == ModuleStatus.Online; }
            protected set
            {
                // Writing IsOnline maps true to Online and false to Offline through ModuleStatus,
                // so it raises the same change event.
                ModuleStatus = (value == true) ? ModuleStatus.Online : ModuleStatus.Offline;
            }
        }

        public IChannel Channel
        {
            get { return this; }
        }

        public virtual bool Initialize()
        {
            // Steps through firmware version (0), serial number (1) and range creation (2), and a
            // step advances cycle only on success. Because repetiedCount is compared before it
            // increments, tries with counts 0, 1 and 2 pass and the fourth consecutive failure of
            // the same step returns false. Advancing resets the count, and no delay is taken
            // between tries.
            var cycle = 0;
            var previousStep = cycle;
            var repetiedCount = 0;
            string firmware_ver;
            while (true)
            {
                switch (cycle)
                {
                    case 0:
                        if (HMCommands.GetFirmwareVersion(out firmware_ver))
                        {
                            SWVersionStr = firmware_ver;
                            cycle++;
                        }
                        break;
                    case 1:
                        // The serial number is read straight into the sn field, so SN holds it
                        // from here on; ChannelSettings is keyed by SN and should first be read
                        // after this step.
                        if (HMCommands.GetSerialNumber(out sn))
                            cycle++;
                        break;
                    case 2:
                        this.Range = new TRange("", 4, 2, 0, 100, HumidityUnit.RH);
                        // int.MaxValue marks completion and breaks the loop before the retry
                        // check.
                        cycle = int.MaxValue; //Finish
                        break;
                }
                if (cycle == int.MaxValue)
                    break;
                if (previousStep == cycle)
                {
                    if (repetiedCount++ > 2) //Try some times
                        return false;
                }
                else
                {
                    repetiedCount = 0;
                    previousStep = cycle;
                }
            }
            // Rebuilds the value variables on the new range, replacing the unit-only ones made in
            // the constructor; PV and SV both point at TaredVar, and temperature switches to °C.
            SensorRawVar = new TVar(this.Range);
            SensorTrimmedVar = new TVar(this.Range);
            FilterVar = new TVar(this.Range);
            TaredVar = new TVar(this.Range);
            ScaledVar = new TVar(this.Range);

            PV = SV = TaredVar;

            //temperature
            TemperatureVar = new TVar(TemperatureUnit.C, 8, 2);
            return true;
        }

        public HumidityCommands HMCommands
        {
            get => _commandsSet;
            private set => _commandsSet = value;
        }

        public HMLiveData Livedata
        {
            get => _liveData;
            private set => _liveData = value;
        }

        /// <summary>
        /// Temperature
        /// </summary>
        public TVar TemperatureVar
        {
            get => _temperatureVar;
            protected set => _temperatureVar = value;
        }
        #endregion

        #region HumidityChannel
        public override ChannelSettings ChannelSettings
        {
            get
            {
                // Loads the settings once, keyed by SN, and caches them. The field is assigned
                // before the four replay calls because the handler reads ChannelSettings again;
                // each replay applies a stored feature config to the running functions and saves
                // the settings, so the first access saves four times.
                if (_channelSettings == null)
                {
                    _channelSettings = HumidityChannelSettings.GetHumidityChSettings(this, this.SN);
                    _channelSettings.OnChannelFeatureSettingsChanged = ChannelSetting_OnChFuncItemConfigChanged;

                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Filter);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Stable);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.DataStatistics);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.DataProfile);
                }
                return _channelSettings;
            }
        }

        public HumidityChannelSettings HMChannelSettings
        {
            get { return (HumidityChannelSettings)this.ChannelSettings; }
        }

        public override ChannelConfig CurrentConfig
        {
            get
            {
                // Built anew on each read from the cached settings, carrying over Digits and the
                // filter, stable and statistics configs.
                return new HumidityConfig(
                                         HMChannelSettings.Digits,
                                         HMChannelSettings.FilterConfig,
                                        HMChannelSettings.StableConfig,
                                        HMChannelSettings.DataStatisticsConfig
                                        );
            }
        }

        public override ChannelConfig ProfileConfig
        {
            get
            {
                // Unlike CurrentConfig, this reloads the stored settings for SN on every read
                // instead of using the cached object; DoConnect applies it as the starting config.
                var profile = HumidityChannelSettings.GetHumidityChSettings(this, this.SN);
                return new HumidityConfig(
                                          profile.Digits,
                                         profile.FilterConfig,
                                         profile.StableConfig,
                                        profile.DataStatisticsConfig
                                         );
            }
        }

        public override bool SVVisible
        {
            get { return true; }
        }

        public override string SVItemText
        {
            // The SV slot shows temperature, with its unit name as the label and its value as
            // text.
            get { return TemperatureVar.UnitName; }
        }

        public override string SVText
        {
            get { return TemperatureVar.ValueText; }
        }

        public override bool TVVisible
        {
            get { return true; }
        }

        public override string TVItemText
        {
            // TV is marked visible but has an empty label and text.
            get { return string.Empty; }
        }

        public override string TVText
        {
            get { return string.Empty; }
        }

        public override bool FVVisible
        {
            // The FV, fifth and sixth slots show the maximum, minimum and average of the
            // statistics function only while it runs, formatted with the channel's Decimals;
            // otherwise they are hidden and empty.
            get { return this.DataStatisticFunc.IsRunning; }
        }

        public override string FVItemText
        {
            get
            {
                if (this.DataStatisticFunc.IsRunning)
                {
                    return DataStatistics.MAX_ITEMTEXT;
                }
                return string.Empty;
            }
        }

        public override string FVText
        {
            get
            {
                if (this.DataStatisticFunc.IsRunning)
                {
                    return TextFormat.Format(this.DataStatisticFunc.Max, this.Decimals);
                }
                return string.Empty;
            }
        }

        public override bool FifthVVisible
        {
            get { return this.DataStatisticFunc.IsRunning; }
        }

        public override string FifthVItemText
        {
            get
            {
                if (this.DataStatisticFunc.IsRunning)
                {
                    return DataStatistics.MIN_ITEMTEXT;
                }
                return string.Empty;
            }
        }

        public override string FifthVText
        {
            get
            {
                if (this.DataStatisticFunc.IsRunning)
                {
                    return TextFormat.Format(this.DataStatisticFunc.Min, this.Decimals);
                }
                return string.Empty;
            }
        }

        public override bool SixthVVisible
        {
            get { return this.DataStatisticFunc.IsRunning; }
        }

        public override string SixthVItemText
        {
            get
            {
                if (this.DataStatisticFunc.IsRunning)
                {
                    return DataStatistics.AVG_ITEMTEXT;
                }
                return string.Empty;
            }
        }

        public override string SixthVText
        {
            get
            {
                if (this.DataStatisticFunc.IsRunning)
                {
                    return TextFormat.Format(this.DataStatisticFunc.Average, this.Decimals);
                }
                return string.Empty;
            }
        }

        public int MaxFailerCount
        {
            get { return maxFailerCount; }
            set { maxFailerCount = value; }
        }

        public  int RunningPollingInterval
        {
            get
            {
                // Always returns LIVEDATA_POLLING_INTERVALTIME (500).
                return LIVEDATA_POLLING_INTERVALTIME;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// The address and dispatcher go only to HumidityCommands, so the constructor does not talk
        /// to the device. Every variable starts in RH, including TemperatureVar until Initialize
        /// replaces it, and SV, PV, FV and TV all alias TaredVar. Of the features, only statistics
        /// and filter are enabled.
        /// </summary>
        public HumidityModule(Guid id, string name, FunctionType funcType, Image normal, Image active, IDispatcher dispatcher, byte address, bool isProxied)
            : base(id, name, funcType, normal, active)
        {
            _onModuleStatusChanged = null;
            sn = string.Empty;
            swVersion = iVersion.Default;
            hwVersion = iVersion.Default;
            moduleStatus = ModuleStatus.None;
            _channelSettings = null;
            maxFailerCount = 3;

            this._StabilizingTask = null;

            HMCommands = new HumidityCommands(address, dispatcher);
            SensorRawVar = new TVar(HumidityUnit.RH);
            SensorTrimmedVar = new TVar(HumidityUnit.RH);
            FilterVar = new TVar(HumidityUnit.RH);
            TaredVar = new TVar(HumidityUnit.RH);
            ScaledVar = new TVar(HumidityUnit.RH);
            TemperatureVar = new TVar(HumidityUnit.RH);

            SV = PV = FV = TV = TaredVar;

            this.StatisticSupport = true;
            this.FilterSupport = true;
            this.StableSupport = false;
            this.TareSupport = false;
            this.ScaleSupport = false;
            this.StepSupport = false;
            this.SlopeSupport = false;

        }
        #endregion

        #region handle channel config events
        /// <summary>
        /// Applies one feature's stored config to the running function and reports that feature's
        /// state. The DataStatistics case uses the stable config: while stable sampling runs, it
        /// resizes the sample window to StableTimeSeconds with StableTolerance * 0.01 * 100 as both
        /// bounds (0.5 gives 0.5) and clears old samples. The DataProfile case sets the statistics
        /// config. Every call, including the empty Stable case, ends by saving the settings.
        /// </summary>
        void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
        {
            switch (item)
            {
                case FeatureType.Filter:
                    this.Filter.Config = this.ChannelSettings.FilterConfig;
                    TriggerOnChannelFeatureStateChanged(item, this.Filter.IsRunning);
                    break;
                case FeatureType.Stable:
                    break;
                case FeatureType.DataStatistics:
                    {
                        if (this.IsStableRunning)
                        {
                            this.UpdateMeasureSamples(ChannelSettings.StableConfig.StableTimeSeconds,
                                                      ChannelSettings.StableConfig.StableTolerance * 0.01 * 100,
                                                      ChannelSettings.StableConfig.StableTolerance * 0.01 * 100);
                            this.ClearMeasureSampleData();
                        }

                        TriggerOnChannelFeatureStateChanged(item, this.IsStableRunning);
                    }
                    break;
                case FeatureType.DataProfile:
                    {
                        this.DataStatisticFunc.DataStatisticConfig = this.ChannelSettings.DataStatisticsConfig;
                        TriggerOnChannelFeatureStateChanged(item, this.DataStatisticFunc.IsRunning);
                    }
                    break;
            }
            this.SaveChannelSettings();
        }

        public override bool SetConfig(ChannelConfig config)
        {
            // Returns false for anything but a HumidityConfig. The three sub-configs are copied
            // and saved only when one differs by !=, and Digits from the config is not copied. The
            // feature handlers are replayed either way, each saving again, and then the
            // config-changed event is raised with the current config.
            var result = false;

            var humidityConfig = config as HumidityConfig;
            var modeHMCfg = this.HMChannelSettings;

            if (humidityConfig != null)
            {
                if (modeHMCfg.DataStatisticsConfig != humidityConfig.DataStatisticsConfig
                     || modeHMCfg.FilterConfig != humidityConfig.FilterConfig
                     || modeHMCfg.StableConfig != humidityConfig.StableConfig)
                {
                    modeHMCfg.DataStatisticsConfig = humidityConfig.DataStatisticsConfig;
                    modeHMCfg.FilterConfig = humidityConfig.FilterConfig;
                    modeHMCfg.StableConfig = humidityConfig.StableConfig;
                    SaveChannelSettings();
                }

                this.ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Filter);//do filter
                this.ChannelSetting_OnChFuncItemConfigChanged(FeatureType.DataStatistics);//do stable
                this.ChannelSetting_OnChFuncItemConfigChanged(FeatureType.DataProfile);//do profile

                this.TriggerOnChannelConfigChanged(this.CurrentConfig);
                result = true;
            }
            return result;
        }

        #endregion

        #region Methods
        public override void SaveChannelSettings()
        {
            HumidityChannelSettings.SaveProfile(this.SN, this.HMChannelSettings);
        }

        public void SetModuleStatus(ModuleStatus status)
        {
            this.ModuleStatus = status;
        }

        protected bool SetCommClientBaudRate(IDispatcher dispacther, int baudRate, StopBits StopBit)
        {
            // Changes baud rate and stop bits only when the dispatcher is an iUniversalDispatcher
            // whose Client is an iSerialCommClient; otherwise it returns false and changes
            // nothing.
            var iSerial = (iSerialCommClient)null;
            if (dispacther is iUniversalDispatcher)
            {
                var univDispatcher = dispacther as iUniversalDispatcher;
                iSerial = univDispatcher.Client as iSerialCommClient;
            }
            if (iSerial != null)
            {
                iSerial.Client.BaudRate = baudRate;
                iSerial.Client.StopBits = StopBit;

                return true;
            }
            return false;
        }

        public static bool PowerOn()
        {
            // Switches the external enable GPIO on; both power methods are static and return true
            // without reading the pin back.
            BRILERO.Core.Platform.Gpios.SetExtABEnable(true);

            return true;
        }

        public static bool PowerOff()
        {
            BRILERO.Core.Platform.Gpios.SetExtABEnable(false);

            return true;
        }

        public bool DoHandShake()
        {
            // Reads the serial number into a local only, so SN is not updated; success just shows
            // that the device answered.
            string sn = null;
            return HMCommands.GetSerialNumber(out sn);
        }

        public bool DoInitialize()
        {
            return this.Initialize();
        }

        public bool DoConnect()
        {
            // Applies the stored profile first, then registers a new stabilizing task;
            // DoOfflineWork removes the task kept in _StabilizingTask.
            this.SetConfig(this.ProfileConfig);

            //Start Controller Stabilization
            _StabilizingTask = new StabilzingTask(null, ControllerStabilizingTask);
            StabilizationManager.Entity.Add(_StabilizingTask);

            return true;
        }

        public bool DoOnlineWork()
        {
            // On a successful read, stores the parsed reading and passes humidity and temperature
            // to SetProcessValues; the process-value event fires inside SetProcessValues and again
            // here. Returns false, with Livedata unchanged, when the read or the parse fails.
            var livedata = new HMLiveData();
            if (GetLiveData(out livedata))
            {
                this.Livedata = livedata;

                this.SetProcessValues(
                    this.Livedata.Humidity,
                    this.Livedata.Temperature
                    );
                this.TriggerOnProcessValueChanged();

                return true;
            }
            return false;
        }

        public bool DoOfflineWork()
        {
            StabilizationManager.Entity.Remove(_StabilizingTask);
            return true;
        }

        public override bool SetProcessValues(params double[] processValues)
        {
            /*-- set values --*/
            if (SensorRawVar != null) TVar.SetValue(SensorRawVar, processValues[0], Range.Unit);
            if (SensorTrimmedVar != null) TVar.SetValue(SensorTrimmedVar, processValues[0], Range.Unit);
            var pv = processValues[0];
            IsOverRange = (pv < Range.LrvLimit || pv > Range.UrvLimit);
            IsOverRangeAlarm = (pv < Range.LrvLimit || pv > Range.UrvLimit);
            //temperature
            TVar.SetValue(TemperatureVar, processValues[1], TemperatureUnit.C);

            /*-- filter --*/
            if (Filter.IsRunning)
                pv = Filter.GetFilterResult(pv, Range.Span);
            // When filtering runs, the filtered value is used from here on: stable samples, the
            // tared and scaled variables and the statistics all take the same value, since tare
            // and scaling add no change.
            TVar.SetValue(FilterVar, pv, Unit);

            if (IsStableRunning)
                AddMeasureSampleData((float)pv);

            /*-- Tare --*/
            TVar.SetValue(TaredVar, pv, Unit);
            TVar.SetValue(ScaledVar, pv, ScaledVar.Unit);
            // Statistics are fed from ScaledVar.Value, so they follow the unit ScaledVar holds.
            if (DataStatisticFunc.IsRunning)
                DataStatisticFunc.AddNewValue(ScaledVar.Value);

            TriggerOnTaredVarChanged(TaredVar);

            this.TriggerOnProcessValueChanged();
            return true;
        }

        private void ControllerStabilizingTask()
        {
            // Sets Stabled from the stable-sample statistics while stable sampling runs and clears
            // it otherwise; while the module is offline, Stabled keeps its last value.
            var module = this;
            if (module.IsOnline)
            {
                if (module.IsStableRunning)
                {
                    module.Stabled = module.MeasureFuncSample.Statistics.StatisticInfo.IsStabled();
                }
                else
                {
                    module.Stabled = false;
                }
            }
        }
        #endregion

        public bool GetLiveData(out HMLiveData liveData)
        {
            // Returns false when the device read fails; otherwise it returns the result of parsing
            // the returned text, with liveData filled by TryParse.
            liveData = new HMLiveData();
            string text;

            if (HMCommands.ReadValues(out text))
            {
                return HMLiveData.TryParse(text, out liveData);
            }
            return false;
        }


    }
}
