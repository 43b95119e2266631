/*
 * Drives a thermocouple input channel by resolving the sensor named in the saved profile and
 * building an electrical inner range, plus a temperature display range when the sensor converts to
 * temperature. It pairs the input with a cold-junction (CJC) channel. SetProcessValues moves each
 * sample from trimmed through filtered, converted with the current CJC, tared and scaled, and
 * checks the electrical value for over-range. Load and SetConfig send the configuration to the
 * instrument. OnConfigChanged rebuilds ranges, CJC state and variable units, then saves the config
 * unless told not to.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using SelreFen.Protocols;

using BRILERO.Core;
using BRILERO.Core.Settings;
using BRILERO.Module.Base;
using BRILERO.Module.Common;
using BRILERO.Module.Functions;
using BRILERO.Module.ChannelConfigs;

namespace BRILERO.Module.Temperature.Channels
{
    public class TC_MChannel : TemperatureMChannel 
    {
        /// <summary>
        /// Supplies the CJC temperature used in conversion; TV points at its current value, so TV
        /// is reassigned whenever the CJC type changes.
        /// </summary>
        private CJCChannel cjcChannel;

        /// <summary>
        /// Electrical over-range state set by SetProcessValues: 0 in range, 1 below the lower
        /// limit, 2 above the upper; SVText shows 1 as "-OL" and 2 as "+OL".
        /// </summary>
        private byte _mVOverRange = 0;

        /// <summary>
        /// The last Guid byte and the channel name come from the function type, so the two
        /// thermocouple inputs get distinct identities; TIn1 maps to TC1 and any other type to TC2.
        /// </summary>
        public TC_MChannel(FunctionType type)
            :base(new Guid(0x00000064, 0x0001, 0x000, 0x00, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, (byte)type)
                    , type == FunctionType.TIn1 ? "TC1" : "TC2"
                    , type
                    , Resources.ImagesManager.Channel.Ch_TCIn
                    , Resources.ImagesManager.Channel.Ch_TCIn_Active)
        {
            ItemCode = (byte)(type == FunctionType.TIn1 ? ItemCodes.TC1 : ItemCodes.TC2);

            #region Sensor
            string sensorName = FunctionType == FunctionType.TIn1 ? TMChannelProfile.MTC1Name : TMChannelProfile.MTC2Name;

            // Lookup tries the built-in thermocouple table, then the sensor database, and finally
            // falls back to the plain mV sensor, so a name found nowhere ends up read as mV.
            Sensor = TCS.TC.GetTCByName(sensorName);

            if (Sensor == null)
            {
                #region Find in database
                // The search filters by sensor string, but the loop below still keeps only the
                // first case-insensitive exact name match.
                SelreFen.SensorLib.SearchCondition condition = new SelreFen.SensorLib.SearchCondition();
                condition.SearchAll = false;
                condition.IsReadOnlyEnable = true;
                condition.IsReadOnly = false;
                condition.SensorString = sensorName;
                
                List<SelreFen.SensorLib.TemperatureSensorInfo> info = SelreFen.SensorLib.DataAccess.TableUUTSensor.GetSensorInfo(condition);
                SelreFen.SensorLib.TemperatureSensorInfo sensor = null;

                foreach (var item in info)
                {
                    if (item.Name.Equals(sensorName, StringComparison.OrdinalIgnoreCase))
                    {
                        sensor = SelreFen.SensorLib.DataAccess.TableUUTSensor.GetSensor(item.Id);
                        break;
                    }
                }
                if (sensor != null)
                {
                    Sensor = Core.Module.SensorInfosMgr.GetSensor(sensor);
                }
                #endregion
            }
            if (Sensor == null) Sensor = TCS.TC.mV;
            #endregion

            Unit sensorUnit = Units.GetUnitById(Sensor.ElectricalUnitId);
            // The inner range is in the sensor's electrical unit from EMin to EMax; its over-range
            // limits come from the shared channel limit config, and SetProcessValues tests each
            // sample against them.
            InnerRange = new BRILERO.Module.Common.TRange("", 6, Sensor.EMin, Sensor.EMax, sensorUnit, "", ChannelOverRangeLimitConfig.TM_TC_LRV, ChannelOverRangeLimitConfig.TM_TC_URV);
            
            // Non-convertible sensors display the electrical value itself, so the display range
            // copies the inner range.
            if (!Sensor.IsTemperatureConvertible)
            {
                Range = new TRange(InnerRange);
            }
            else
            {
                TemperatureUnit sensorTUnit = (TemperatureUnit)Units.GetUnitById(Sensor.TemperatureUnitId);
                Range = new TRange("", 6, FunctionType == FunctionType.TIn1 ? TMChannelProfile.MTC1Decimals : TMChannelProfile.MTC2Decimals,
                                    Sensor.TMin, Sensor.TMax, sensorTUnit,
                                     "", Sensor.TMin, Sensor.TMax, TRange.DIGITS_LIMIT);
                // Total digits are the integer digits of the larger bound magnitude plus the
                // configured sensor decimals; for bounds -200 and 1372, 1372 is passed to
                // Integerbits. ProfileConfig is read here, so the profile config must already be
                // available.
                TRange.SetDigits(Range, SelreFen.Conversion.TextConverter.Integerbits((long)Math.Max(Math.Abs(Range.LRV), Math.Abs(Range.URV))) + ((SensorConfig)ProfileConfig).DecimalsForSensor);
            }

            #region CJC
            // Each input takes its own CJC type, fixed CJC value, decimals and external RTD name
            // from the profile.
            if (this.FunctionType == FunctionType.TIn1)
            {
                cjcChannel = new CJCChannel(TMChannelProfile.MCJCType1, TMChannelProfile.MTC1_FixedCJC_C,
                                            TMChannelProfile.MTC1Decimals, TMChannelProfile.MTC1CJCRTDName);
            }
            else
            {
                cjcChannel = new CJCChannel(TMChannelProfile.MCJCType2, TMChannelProfile.MTC2_FixedCJC_C,
                                            TMChannelProfile.MTC2Decimals, TMChannelProfile.MTC2CJCRTDName);
            }
            
            #endregion

            SensorRawVar = new TVar(InnerRange);
            SensorTrimmedVar = new TVar(InnerRange);
            FilterVar = new TVar(Range);
            TaredVar = new TVar(Range);
            ScaledVar = new TVar(Range);
            // PV and FV show the scaled value, SV the trimmed electrical value and TV the CJC
            // temperature.
            FV = PV = ScaledVar;
            SV = SensorTrimmedVar;
            TV = cjcChannel.CurrentCjc;

            this.FilterSupport = true;
            this.StableSupport = false;
            this.TareSupport = false;
            this.StatisticSupport = true;
            this.ScaleSupport = false;
            this.StepSupport = false;
            this.SlopeSupport = false;

            // The saved display unit is applied only for temperature sensors; SetUnit also resets
            // statistics and writes the unit back to the profile.
            if (Sensor.IsTemperatureConvertible) SetUnit((Unit)Units.GetUnitById(FunctionType == FunctionType.TIn1 ? TMChannelProfile.MTC1UnitID : TMChannelProfile.MTC2UnitID));

            OverRangeAlarmEnabled = true;
        }

        #region Message
        /// <summary>
        /// Sends the measure-item pair for both inputs at once. GetTheOtherChannelInfos supplies
        /// the other slot. With external CJC, that slot becomes the item code of the opposite RTD
        /// input: TIn1 uses RTDIn2 and TIn2 uses RTDIn1. The CJC type is read from the passed
        /// config, or from the CJC channel when no TCConfig is passed. Input 1's item is always
        /// sent first.
        /// </summary>
        internal override bool Load(bool noSave, ChannelConfig config)
        {
            bool b = false;
            byte tItem;
            bool tCjc;
            GetTheOtherChannelInfos(out tItem, out tCjc);

            TCConfig tcConfig = config as TCConfig;
            if (tcConfig != null && tcConfig.CjcType == CJCType.External)
            {
                tItem = RTD_MChannel.GetItemCode(FunctionType == FunctionType.TIn1 ? FunctionType.RTDIn2 : FunctionType.RTDIn1);
            }

            if (tcConfig == null && cjcChannel.CjcType == CJCType.External)
            {
                tItem = RTD_MChannel.GetItemCode(FunctionType == FunctionType.TIn1 ? FunctionType.RTDIn2 : FunctionType.RTDIn1);
            }

            if (FunctionType == FunctionType.TIn1)
            {
                b = Temperature.Commands.SetMeasureItem(ItemCode, tItem, true, false);
            }
            else
            {
                b = Temperature.Commands.SetMeasureItem(tItem, ItemCode, true, false);
            }
            return b;
        }
        #endregion

        #region UnitOptions
        public override string ItemText
        {
            get { return string.Format("{0}", Sensor != null ? Sensor.Name : string.Empty); }
        }
        #endregion

        #region OverRange
        /// <summary>
        /// For temperature sensors SV shows the electrical value or the overload text; for
        /// electrical sensors, while statistics run, it shows the maximum.
        /// </summary>
        public override bool SVVisible
        {
            get
            {
                return (Sensor.IsTemperatureConvertible || DataStatisticFunc.IsRunning);
            }
        }
        public override string SVItemText
        {
            get
            {
                if (Sensor.IsTemperatureConvertible)
                    return SensorTrimmedVar.UnitName;
                else if (DataStatisticFunc.IsRunning)
                    return DataStatistics.MAX_ITEMTEXT;
                else
                    return string.Empty;
            }
        }
        public override string SVText
        {
            get
            {
                if (Sensor.IsTemperatureConvertible)
                {
                    return _mVOverRange == 0 ?
                            SV.ValueText
                            : _mVOverRange > 1 ? "+OL" : "-OL";
                }
                else if (DataStatisticFunc.IsRunning)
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
                return Sensor.IsTemperatureConvertible || DataStatisticFunc.IsRunning;
            }
        }
        /// <summary>
        /// TV shows the CJC temperature for temperature sensors, and the minimum for electrical
        /// sensors while statistics run.
        /// </summary>
        public override string TVItemText
        {
            get
            {
                if (Sensor.IsTemperatureConvertible)
                {
                    return "CJC(" + TV.UnitName + ")";
                }
                else if (DataStatisticFunc.IsRunning)
                {
                    return DataStatistics.MIN_ITEMTEXT;
                }
                else return string.Empty;
            }
        }
        public override string TVText
        {
            get
            {
                if (Sensor.IsTemperatureConvertible)
                {
                    return TV.ValueText;
                }
                else if (DataStatisticFunc.IsRunning)
                {
                    return TextFormat.Format(DataStatisticFunc.Min, Decimals);
                }
                else return string.Empty;
            }
        }


        /// <summary>
        /// Statistics spread by sensor kind: temperature sensors show max, min and average in FV,
        /// fifth and sixth, while electrical sensors put only the average in FV because SV and TV
        /// already hold max and min.
        /// </summary>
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
                    if (Sensor.IsTemperatureConvertible)
                        return DataStatistics.MAX_ITEMTEXT;
                    else
                        return DataStatistics.AVG_ITEMTEXT;
                }
                else return string.Empty;
            }
        }
        public override string FVText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    if (Sensor.IsTemperatureConvertible)
                    {
                        return TextFormat.Format(DataStatisticFunc.Max, Decimals);
                    }
                    else
                        return TextFormat.Format(DataStatisticFunc.Average, Decimals);
                }
                else return string.Empty;

            }
        }

        public override bool FifthVVisible
        {
            get
            {
                return DataStatisticFunc.IsRunning && Sensor.IsTemperatureConvertible;
            }
        }
        public override string FifthVItemText
        {
            get
            {
                if (FifthVVisible)
                {
                    return DataStatistics.MIN_ITEMTEXT;
                }
                else return string.Empty;
            }
        }
        public override string FifthVText
        {
            get
            {
                if (FifthVVisible)
                {
                    return TextFormat.Format(DataStatisticFunc.Min, Decimals);
                }
                else return string.Empty;
            }
        }

        public override bool SixthVVisible
        {
            get
            {
                return DataStatisticFunc.IsRunning && Sensor.IsTemperatureConvertible;
            }
        }
        public override string SixthVItemText
        {
            get
            {
                if (SixthVVisible)
                {
                    return DataStatistics.AVG_ITEMTEXT;
                }
                else return string.Empty;
            }
        }
        public override string SixthVText
        {
            get
            {
                if (SixthVVisible)
                {
                    return TextFormat.Format(DataStatisticFunc.Average, Decimals);
                }
                else return string.Empty;
            }
        }
        #endregion

        #region CJC
        public CJCChannel CjcChannel
        {
            get
            {
                return cjcChannel;
            }
        }
        #endregion

        #region CalValue
        /// <summary>
        /// Converts the trimmed electrical value with this input's raw automatic CJC reading rather
        /// than the configured CJC; for non-convertible sensors the trimmed value is returned
        /// unchanged.
        /// </summary>
        public float CalibrationPV
        {
            get
            {
                float v = (float)SensorTrimmedVar.Value;
                float autoCJCTemp = FunctionType == FunctionType.TIn1 ? Entity.AutoCJC_Raw_Celsius1 : Entity.AutoCJC_Raw_Celsius2;
                if (Sensor.IsTemperatureConvertible) v = (float)Sensor.ConvertToTemperature(SensorTrimmedVar.Value, autoCJCTemp);
                return v;
            }
        }
        #endregion

        #region Zero
        /// <summary>
        /// Zeroing is offered only for sensors read as plain electrical values.
        /// </summary>
        public override bool ZeroEnable
        {
            get
            {
                return !Sensor.IsTemperatureConvertible;
            }
        }
        #endregion

        #region Config
        /// <summary>
        /// 当前发送给仪表的配置
        /// </summary>
        public override ChannelConfig CurrentConfig
        {
            // Builds a new TCConfig on every read from the live sensor, unit and CJC state; when
            // the sensor is not convertible the unit comes from the saved profile unit id instead
            // of TUnit.
            get
            {
                return FunctionType == FunctionType.TIn1 ? new TCConfig(Sensor, Sensor.IsTemperatureConvertible ? TUnit : (TemperatureUnit)Units.GetUnitById(TMChannelProfile.MTC1UnitID), TMChannelProfile.MTC1Decimals,
                                                                            cjcChannel.CjcType, cjcChannel.FixedCJC_Celsius, cjcChannel.ExtCJCSensor)
                                                         : new TCConfig(Sensor, Sensor.IsTemperatureConvertible ? TUnit : (TemperatureUnit)Units.GetUnitById(TMChannelProfile.MTC2UnitID), TMChannelProfile.MTC2Decimals,
                                                                            cjcChannel.CjcType, cjcChannel.FixedCJC_Celsius, cjcChannel.ExtCJCSensor);
            }
        }
        /// <summary>
        /// 当前配置的缓存
        /// </summary>
        public override ChannelConfig ProfileConfig
        {
            get
            {
                return FunctionType == FunctionType.TIn1 ? TMChannelProfile.MTC1Config : TMChannelProfile.MTC2Config;
            }
        }
        #endregion

        #region Unit
        /// <summary>
        /// Only on success are statistics reset, since collected values are in the old unit, and
        /// the unit id saved for this input.
        /// </summary>
        public override bool SetUnit(Unit targetUnit)
        {
            bool b = base.SetUnit(targetUnit);
            if (b)
            {
                //测量值统计重置
                DataStatisticFunc.Reset();
                if (FunctionType == FunctionType.TIn1) TMChannelProfile.MTC1UnitID = targetUnit.Id;
                else TMChannelProfile.MTC2UnitID = targetUnit.Id;
            }
            return b;
        }
        #endregion

        #region ChannelConfig
        /// <summary>
        /// Returns false only when config is not a TCConfig. A differing config is applied through
        /// OnConfigChanged; switching to external CJC first calls Load so the instrument receives
        /// the RTD measure item before the change is applied.
        /// </summary>
        public override bool SetConfig(ChannelConfig config)
        {
            bool b = false;

            TCConfig cfg = config as TCConfig;
            if (cfg != null)
            {
                if (cfg != (TCConfig)CurrentConfig)
                {
                    TCConfig oldCfg = (TCConfig)CurrentConfig;
                    if (cfg.CjcType == CJCType.External && oldCfg.CjcType != CJCType.External) Load(true, cfg); 
                    OnConfigChanged(cfg, oldCfg, false);
                    b = true;
                }
                else b = true;
            }
            return b;
        }
        #endregion

        /// <summary>
        /// The CJC variables move to the new unit with their own digits and decimals before the
        /// base class handles the channel variables.
        /// </summary>
        protected override void OnTemperatureUnitChanged(TemperatureUnit unit)
        {
            TVar.SetUnit(cjcChannel.FixedCJC, unit, cjcChannel.FixedCJC.Digits, cjcChannel.FixedCJC.Decimals);
            TVar.SetUnit(cjcChannel.InnerCJC, unit, cjcChannel.InnerCJC.Digits, cjcChannel.InnerCJC.Decimals);
            base.OnTemperatureUnitChanged(unit);
        }

        /// <summary>
        /// 设置当前通道工作中所有实时值
        /// </summary>
        /// <param name="processValues"></param>
        /// <returns></returns>
        public override bool SetProcessValues(params double[] processValues)
        {
            //SensorRawValue = processValues[0]
            if (SensorRawVar != null) TVar.SetValue(SensorRawVar, processValues[0], InnerRange.Unit);

            //SensorValue = processValues[1]
            if (SensorTrimmedVar != null) TVar.SetValue(SensorTrimmedVar, processValues[1], InnerRange.Unit);

            // The fixed CJC variable is refreshed from its Celsius setting on each sample.
            TVar.SetValue(cjcChannel.FixedCJC, cjcChannel.FixedCJC_Celsius, TemperatureUnit.C);

            // processValues must hold at least two entries, raw at index 0 and trimmed at index 1,
            // both in the inner range unit; x starts as the trimmed value and is carried through
            // every later stage.
            double x = processValues[1];
            // Over-range is judged on the electrical value against the inner range limits, before
            // filtering or conversion.
            if (SensorTrimmedVar.Value > InnerRange.UrvLimit || SensorTrimmedVar.Value < InnerRange.LrvLimit)
            {
                if (Sensor.IsTemperatureConvertible)
                {
                    // No temperature can be computed from an out-of-range voltage, so NaN is
                    // passed on; electrical sensors instead get positive or negative infinity by
                    // direction.
                    x = double.NaN;
                    //超量程时自动采用ModuleBoard自动测量值，系统不会主动发命令给UUT测量CJC
                    TVar.SetValue(cjcChannel.InnerCJC, FunctionType == FunctionType.TIn1 ? Entity.AutoCJC_Celsius1 : Entity.AutoCJC_Celsius2, TemperatureUnit.C);
                }
                else
                {
                    x = SensorTrimmedVar.Value > InnerRange.UrvLimit ? double.PositiveInfinity : double.NegativeInfinity;
                }

                // In this branch FilterVar and statistics stay untouched and the tare function is
                // not applied.
                IsOverRange = true;
                if (IsOverRangeAlarm)
                {
                    IsOverRangeAlarm = false;
                    TriggerOnOverrangeChanged(true);
                }
                else IsOverRangeAlarm = false;

                _mVOverRange = (byte)(SensorTrimmedVar.Value > InnerRange.UrvLimit ? 2 : 1);

                TVar.SetValue(TaredVar, x, TaredVar.Unit);

                TXferFunction tx = TXferFunc;
                // The transfer function, when set, is applied even to the NaN or infinite value.
                if (tx != null) { x = tx.GetNominalOutput(x); }

                TVar.SetValue(ScaledVar, x, ScaledVar.Unit);
            }
            else
            {

                // Filtering acts on the electrical value, scaled by the inner range span, before
                // temperature conversion.
                if (this.Filter.IsRunning) x = Filter.GetFilterResult(x, InnerRange.Span);
                _mVOverRange = 0;

                if (Sensor.IsTemperatureConvertible)
                {
                    if (cjcChannel.CjcType == CJCType.InternalMeas) TVar.SetValue(cjcChannel.InnerCJC, FunctionType == FunctionType.TIn1 ? Entity.AutoCJC_Celsius1 : Entity.AutoCJC_Celsius2, TemperatureUnit.C);
                    // Conversion is done in Celsius with the current CJC in Celsius, then moved
                    // into the display range unit.
                    x = Sensor.ConvertToTemperature(x, cjcChannel.CurrentCjc_Celsius);
                    x = Unit.Convert(x, TemperatureUnit.C, Range.Unit);
                }

                TVar.SetValue(FilterVar, x, Range.Unit);
                // In range, the converted value is flagged only beyond a margin of 5 display units
                // above UrvLimit: with UrvLimit 1000, 1004 is not flagged but 1006 is. Nothing is
                // flagged at the low end here.
                IsOverRange = x > Range.UrvLimit + 5;
                IsOverRangeAlarm = x > Range.UrvLimit + 5;

                if (TareFunc.IsRunning) x = TareFunc.GetTaredValue(x, Unit);

                TVar.SetValue(TaredVar, x, TaredVar.Unit);

                TXferFunction t = TXferFunc;
                if (t != null) { x = t.GetNominalOutput(x); }
                TVar.SetValue(ScaledVar, x, ScaledVar.Unit);

                //实时值监控
                if (DataStatisticFunc.IsRunning) DataStatisticFunc.AddNewValue(ScaledVar.Value);

                // Electrical readings get digits and decimals from the range table based on the
                // filtered value; temperatures keep the range's settings.
                if (!Sensor.IsTemperatureConvertible)
                {
            
                    int digits;
                    int decimals = GetDynamicDecimals(FilterVar, out digits);

                    TVar.SetDigits(FilterVar, digits, decimals);
                    TVar.SetDigits(ScaledVar, digits, decimals);
                    TVar.SetDigits(TaredVar, digits, decimals);

                }
                // The tared-value event fires only for in-range samples, while the process-value
                // event below fires for every sample.
                TriggerOnTaredVarChanged(TaredVar);
            }
            TriggerOnProcessValueChanged();
            return true;
        }

        protected int GetDynamicDecimals(TVar var, out int digits)
        {
            return GetDynamicDecimals(var.Value, var.Unit, out digits);
        }
        /// <summary>
        /// NaN, infinity or a non-electrical unit give 0 decimals and 7 digits. An mV-referenced
        /// value takes the first table entry whose Urv exceeds it; anything else, including a value
        /// above every Urv, takes the last entry. With the one-entry table, both paths give that
        /// entry's digits and decimals.
        /// </summary>
        protected int GetDynamicDecimals(double valueInDisplayUnit, Unit displayUnit, out int digits)
        {
            BRILERO.Module.Base.RangeInfo[] rInfo = TC_MChannel._InnerRangeInfo;
            ElectricUnit electricUnit = displayUnit as ElectricUnit;
            digits = 7;
            if (double.IsNaN(valueInDisplayUnit) || double.IsInfinity(valueInDisplayUnit) || electricUnit == null)
                return 0;

            int i = 0;

            if (electricUnit.Reference == ElectricUnit.mV)
            {
                for (i = 0; i < rInfo.Length; i++)
                {
                    if (valueInDisplayUnit < rInfo[i].Urv)
                    {
                        digits = rInfo[i].Digits;
                        return rInfo[i].Decimals;
                    }
                }
            }

            digits = rInfo[rInfo.Length - 1].Digits;
            return rInfo[rInfo.Length - 1].Decimals;

        }

        /// <summary>
        /// 当 当前通道已应用的配置 发生变化时会调用此方法
        /// </summary>
        /// <param name="currentConfig">当前配置</param>
        /// <param name="preConfig">上一次配置</param>
        internal override void OnConfigChanged(SensorConfig currentConfig, SensorConfig preConfig, bool noSave)
        {
            #region 
            // Both configs must be TCConfig; otherwise nothing changes and no event fires.
            TCConfig c = (currentConfig as TCConfig);
            TCConfig p = (preConfig as TCConfig);

            if (c == null || p == null) return;
            #endregion

            // Sensor is replaced first because every range built below derives from it.
            Sensor = c.Sensor;

            cjcChannel.SetCjcType(c.CjcType);
            cjcChannel.FixedCJC_Celsius = c.FixedCJCValue_Celsius;
            // TV is re-pointed after the CJC type is set so it follows whatever CurrentCjc gives
            // for the new type.
            TV = cjcChannel.CurrentCjc;

            Unit sensorUnit = Units.GetUnitById(Sensor.ElectricalUnitId);
            InnerRange = new BRILERO.Module.Common.TRange("", 5, Sensor.EMin, Sensor.EMax, sensorUnit, "", ChannelOverRangeLimitConfig.TM_TC_LRV, ChannelOverRangeLimitConfig.TM_TC_URV);

            TVar.SetDigits(SensorRawVar, InnerRange.Digits, InnerRange.Decimals);
            TVar.SetDigits(SensorTrimmedVar, InnerRange.Digits, InnerRange.Decimals);
            //更新量程连接
            bool isTemp = p.Sensor.IsTemperatureConvertible;
            // Temperature sensors get a temperature range in the config's unit, and the CJC
            // variables move to that unit. Electrical sensors get the electrical span as display
            // range, and the CJC variables only get new digits.
            if (Sensor.IsTemperatureConvertible)
            {
                TemperatureUnit tUnit = (TemperatureUnit)Units.GetUnitById(Sensor.TemperatureUnitId);
                Range = new BRILERO.Module.Common.TRange("", 6, Sensor.TMin, Sensor.TMax, tUnit, "", Sensor.TMin, Sensor.TMax);
                TRange.SetUnit(Range, c.TUnit);
                TRange.SetDigits(Range, SelreFen.Conversion.TextConverter.Integerbits((long)Math.Max(Math.Abs(Range.LRV), Math.Abs(Range.URV))) + c.DecimalsForSensor);

                TVar.SetUnit(FilterVar, TUnit, Digits, Decimals);
                TVar.SetUnit(TaredVar, TUnit, Digits, Decimals);
                TVar.SetUnit(ScaledVar, TUnit, Digits, Decimals);
                TVar.SetUnit(cjcChannel.InnerCJC, TUnit, Digits, Decimals);
                TVar.SetUnit(cjcChannel.FixedCJC, TUnit, Digits, Decimals);
            }
            else
            {
                Range = new TRange("", 5,
                                           Sensor.EMin, Sensor.EMax, sensorUnit,
                                               "", Sensor.EMin, Sensor.EMax);
                TVar.SetUnit(FilterVar, Unit, Digits, Decimals);
                TVar.SetUnit(TaredVar, Unit, Digits, Decimals);
                TVar.SetUnit(ScaledVar, Unit, Digits, Decimals);
                TVar.SetDigits(cjcChannel.InnerCJC, Digits, Decimals);
                TVar.SetDigits(cjcChannel.FixedCJC, Digits, Decimals);
            }
            // Channel functions are reset only after the ranges and units have changed.
            ResetChannelFunctions(true, true);

            // noSave applies the config without writing it or the channel type to the profile; the
            // change event below fires either way.
            if (!noSave)
            {
                if (FunctionType == FunctionType.TIn1)
                {
                    TMChannelProfile.MTC1Config = c;
                    TMChannelProfile.MChannel1Type = FunctionType.TIn1;
                }
                else
                {
                    TMChannelProfile.MTC2Config = c;
                    TMChannelProfile.MChannel2Type = FunctionType.TIn2;
                }
            }
            TriggerOnChannelConfigChanged(c);
        }

        #region Message
        /// <summary>
        /// Refuses when the trimmed value is more than 0.085 from zero in the inner range unit;
        /// otherwise sends the zero command with state 1 for TIn1 and 2 for any other input.
        /// </summary>
        public override bool Zero()
        {
            if (Math.Abs(SensorTrimmedVar.Value) > 0.085)//暂时这样写，因为UUT在归零时对值范围没有进行判断
            {
                return false;
            }

            byte state;
            switch (FunctionType)
            {
                case FunctionType.TIn1:
                    state = 1;
                    break;
                default:
                    state = 2;
                    break;

            }
            return Temperature.Commands.Zero(state, false);
        }
        /// <summary>
        /// Sends the same state as Zero with the cancel flag set.
        /// </summary>
        public override bool CancelZero()
        {
            byte state;
            switch (FunctionType)
            {
                case FunctionType.TIn1:
                    state = 1;
                    break;
                default:
                    state = 2;
                    break;

            }
            return Temperature.Commands.Zero(state, true);
        }

        #endregion

        #region Variables
        /// <summary>
        /// Table read by GetDynamicDecimals; each entry supplies an Urv together with its digits
        /// and decimals.
        /// </summary>
        static RangeInfo[] _InnerRangeInfo = {
                                          new RangeInfo(-100,200,7, 4),
                                      };

        #endregion
    }
}
