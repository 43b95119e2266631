/*
 * Computes a temperature difference between two channel readings and exposes it as a channel that
 * also acts as a module. DoOnlineWork converts both readings to Celsius and passes them to
 * SetProcessValues. That method subtracts them in the direction set in settings and converts the
 * result to the channel unit. It then pushes the value through the raw, filter, tare and scaled
 * vars, flags over-range, feeds statistics and raises change events. Initialize builds the ranges
 * and vars from settings and the profile, SetConfig and OnConfigChanged apply unit and decimal
 * changes, and the IModule part keeps a lock-guarded status that raises an event when it changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Comm.Dispatcher;
using BRILERO.Core;
using BRILERO.Module.Common;
using BRILERO.Module.Base;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Functions;
using BRILERO.Module.Temperature.Channels;
using BRILERO.Module.Temperature.Configs;
using TPROFILE = BRILERO.Module.Temperature.Channels.TMChannelProfile;

namespace BRILERO.Module.Temperature
{
    /// <summary>
    /// TM difference
    /// </summary>
    public class TemperatureDifferential : TemperatureMChannel, IModule
    {
        /// <summary>
        /// The 1.05f literal is a float widened to double, so the limits come out close to 5% wider
        /// rather than exactly; with URV 100 the URV limit is about 105, and a negative LRV of -50
        /// widens to about -52.5.
        /// </summary>
        public const double Range_Limit_Ratio = 1.05f;

        #region Public Members

        #region IChannel

        public override string ItemText
        {
            // Reads the same IsCH1TOCH2 flag that picks the subtraction order in SetProcessValues,
            // so the label always matches the sign of the value.
            get { return Settings.TemperatureDifferentialModuleConfig.IsCH1TOCH2 ? "CH1-CH2" : "CH2-CH1"; }
        }

        public override ChannelConfig CurrentConfig
        {
            get
            {
                // Builds a fresh config object from the profile's unit and decimals on every read,
                // so callers get a snapshot, not the stored profile instance.
                return new TemperatureDifferentialConfig(TPROFILE.TMDIFFConfig.TUnit, TPROFILE.TMDIFFConfig.DecimalsForSensor);
            }
        }

        public override ChannelConfig ProfileConfig
        {
            get { return TPROFILE.TMDIFFConfig; }
        }

        public override bool SVVisible
        {
            get { return DataStatisticFunc.IsRunning; }
        }

        public override string SVItemText
        {
            get { return DataStatistics.MAX_ITEMTEXT; }
        }

        public override string SVText
        {
            get
            {
                // The maximum is shown only while statistics run; the minimum and average texts
                // below are formatted whether or not statistics are running, and only their
                // Visible flags hide them.
                return DataStatisticFunc.IsRunning ? TextFormat.Format(DataStatisticFunc.Max, Decimals) : string.Empty;
            }
        }

        public override bool TVVisible
        {
            get { return DataStatisticFunc.IsRunning; }
        }

        public override string TVItemText
        {
            get { return DataStatistics.MIN_ITEMTEXT; }
        }

        public override string TVText
        {
            get
            {
                return TextFormat.Format(DataStatisticFunc.Min, Decimals);
            }
        }

        public override bool FVVisible
        {
            get { return DataStatisticFunc.IsRunning; }
        }

        public override string FVItemText
        {
            get { return DataStatistics.AVG_ITEMTEXT; }
        }

        public override string FVText
        {
            get
            {
                return TextFormat.Format(DataStatisticFunc.Average, Decimals);
            }
        }

        /// <summary>
        /// The fifth value is never visible, so its item text and text always come back empty.
        /// </summary>
        public override bool FifthVVisible
        {
            get { return false; }
        }

        public override string FifthVItemText
        {
            get { return FifthVVisible ? DataStatistics.AVG_ITEMTEXT : string.Empty; }
        }

        public override string FifthVText
        {
            get
            {
                return FifthVVisible ? TextFormat.Format(DataStatisticFunc.Average, Decimals) : string.Empty;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Only filtering and statistics are enabled; Initialize runs before the flags are set so
        /// the ranges and vars exist first.
        /// </summary>
        public TemperatureDifferential()
            : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 70),
            "TMDIFF",
            FunctionType.TMDiff,
            Resources.ImagesManager.Channel.TMDiff,
            Resources.ImagesManager.Channel.TMDiff_Active)
        {
            Initialize();

            base.FilterSupport = true;
            base.StableSupport = false;
            base.TareSupport = false;
            base.StatisticSupport = true;

            base.ScaleSupport = false;
            base.StepSupport = false;
            base.SlopeSupport = false;

            this.OverRangeAlarmEnabled = true;
        }

        #region ChannelOperations

        public override bool SetUnit(Unit targetUnit)
        {
            // On success the statistics are cleared so old-unit values don't mix with new ones,
            // and the unit id is written to the profile.
            bool ret = base.SetUnit(targetUnit);
            if (ret == true)
            {
                DataStatisticFunc.Reset();
                TMChannelProfile.TMDIFFUnitID = targetUnit.Id;
            }
            return ret;
        }

        /// <summary>
        /// Returns false only when the argument is not a TemperatureDifferentialConfig, null
        /// included; an unchanged config returns true without doing any work.
        /// </summary>
        public override bool SetConfig(ChannelConfig config)
        {
            bool ret = false;
            TemperatureDifferentialConfig tDCfg = config as TemperatureDifferentialConfig;
            if (tDCfg != null)
            {
                if (tDCfg != (CurrentConfig as TemperatureDifferentialConfig))
                {
                    TemperatureDifferentialConfig curCfg = CurrentConfig as TemperatureDifferentialConfig;
                    // Passing noSave false makes OnConfigChanged store the new config in the
                    // profile.
                    OnConfigChanged(tDCfg, curCfg, false);

                    ret = true;
                }
                else
                    ret = true;
            }
            return ret;
        }

        #endregion

        #region Module Condition
        /// <summary>
        /// Both readings go to Celsius first so channels in different units can be subtracted; e.g.
        /// ch1 at 68 F becomes 20 C, ch2 at 15 C stays 15, giving 5 C with CH1-CH2.
        /// </summary>
        public bool DoOnlineWork(BRILERO.Module.Common.TVar ch1Value,BRILERO.Module.Common.TVar ch2Value)
        {
            double value1InCelsius = SelreFen.Application.Core.Unit.Convert(ch1Value.Value, ch1Value.Unit, SelreFen.Application.Core.TemperatureUnit.C);
            double value2InCelsius = SelreFen.Application.Core.Unit.Convert(ch2Value.Value, ch2Value.Unit, SelreFen.Application.Core.TemperatureUnit.C);

            SetProcessValues(new[] { value1InCelsius, value2InCelsius });
            base.TriggerOnProcessValueChanged();
            return true;
        }

        /// <summary>
        /// Expects at least two values, CH1 at index 0 and CH2 at index 1, already in Celsius.
        /// </summary>
        public override bool SetProcessValues(params double[] processValues)
        {
            double value1 = processValues[0];
            double value2 = processValues[1];
            double value = 0.0;            

            if (Settings.TemperatureDifferentialModuleConfig.IsCH1TOCH2)
            {
                value = value1 - value2;
            }
            else
            {
                value = value2 - value1;
            }
            // The difference is converted from Celsius into the channel's current unit before any
            // var is set.
            value = SelreFen.Application.Core.TemperatureUnit.ConvertDiffFromCelsius(value,(TemperatureUnit)Unit);

            // The raw and trimmed vars both receive the same unfiltered difference.
            if (SensorRawVar != null)
                TVar.SetValue(SensorRawVar, value, Unit);
            if (SensorTrimmedVar != null)
                TVar.SetValue(SensorTrimmedVar, value, Unit);

            // The filter result depends on Range.Span, so changing the range changes the
            // filtering.
            if (Filter.IsRunning) value = Filter.GetFilterResult(value, Range.Span);
            TVar.SetValue(FilterVar, value, Unit);

            // Tare support is off in the constructor, but the tared value is still applied if
            // TareFunc reports running.
            if (TareFunc.IsRunning) value = TareFunc.GetTaredValue(value, Unit);
            TVar.SetValue(TaredVar, value, Unit);

            // The scaled var gets the tared value unchanged, keeping its own unit.
            TVar.SetValue(ScaledVar, value, ScaledVar.Unit);

            // Only the upper side is checked, with a fixed margin of 5 above UrvLimit; with
            // UrvLimit 105 a value of 110.1 sets both flags and 110 does not.
            this.IsOverRange = (value > this.Range.UrvLimit + 5d) ? true : false;
            this.IsOverRangeAlarm = (value > this.Range.UrvLimit + 5d) ? true : false;

            // Statistics are fed from ScaledVar, which now holds the filtered and tared
            // difference.
            if (DataStatisticFunc.IsRunning) DataStatisticFunc.AddNewValue(ScaledVar.Value);

            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();
            return true;
        }

        #endregion

        #region Dynamic Precision

        /// <summary>
        /// Static, so this one dictionary is shared by every instance and exposed through
        /// UnitOptions.
        /// </summary>
        protected static Dictionary<Unit, bool> _UnitOptions = new Dictionary<Unit, bool>()
        {
            {SelreFen.Application.Core.TemperatureUnit.C,true},
            {SelreFen.Application.Core.TemperatureUnit.K,true},
            {SelreFen.Application.Core.TemperatureUnit.F,true},

        };
        
        protected int GetDynamicDecimals(BRILERO.Module.Common.TVar var, out int digits)
        {
            return GetDynamicDecimals(var.Value, var.Unit, out digits);
        }       

        /// <summary>
        /// Digits defaults to 7, and 0 decimals is returned for NaN, infinity or a unit that is not
        /// an ElectricUnit.
        /// </summary>
        protected int GetDynamicDecimals(double valueInDisplayUnit, Unit displayUnit, out int digits)
        {
            ElectricUnit resistance = displayUnit as ElectricUnit;
            digits = 7;
            if (double.IsNaN(valueInDisplayUnit) ||
                double.IsInfinity(valueInDisplayUnit) ||
                (Unit)resistance == null)
                return 0;

            int i = 0;
            var arrRangeInfo = _InnerRangeInfo;
            // For units based on ohm, the first range-info entry whose Urv is above the value
            // wins; any other electric unit, or a value at or above every Urv, falls through to
            // the last entry.
            if (((FactorialUnit)resistance).Reference == (Unit)ElectricUnit.ohm)
            {
                for (i = 0; i < arrRangeInfo.Length; i++)
                {
                    if (valueInDisplayUnit < arrRangeInfo[i].Urv)
                    {
                        digits = arrRangeInfo[i].Digits;
                        return arrRangeInfo[i].Decimals;
                    }
                }
            }
            digits = arrRangeInfo[arrRangeInfo.Length - 1].Digits; ;
            return arrRangeInfo[arrRangeInfo.Length - 1].Decimals;
        }
       

        #endregion

        /// <summary>
        /// Does nothing unless both configs are TemperatureDifferentialConfig.
        /// </summary>
        internal override void OnConfigChanged(SensorConfig currentConfig, SensorConfig preConfig, bool noSave)
        {
            TemperatureDifferentialConfig currentTMConfig = currentConfig as TemperatureDifferentialConfig;
            TemperatureDifferentialConfig preTMConfig = preConfig as TemperatureDifferentialConfig;

            if (currentTMConfig == null || preTMConfig == null)
                return;

            // SetUnit runs first, resetting statistics and updating the profile unit id before the
            // vars are re-unitised.
            SetUnit(currentTMConfig.TUnit);


            // Raw and trimmed vars take their digits from InnerRange, while the filter, tared and
            // scaled vars take the channel's Digits and the new unit.
            TVar.SetDigits(SensorRawVar, InnerRange.Digits, currentConfig.DecimalsForSensor);
            TVar.SetDigits(SensorTrimmedVar, InnerRange.Digits, currentConfig.DecimalsForSensor);
            TVar.SetUnit(FilterVar, currentTMConfig.TUnit, Digits, currentConfig.DecimalsForSensor);
            TVar.SetUnit(TaredVar, currentTMConfig.TUnit, Digits, currentConfig.DecimalsForSensor);
            TVar.SetUnit(ScaledVar, currentTMConfig.TUnit, Digits, currentConfig.DecimalsForSensor);

            ResetChannelFunctions(true, true);
            // Callers pass noSave true to apply a config without writing it back to the profile.
            if (!noSave)
            {
                TMChannelProfile.TMDIFFConfig = currentTMConfig;
            }

            TriggerOnChannelConfigChanged(currentConfig);
        }

        public override bool ZeroEnable
        {
            get { return false; }
        }

        #region IModule

        /// <summary>
        /// Guards the status setter so a compare-and-assign is not interleaved between threads.
        /// </summary>
        private object syncObject = new object();

        /// <summary>
        /// Starts as NoPower, so IsOnline is false until a status is set.
        /// </summary>
        private ModuleStatus moduleStatus = ModuleStatus.NoPower;
        public event OnModuleStatusChangedEventHandler OnModuleStatusChanged;

        public ModuleType ModuleType
        {
            get { return ModuleType.TM; }
        }

        public IDispatcher Dispatcher
        {
            get { return null; }
        }

        public string SN
        {
            get { return ""; }
        }

        private iVersion _SWVersion;
        public iVersion SWVersion { get { return _SWVersion; }protected set { _SWVersion = value; } }

        private iVersion _HWVersion;
        public iVersion HWVersion
        {
            get
            {
                return _HWVersion;
            }
            private set
            {
                _HWVersion = value;
            }
        }

        public ModuleStatus ModuleStatus { 
            get 
            {
                return moduleStatus; 
            }
            // The event is raised inside the lock and only on a real change, so handlers run while
            // the lock is held and repeated equal values raise nothing.
            protected set
            {
                lock (syncObject)
                {
                    if (moduleStatus != value)
                    {
                        moduleStatus = value;
                        if (OnModuleStatusChanged != null)
                            OnModuleStatusChanged(this, value);
                    }
                }
            }
        }

        public bool IsOnline
        {
            get
            {
                return moduleStatus == ModuleStatus.Online;
            }
            protected set
            {
                // Maps true to Online and false to Offline; NoPower can only be set through
                // ModuleStatus or SetModuleStatus.
                ModuleStatus = value ? ModuleStatus.Online : ModuleStatus.Offline;
            }
        }

        public bool Initialize()
        {
            TemperatureUnit curUnit = Units.GetUnitById(Settings.TemperatureDifferentialModuleConfig.UnitID) as TemperatureUnit;

            double lrvLimit = Settings.TemperatureDifferentialModuleConfig.LRV * Range_Limit_Ratio;
            double urvLimit = Settings.TemperatureDifferentialModuleConfig.URV * Range_Limit_Ratio;

            int intbits = TextConverter.Integerbits((long)Math.Max(Math.Abs(Settings.TemperatureDifferentialModuleConfig.LRV), Math.Abs(Settings.TemperatureDifferentialModuleConfig.URV)));
            // The range bounds come from settings, but the unit and sensor decimals come from the
            // profile config through CurrentConfig.
            this.InnerRange = new TRange("", 6, (this.CurrentConfig as TemperatureDifferentialConfig).DecimalsForSensor,
                 Settings.TemperatureDifferentialModuleConfig.LRV,
                Settings.TemperatureDifferentialModuleConfig.URV,
                (this.CurrentConfig as TemperatureDifferentialConfig).TUnit, "", lrvLimit, urvLimit, 7);
            // Names longer than 15 characters are cut to 15 and followed by "...".
            this.Name = this.InnerRange.ToString().Length > 15 ? this.InnerRange.ToString().Substring(0, 15) + "..." : this.InnerRange.ToString();
            this.Range = new TRange(this.InnerRange);  

            // The sensor vars are built on InnerRange and the processing vars on Range.
            this.SensorRawVar = new TVar(this.InnerRange);
            this.SensorTrimmedVar = new TVar(this.InnerRange);
            this.FilterVar = new TVar(this.Range);
            this.TaredVar = new TVar(this.Range);
            this.ScaledVar = new TVar(this.Range);

            // PV, FV and TV all refer to the same ScaledVar object, so they always show the same
            // value.
            this.PV = this.FV = this.TV = this.ScaledVar;
            this.SV = this.SensorTrimmedVar;
            return true;
        }

        public void SetModuleStatus(ModuleStatus status)
        {
            this.ModuleStatus = status;
        }

        #endregion        

        /// <summary>
        /// GetDynamicDecimals scans these entries in order and returns on the first match, so the
        /// entries must stay in ascending order.
        /// </summary>
        static readonly BRILERO.Module.Base.RangeInfo[] _InnerRangeInfo = new BRILERO.Module.Base.RangeInfo[]
        {
            new BRILERO.Module.Base.RangeInfo(0,20,7,4),
            new BRILERO.Module.Base.RangeInfo(20,400,7,4),
        };

        /// <summary>
        /// Returns the shared static dictionary, so a change made through it affects all instances.
        /// </summary>
        public override Dictionary<Unit, bool> UnitOptions
        {
            get { return _UnitOptions; }
        }
    }

}
