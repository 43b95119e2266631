/*
 * Runs one RTD input channel (RTD1 or RTD2) of the temperature module, turning resistance readings
 * into displayed values. The constructor resolves the sensor by name, builds an electrical inner
 * range and a display range, and wires a chain of variables. SetProcessValues then pushes each
 * reading through over-range checks, conversion to temperature, filter, tare and transfer
 * function, and into statistics. OnConfigChanged rebuilds the same ranges and units when the
 * sensor changes and persists the result unless told not to. RefreshChannelLockInfo keeps the
 * invalid-sensor lock flag current, and SetProcessValues reads that flag before doing anything
 * else.
 */
using System;
using System.Collections.Generic;
using System.Text;

using BRILERO.Module.Base;
using BRILERO.Module.Common;
using BRILERO.Module.Functions;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Core;
using BRILERO.Core.Module;
using BRILERO.Core.Settings;

using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;
using SelreFen.Formulae.Temperature;
using SelreFen.Conversion;


namespace BRILERO.Module.Temperature.Channels
{
    /// <summary>
    /// Signature for notifying that a channel's invalid-sensor lock turned on or off, with lockOpen
    /// carrying the new state.
    /// </summary>
    public delegate void OnInvalidSensorLogin(IChannel sender, bool lockOpen);

    /// <summary>
    /// 温度模块 RTD 通道
    /// </summary>
    public class RTD_MChannel : TemperatureMChannel
    {
        /// <summary>
        /// Out-of-range state of the trimmed resistance: 0 when within the inner-range limits, 1
        /// when below LrvLimit, 2 when above UrvLimit; SVText maps 2 to "+OL" and 1 to "-OL".
        /// </summary>
        private Byte _isOhmOverRange;

        #region IChannel成员

        /// <summary>
        /// 子项显示文本
        /// </summary>
        public override String ItemText
        {
            get 
            {
                // An empty string rather than an exception when no sensor is assigned.
                return String.Format("{0}", Sensor != null ? Sensor.Name : String.Empty);
            }
        }

        /// <summary>
        /// 当前配置
        /// </summary>
        public override ChannelConfig CurrentConfig
        {
            get
            {
                // Builds a fresh RTDConfig on every read; a convertible sensor takes the channel's
                // live temperature unit, otherwise the unit id stored in the profile for this
                // channel.
                if (FunctionType == FunctionType.M1_RTD)
                    return new RTDConfig(Sensor, Sensor.IsTemperatureConvertible ? TUnit : (TemperatureUnit)Units.GetUnitById(TMChannelProfile.MRTD1UnitID),
                                         TMChannelProfile.MRTD1Decimals);
                else 
                    return new RTDConfig(Sensor, Sensor.IsTemperatureConvertible ? TUnit : (TemperatureUnit)Units.GetUnitById(TMChannelProfile.MRTD2UnitID),
                                         TMChannelProfile.MRTD2Decimals);
            }
        }

        /// <summary>
        /// 保存的配置
        /// </summary>
        public override ChannelConfig ProfileConfig
        {
            get
            {
                return FunctionType == FunctionType.M1_RTD ? TMChannelProfile.MRTD1Config : TMChannelProfile.MRTD2Config;
            }
        }

        public override bool SVVisible
        {
            get
            {
                // The secondary slot shows trimmed resistance for a convertible sensor, and
                // otherwise holds the statistics maximum while statistics run.
                return Sensor.IsTemperatureConvertible || DataStatisticFunc.IsRunning;
            }
        }

        public override string SVItemText
        {
            get
            {
                if (Sensor.IsTemperatureConvertible)
                    return SensorTrimmedVar.UnitName;
                else if (DataStatisticFunc.IsRunning)
                    return Functions.DataStatistics.MAX_ITEMTEXT;
                else
                    return String.Empty;
            }
        }

        public override string SVText
        {
            get
            {
                if (Sensor.IsTemperatureConvertible)
                {
                    // With a convertible sensor, SV is bound to the trimmed resistance, so an
                    // out-of-range resistance shows an overload marker instead of the number.
                    return _isOhmOverRange == 0 ? SV.ValueText : (_isOhmOverRange > 1 ? "+OL" : "-OL");
                }
                else if (DataStatisticFunc.IsRunning)
                {
                    return TextFormat.Format(DataStatisticFunc.Max, Decimals);
                }
                else
                    return String.Empty;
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
                    // The statistics slots shift by one depending on the sensor: convertible gives
                    // TV max, FV min, fifth average; non-convertible gives SV max, TV min, FV
                    // average and hides the fifth.
                    if (Sensor.IsTemperatureConvertible)
                        return Functions.DataStatistics.MAX_ITEMTEXT;
                    else
                        return Functions.DataStatistics.MIN_ITEMTEXT;
                }
                else
                    return String.Empty;
            }
        }

        public override string TVText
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
                        return TextFormat.Format(DataStatisticFunc.Min, Decimals);
                }
                else
                    return String.Empty;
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
                    if (Sensor.IsTemperatureConvertible)
                        return Functions.DataStatistics.MIN_ITEMTEXT;
                    else
                        return Functions.DataStatistics.AVG_ITEMTEXT;
                }
                else
                    return String.Empty;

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
                        return TextFormat.Format(DataStatisticFunc.Min, Decimals);
                    }
                    else
                        return TextFormat.Format(DataStatisticFunc.Average, Decimals);
                }
                else
                    return String.Empty;
            }
        }

        public override bool FifthVVisible
        {
            get 
            {
                // The fifth slot is needed only when SV is taken by resistance, so average moves
                // here just in that case.
                return DataStatisticFunc.IsRunning && Sensor.IsTemperatureConvertible;
            }
        }

        public override string FifthVItemText
        {
            get
            {
                if (FifthVVisible)
                {
                    return Functions.DataStatistics.AVG_ITEMTEXT;
                }
                else
                    return String.Empty;
            }
        }

        public override string FifthVText
        {
            get
            {
                if (FifthVVisible)
                {
                    return TextFormat.Format(DataStatisticFunc.Average, Decimals);
                }
                else
                    return String.Empty;
            }
        }

        #endregion

        # region 公共方法

        /// <summary>
        /// The function type is the last Guid byte, so RTD1 and RTD2 get distinct channel ids.
        /// </summary>
        public RTD_MChannel(FunctionType type)
            : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, (Byte)type), 
            type == FunctionType.M1_RTD ? "RTD1" : "RTD2", type, Resources.ImagesManager.Channel.Ch_RTDIn,  Resources.ImagesManager.Channel.Ch_RTDIn_Active)
        {
            // 初始化探头
            String sensorName = FunctionType == FunctionType.M1_RTD ? TMChannelProfile.MRTD1Name : TMChannelProfile.MRTD2Name;
            // The sensor named in the profile is looked up first in the RTD table; only if that
            // fails is the sensor library searched.
            Sensor = RTD.GetRTDByName(sensorName, true);

            // 查找传感器库，无匹配探头采用传感器库相应型号探头
            try
            {
                // The library search wants an exact, case-insensitive name match among the hits;
                // any exception during it leaves Sensor null so the default below applies.
                if (Sensor == null)
                {
                    SearchCondition searchCondition = new SearchCondition();
                    searchCondition.SearchAll = false;
                    searchCondition.IsReadOnlyEnable = true;
                    searchCondition.IsReadOnly = false;
                    searchCondition.SensorString = sensorName;
                    List<TemperatureSensorInfo> sensorInfos = TableUUTSensor.GetSensorInfo(searchCondition);
                    TemperatureSensorInfo info = null;
                    foreach (TemperatureSensorInfo i in sensorInfos)
                    {
                        if (i.Name.Equals(sensorName, StringComparison.OrdinalIgnoreCase))
                        {
                            info = TableUUTSensor.GetSensor(i.Id);
                            break;
                        }
                    }
                    if (info != null)
                    {
                        Sensor = SensorInfosMgr.GetSensor(info);
                    }
                }
            }
            catch (Exception)
            {
                Sensor = null;
            }
            
            // Pt100_385 is the last fallback, so Sensor is never null after this point.
            if (Sensor == null)
                Sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385;

            // 初始化内部量程
            Unit tempUnit = Units.GetUnitById(Sensor.ElectricalUnitId);
            // The inner range spans the sensor's electrical EMin to EMax; the upper over-range
            // limit switches to the 4K setting when EMax exceeds 410, e.g. EMax 400 keeps the 400
            // limit.
            InnerRange = new TRange(null, 6, Sensor.EMin, Sensor.EMax, tempUnit, String.Empty, ChannelOverRangeLimitConfig.TM_RTD_LRV,
                Sensor.EMax > 410 ? ChannelOverRangeLimitConfig.TM_RTD4K_URV : ChannelOverRangeLimitConfig.TM_RTD400_URV);

            // A sensor that cannot convert to temperature shows resistance, so its display range
            // is a copy of the inner range.
            if (!Sensor.IsTemperatureConvertible)
            {
                Range = new TRange(InnerRange);
            }
            else
            {
                // 量程初始化
                TemperatureUnit unitT = (TemperatureUnit)Units.GetUnitById(Sensor.TemperatureUnitId);
                Range = new TRange(null, 6, Sensor.TMin, Sensor.TMax, unitT, String.Empty,
                    Sensor.TMin,
                    Sensor.TMax);
                // Display digits are the integer digits of the larger absolute range bound, as
                // counted by TextConverter.Integerbits, plus the decimals saved in this channel's
                // profile config.
                TRange.SetDigits(Range, (Int32)TextConverter.Integerbits((Int64)Math.Max(Math.Abs(Range.LRV), Math.Abs(Range.URV))) + ((SensorConfig)ProfileConfig).DecimalsForSensor);
            }

            // Same codes as GetItemCode returns: 2 for RTD1, 5 for RTD2.
            ItemCode = FunctionType == FunctionType.M1_RTD ? (Byte)2 : (Byte)5;

            // 变量集

            // Raw 数据集
            SensorRawVar = new TVar(InnerRange);
            // Raw and trimmed resistance live in the inner (electrical) range; filtered, tared and
            // scaled values live in the display range.
            SensorTrimmedVar = new TVar(InnerRange);
            FilterVar = new TVar(Range);
            TaredVar = new TVar(Range);
            ScaledVar = new TVar(Range);

            // 温度通过物理量输出，无量纲
            PV = FV = TV = ScaledVar;
            // PV, FV and TV all alias ScaledVar, so every update to it reaches all three; SV shows
            // trimmed resistance.
            SV = SensorTrimmedVar;


            // 功能
            IsOverRange = false;
            IsOverRangeAlarm = false;

            FilterSupport = true;
            StableSupport = false;
            TareSupport = false;
            StatisticSupport = true;
            ScaleSupport = false;
            StepSupport = false;
            SlopeSupport = false;

            Digits = ChannelSettings.Digits;

            // SetUnit also resets statistics and writes the unit id back to the profile.
            if (Sensor.IsTemperatureConvertible)
                SetUnit(Units.GetUnitById(FunctionType == FunctionType.M1_RTD ? TMChannelProfile.MRTD1UnitID : TMChannelProfile.MRTD2UnitID));

            OverRangeAlarmEnabled = true;

            // 具有数值显示锁功能
            RefreshChannelLockInfo();
        }

        /// <summary>
        /// 加载配置信息（含名称、类型、工程量、位置信息等的载入）
        /// </summary>
        internal override bool Load(Boolean noSave, ChannelConfig config)
        {
            Boolean ret = false;
            Byte otherItemCode;
            Boolean isOtherInnerCJCEnabled;
            // The command sets both measurement slots together, so the other channel's item code
            // is fetched and this channel's code goes into its own slot: first argument for RTD1,
            // second for RTD2.
            GetTheOtherChannelInfos(out otherItemCode, out isOtherInnerCJCEnabled);

            if (FunctionType == FunctionType.M1_RTD)
                ret = Temperature.Commands.SetMeasureItem(ItemCode, otherItemCode, true, false);
            else
                ret = Temperature.Commands.SetMeasureItem(otherItemCode, ItemCode, true, false);

            return ret;
        }

        /// <summary>
        /// 设置目标工程量
        /// </summary>
        /// <param name="targetUnit"></param>
        /// <returns></returns>
        public override Boolean SetUnit(Unit targetUnit)
        {
            // Statistics are reset only when the base unit change succeeds, since older samples
            // are in the previous unit.
            Boolean ret = base.SetUnit(targetUnit);

            if (ret)
            {
                DataStatisticFunc.Reset();

                if (FunctionType == FunctionType.M1_RTD)
                    TMChannelProfile.MRTD1UnitID = targetUnit.Id;
                else
                    TMChannelProfile.MRTD2UnitID = targetUnit.Id;
            }

            return ret;    
        }

        /// <summary>
        /// 设置通道配置信息
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public override Boolean SetConfig(ChannelConfig config)
        {
            Boolean isSetCommandSuccessfull = false;

            RTDConfig newConfig = config as RTDConfig;
            if (newConfig != null)
            {
                // On a change the work is done by OnConfigChanged with saving enabled; any
                // RTDConfig input yields true, any other config type yields false.
                if (newConfig != CurrentConfig)
                {
                    // 先发送设置报文
                    RTDConfig oldConfig = (RTDConfig)CurrentConfig;

                    OnConfigChanged(newConfig, oldConfig, false);                

                    isSetCommandSuccessfull = true;
                }
                else
                    isSetCommandSuccessfull = true;
            }

            return isSetCommandSuccessfull;
        }

        /// <summary>
        /// 设置工程值
        /// </summary>
        /// <param name="processValues"></param>
        /// <returns></returns>
        public override Boolean SetProcessValues(params Double[] processValues)
        {
            // 处理传感器输出量
            if (SensorRawVar != null)
                TVar.SetValue(SensorRawVar, processValues[0], InnerRange.Unit);

            if (SensorTrimmedVar != null)
                TVar.SetValue(SensorTrimmedVar, processValues[1], InnerRange.Unit);


            // 主标签
            double rawPVValue = processValues[1];

            int digits = 0;
            // Resistance resolution is picked from _InnerRangeInfo using the trimmed value.
            int decimals = GetDynamicDecimals(rawPVValue, ElectricUnit.ohm, out digits);
            TVar.SetDigits(SensorRawVar, digits, decimals);
            TVar.SetDigits(SensorTrimmedVar, digits, decimals);

            // 在传感器锁开启的情况下，显示 NaN
            if (invalidSensorLockOpen)
            {
                double nan = Double.NaN;
                TVar.SetValue(SensorTrimmedVar, nan, InnerRange.Unit);

                
                TVar.SetValue(ScaledVar, nan, ScaledVar.Unit);

                IsOverRange = false;
                IsOverRangeAlarm = false;

                TriggerOnTaredVarChanged(TaredVar);
                TriggerOnProcessValueChanged();

                return true;
            }


            // 判断传感器值是否超界
            if (SensorTrimmedVar.Value > InnerRange.UrvLimit || SensorTrimmedVar.Value < InnerRange.LrvLimit)
            {
                // NaN here becomes a value that cannot be a temperature; for a resistance display,
                // infinity keeps the direction of the overload.
                if (Sensor.IsTemperatureConvertible)
                {
                    /// 可转换温度情况下，超界时显示 NaN
                    rawPVValue = Double.NaN;
                }
                else
                {
                    /// 不能转换为温度时，直接显示 Infinity 或 -Infinity
                    rawPVValue = (SensorTrimmedVar.Value > InnerRange.UrvLimit) ? Double.PositiveInfinity : Double.NegativeInfinity;
                }

                // 传感器过载
                IsOverRange = true;

                // 过载告警变化引发事件
                if (IsOverRangeAlarm)
                {
                    IsOverRangeAlarm = false;
                    TriggerOnOverrangeChanged(true);
                }
                else
                    IsOverRangeAlarm = false;
                
                // 判断是 小于Lmin 还是 大于Umax
                _isOhmOverRange = (Byte)(SensorTrimmedVar.Value < InnerRange.LrvLimit ? 1 : 2);


                /// Fcc 部分
                TXferFunction tf = TXferFunc;
                // TXferFunc still runs here, so it receives NaN or infinity.
                if (tf != null)
                    rawPVValue = tf.GetNominalOutput(rawPVValue);
                TVar.SetValue(ScaledVar, rawPVValue, ScaledVar.Unit);
            }
            else
            {
                // 如果可转换，则转换为温度值
                if (Sensor.IsTemperatureConvertible) 
                {
                    // ConvertToTemperature yields Celsius, which is then converted to the
                    // channel's display unit.
                    rawPVValue = Sensor.ConvertToTemperature(rawPVValue);
                    rawPVValue = Unit.Convert(rawPVValue, TemperatureUnit.C, this.Unit);
                }

                // Resets the overload marker so SVText shows the number again.
                _isOhmOverRange = 0;

                // 配置温度可测范围，当 Min=0 但是超界 5 度时，显示过载
                IsOverRange = rawPVValue > Range.UrvLimit + 5;
                // Over-range is flagged only when the value exceeds the display range's upper
                // limit by more than 5 units, e.g. UrvLimit 850 flags 855.1 but not 855.
                IsOverRangeAlarm = rawPVValue > Range.UrvLimit + 5;

                /// Filtered 部分
                if (Filter.IsRunning)
                    rawPVValue = Filter.GetFilterResult(rawPVValue, Range.Span);

                // Filtered Var
                TVar.SetValue(FilterVar, rawPVValue, Unit);

                /// Tared 部分
                if (TareFunc.IsRunning)
                    rawPVValue = TareFunc.GetTaredValue(rawPVValue, Unit);

                // Tared Var
                TVar.SetValue(TaredVar, rawPVValue, Unit);

                /// Ftc 部分
                TXferFunction tf = TXferFunc;
                if(tf != null) 
                    rawPVValue = tf.GetNominalOutput(rawPVValue);

                // Scaled Var
                TVar.SetValue(ScaledVar, rawPVValue, ScaledVar.Unit);

                // 数据统计更新
                if (DataStatisticFunc.IsRunning)
                    DataStatisticFunc.AddNewValue(ScaledVar.Value);

                // 动态显示分辨率
                if (!Sensor.IsTemperatureConvertible)
                {
                    int dig, dec = GetDynamicDecimals(FilterVar, out dig);

                    TVar.SetDigits(FilterVar, dig, dec);
                    TVar.SetDigits(ScaledVar, dig, dec);
                    TVar.SetDigits(TaredVar, dig, dec);
                }
            }
            // 引发事件
            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();

            return true;
        }

        protected int GetDynamicDecimals(TVar var, out int digits)
        {
            // Uses the variable's own value and unit.
            return GetDynamicDecimals(var.Value, var.Unit, out digits);       
        }

        /// <summary>
        /// 动态获取位数
        /// </summary>
        /// <param name="valueInDisplayUnit"></param>
        /// <param name="displayUnit"></param>
        /// <param name="digits"></param>
        /// <returns></returns>
        protected int GetDynamicDecimals(Double valueInDisplayUnit, Unit displayUnit, out int digits)
        {
            ElectricUnit elecUnit = displayUnit as ElectricUnit;
            digits = 7;

            // NaN, infinity or a non-electrical unit give 7 digits and 0 decimals.
            if (Double.IsNaN(valueInDisplayUnit) || Double.IsInfinity(valueInDisplayUnit) || elecUnit == null)
                return 0;

            int decimals = 0;
            RangeInfo[] ris = _InnerRangeInfo;
            // For ohm units the first entry whose Urv exceeds the value decides; a value at or
            // above every Urv, or another electrical unit, falls to the last entry.
            if (elecUnit.Reference == ElectricUnit.ohm)
            {
                for (decimals = 0; decimals < ris.Length; decimals++)
                {
                    if (valueInDisplayUnit < ris[decimals].Urv)
                    {
                        digits = ris[decimals].Digits;
                        return ris[decimals].Decimals;
                    }
                }
            }

            digits = ris[ris.Length - 1].Digits;
            return ris[ris.Length - 1].Decimals;
        }

        /// <summary>
        /// 配置发生个变化
        /// </summary>
        /// <param name="currentConfig"></param>
        /// <param name="preConfig"></param>
        /// <param name="noSave"></param>
        internal override void OnConfigChanged(SensorConfig currentConfig, SensorConfig preConfig, Boolean noSave)
        {
            RTDConfig newConfig = currentConfig as RTDConfig;
            RTDConfig oldConfig = preConfig as RTDConfig;

            // Both configs must be RTDConfig; otherwise nothing changes and no event fires.
            if (newConfig == null || oldConfig == null) 
                return;

            // 在旧探头能转换成温度情况，缓存
            if (preConfig.Sensor != currentConfig.Sensor
                && RTD.GetRTDByName(preConfig.Sensor.Name, true) != null)
            {
                preSensor = preConfig.Sensor;
            }

            // 探头相关
            Sensor = currentConfig.Sensor;

            // 初始化内部量程
            Unit u = Units.GetUnitById(Sensor.ElectricalUnitId);
            // Same inner-range rule as the constructor, so a later reading is checked against the
            // new sensor's limits.
            InnerRange = new TRange(null, 6, Sensor.EMin, Sensor.EMax, u, String.Empty,
                ChannelOverRangeLimitConfig.TM_RTD_LRV, Sensor.EMax > 410 ? ChannelOverRangeLimitConfig.TM_RTD4K_URV : ChannelOverRangeLimitConfig.TM_RTD400_URV);

            TVar.SetDigits(SensorRawVar, InnerRange.Digits, InnerRange.Decimals);
            TVar.SetDigits(SensorTrimmedVar, InnerRange.Digits, InnerRange.Decimals);


            // 相应量程、单位，数据小数位发生变化
            bool oldIsConvertible = preConfig.Sensor.IsTemperatureConvertible;
            // A convertible sensor uses a temperature range converted to the config's unit;
            // otherwise the range is the electrical span and the vars take the channel's current
            // unit.
            if (Sensor.IsTemperatureConvertible)
            {
                // 可转换时，以温度为准
                TemperatureUnit unit = (TemperatureUnit)Units.GetUnitById(Sensor.TemperatureUnitId);
                Range = new TRange(null, 6, Sensor.TMin, Sensor.TMax, unit, String.Empty,
                    Sensor.TMin,
                    Sensor.TMax);
                
                TRange.SetUnit(Range, currentConfig.TUnit);
                TRange.SetDigits(Range, (Int32)TextConverter.Integerbits((Int64)Math.Max(Math.Abs(Range.LRV), Math.Abs(Range.URV))) + currentConfig.DecimalsForSensor);

                TVar.SetUnit(FilterVar, TUnit, Digits, Decimals);
                TVar.SetUnit(TaredVar, TUnit, Digits, Decimals);
                TVar.SetUnit(ScaledVar, TUnit, Digits, Decimals);
            }
            else
            {
                // 不可转换时，以电阻为准
                Range = new TRange(null, 6, Sensor.EMin, Sensor.EMax, u, String.Empty,
                    Sensor.EMin,
                    Sensor.EMax);

                TVar.SetUnit(FilterVar, Unit, Digits, Decimals);
                TVar.SetUnit(TaredVar, Unit, Digits, Decimals);
                TVar.SetUnit(ScaledVar, Unit, Digits, Decimals);
            }

            // Channel functions are reset because their stored state belongs to the old sensor or
            // unit.
            ResetChannelFunctions(true, true);
            
            // 记录保存
            if (!noSave)
            {
                // Saving also records that the channel slot now holds an RTD function.
                if (FunctionType == FunctionType.M1_RTD)
                {
                    TMChannelProfile.MRTD1Config = (RTDConfig)currentConfig;
                    TMChannelProfile.MChannel1Type = FunctionType.M1_RTD;
                }
                else
                {
                    TMChannelProfile.MRTD2Config = (RTDConfig)currentConfig;
                    TMChannelProfile.MChannel2Type = FunctionType.M2_RTD;
                }
            }            

            // 检查通道是否被锁定
            RefreshChannelLockInfo();

            TriggerOnChannelConfigChanged(currentConfig);
        }


        public static Byte GetItemCode(FunctionType type)
        {
            switch (type)
            {
                case FunctionType.M1_RTD:
                    return 2;

                case FunctionType.M2_RTD:
                    return 5;
            }
            // Any type other than the two RTD types returns 255.
            return Byte.MaxValue;
        }

        #endregion

        #region Zero

        public override bool ZeroEnable
        {
            get
            {
                // Zeroing is offered only when the channel shows resistance.
                return !Sensor.IsTemperatureConvertible;
            }
        }

        public override Boolean Zero()
        {
            // 零点偏移为 0.4 度
            if (Math.Abs(SensorTrimmedVar.Value) > 0.4)
                return false;

            // Channel numbers 1 and 2 here are device channel numbers, not the item codes 2 and 5.
            Byte channel = FunctionType == FunctionType.M1_RTD ? (Byte)1 : (Byte)2;
            return Temperature.Commands.Zero(channel, false);            
        }

        public override Boolean CancelZero()
        {
            Byte channel = FunctionType == FunctionType.M1_RTD ? (Byte)1 : (Byte)2;
            // The same command with true cancels the zero.
            return Temperature.Commands.Zero(channel, true);  
        }


        #endregion

        /// <summary>
        /// Resolution bands for resistance display, searched in order by GetDynamicDecimals, so
        /// entries must be sorted by Urv.
        /// </summary>
        private static RangeInfo[] _InnerRangeInfo = new RangeInfo[]
            { new RangeInfo(0, 20, 7, 4),
            new RangeInfo(20, 400, 7, 4)};

        public override Boolean RefreshChannelLockInfo()
        {
            bool oldLockStatus = invalidSensorLockOpen;

            // The lock opens only when a smart RTD is online, reference sensor info exists,
            // channel locking is enabled and the sensor's serial number fails the check for this
            // channel (1 or 2).
            invalidSensorLockOpen = SmartRtdOnline && SmartRefSensorInfo != null && 
                ChannelLockConfig.Entity.ChannelLockEnable &&
                !ChannelLockConfig.Entity.CheckSensorSNValid((Byte)(FunctionType == FunctionType.M1_RTD ? 1 : 2), Sensor.Sn);

            // The event fires only on a state change; the method returns true regardless.
            if(invalidSensorLockOpen != oldLockStatus) 
                TriggerInvalidSensorLoginEvent(invalidSensorLockOpen);


            return true;
        }
    }
}
