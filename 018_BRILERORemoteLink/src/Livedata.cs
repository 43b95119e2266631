/*
 * Defines protobuf shapes for live channel readings and builds each one from the matching
 * measuring channel. A common base carries the channel type and online state. The sensor,
 * thermocouple, pressure and humidity types add a range text and a primary value, plus, depending
 * on kind, a raw reading, cold-junction data, stability or a unit name. Every reading is copied
 * field by field into a value holder of value, unit id, decimals and digits, so the snapshot no
 * longer follows the live channel after construction. Subtypes are registered through ProtoInclude
 * tags on their parent, so a base-typed field is written and read back as its concrete kind.
 */
using ProtoBuf;
using BRILERO.Core;
using BRILERO.Core.Power;
using BRILERO.Module.Base;
using BRILERO.Module.ExternalModules;
using BRILERO.Module.Temperature;
using BRILERO.Module.Common;
using BRILERO.Module.BaseChannels;
using SelreFen.Application.Core;
using BRILERO.Module.Temperature.Channels;

namespace BRILERO.RemoteLink
{
    /// <summary>
    /// 通道信息基类, 排除部分实时数据无任何用处的属性,并简化结构.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(3, typeof(LDSensor_Channel))]
    [ProtoInclude(4, typeof(LDPressure_Channel))]
    [ProtoInclude(5, typeof(LDHumidity_Channel))]
    public class LDBaseChannel
    {
        /// <summary>
        /// The subtype tags 3, 4 and 5 on this class sit beside member tags 1 and 2. protobuf-net
        /// needs these numbers to be distinct within one class, so any new base member must avoid 3
        /// to 5.
        /// </summary>
        private FunctionType _channelType;
        /// <summary>
        /// 通道类型
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public FunctionType ChannelType
        {
            get { return _channelType; }
            set { _channelType = value; }
        }

        private bool _enable;
        /// <summary>
        /// 通道是否启用
        /// </summary>
        [ProtoMember(2)]
        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        /// <summary>
        /// The parameterless constructor lets protobuf-net create the object before it fills the
        /// members during deserialization.
        /// </summary>
        public LDBaseChannel()
        { 
        }

        public LDBaseChannel(BaseChannel channel)
        {
            // A null channel leaves ChannelType at the enum default and Enable false.
            if (channel != null)
            {
                ChannelType = channel.FunctionType;
                // Enable mirrors the channel's IsOnline state.
                Enable = channel.IsOnline;
            }
        }
    }

    /// <summary>
    /// 数值封装
    /// </summary>
    [ProtoContract]
    public class LDValue
    {
        private double _value;
        /// <summary>
        /// 带小数位的数值
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        private int _unitId;
        /// <summary>
        /// 单位ID
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public int UnitId
        {
            get { return _unitId; }
            set { _unitId = value; }
        }

        private int _value_Decimal;
        /// <summary>
        /// 小数位数
        /// </summary>
        [ProtoMember(3, IsRequired = true)]
        public int Value_Decimal
        {
            get { return _value_Decimal; }
            set { _value_Decimal = value; }
        }

        /// <summary>
        /// Unlike the three members above, this one is not marked required. protobuf-net therefore
        /// omits it from the output when it is 0, and the reader gets the default 0 back.
        /// </summary>
        private int _digits;
        [ProtoMember(4)]
        public int Digits
        {
            get { return _digits; }
            set { _digits = value; }
        }
    }

    /// <summary>
    /// 传感器信道
    /// </summary>
    [ProtoContract]
    [ProtoInclude(6, typeof(LDTC_Channel))]
    public class LDSensor_Channel : LDBaseChannel
    {
        /// <summary>
        /// This class links the thermocouple subtype under tag 6 while its own members use tags 1
        /// to 5, so members added here must not take 6.
        /// </summary>
        private string _rangeText;
        /// <summary>
        /// 获取此传感器信道的范围描述
        /// </summary>
        [ProtoMember(1)]
        public string RangeText
        {
            get { return _rangeText; }
            set { _rangeText = value; }
        }


        private LDValue _pv;
        /// <summary>
        /// 主变量
        /// </summary>
        [ProtoMember(2)]
        public LDValue PV
        {
            get { return _pv; }
            set { _pv = value; }
        }
        
        /// <summary>
        /// 是否过量程
        /// 无: 0; 过量程: 1; 告警: 2
        /// </summary>
        private int _isOverRange;
        /// <summary>
        /// 获取一个值，指示信道是否过了量程
        /// </summary>
        [ProtoMember(3)]
        public int IsOverRange
        {
            get { return _isOverRange; }
            set { _isOverRange = value; }
        }

        private LDValue _sv;
        /// <summary>
        /// 采集值, 为电阻值
        /// </summary>
        [ProtoMember(4, IsRequired=true)]
        public LDValue SV
        {
            get { return _sv; }
            set { _sv = value; }
        }

        private bool _isSvVisible;
        /// <summary>
        /// 采集值是否可以显示
        /// </summary>
        [ProtoMember(5, IsRequired=true)]
        public bool IsSVVisible
        {
            get { return _isSvVisible; }
            set { _isSvVisible = value; }
        }


        public LDSensor_Channel()
        { 
        }

        /// <summary>
        /// Reads RangeText, PV and the over-range flags directly from the channel, so channel must
        /// be non-null for this constructor.
        /// </summary>
        public LDSensor_Channel(BaseChannel channel):base(channel)
        {
            RangeText = channel.RangeText;

            PV = new LDValue();
            PV.Value = channel.PV.Value;
            PV.UnitId = channel.PV.Unit.Id;
            PV.Value_Decimal = channel.PV.Decimals;
            PV.Digits = channel.PV.Digits;

            // Three-state code: not over range gives 0, over range with the alarm flag gives 2,
            // and over range without the alarm flag gives 1.
            IsOverRange = (channel.IsOverRange ? (channel.IsOverRangeAlarm ? 2 : 1) : 0);
        }

        /// <summary>
        /// The cast routes to the BaseChannel overload first, so PV and the range are set before
        /// the raw reading is added.
        /// </summary>
        public LDSensor_Channel(TemperatureMChannel ch)
            : this((BaseChannel)ch)
        {
            // SV is filled only when a sensor is attached and reports that it can convert
            // temperature. Otherwise IsSVVisible is false and SV stays null.
            IsSVVisible = (!(ch.Sensor == null)) && ch.Sensor.IsTemperatureConvertible;

            if (IsSVVisible)
            {
                SV = new LDValue();
                SV.Value = ch.SV.Value;
                SV.UnitId = ch.SV.Unit.Id;
                SV.Value_Decimal = ch.SV.Decimals;
                SV.Digits = ch.SV.Digits;
            }
        }
    }

    /// <summary>
    /// 热电偶信道
    /// </summary>
    [ProtoContract]
    public class LDTC_Channel : LDSensor_Channel
    {
        private CJCType _cjcType;
        [ProtoMember(1, IsRequired=true)]
        public CJCType CJCType
        {
            get { return _cjcType; }
            set { _cjcType = value; }
        }

        /// <summary>
        /// 获取该热电偶通道的在用的参考端温度
        /// </summary>
        private LDValue _cjcValue;
        [ProtoMember(2, IsRequired=true)]
        public LDValue CJCValue
        {
            get { return _cjcValue; }
            set { _cjcValue = value; }
        }

        /// <summary>
        /// Goes through the TemperatureMChannel overload, so PV, SV and IsSVVisible are already set
        /// before the cold-junction fields.
        /// </summary>
        public LDTC_Channel(TC_MChannel channel) 
            : base(channel)
        {
            // Without a cold-junction channel, CJCType keeps its enum default and CJCValue stays
            // null.
            if (channel.CjcChannel != null)
            {
                CJCType = channel.CjcChannel.CjcType;
                CJCValue = new LDValue();
                // Copies the CurrentCjc reading with its unit id, decimals and digits, in the same
                // way PV is copied.
                CJCValue.Value = channel.CjcChannel.CurrentCjc.Value;
                CJCValue.UnitId = channel.CjcChannel.CurrentCjc.Unit.Id;
                CJCValue.Value_Decimal = channel.CjcChannel.CurrentCjc.Decimals;
                CJCValue.Digits = channel.CjcChannel.CurrentCjc.Digits;
            }
        }
    }

    /// <summary>
    /// 气压通道
    /// </summary>
    [ProtoContract]
    public class LDPressure_Channel : LDBaseChannel
    {
        private string _rangeText;
        /// <summary>
        /// 获取此传感器信道的范围文本
        /// </summary>
        [ProtoMember(1)]
        public string RangeText
        {
            get { return _rangeText; }
            set { _rangeText = value; }
        }

        private LDValue _pv;
        /// <summary>
        /// 主变量
        /// </summary>
        [ProtoMember(2)]
        public LDValue PV
        {
            get { return _pv; }
            set { _pv = value; }
        }

        /// <summary>
        /// 是否过量程
        /// 无: 0; 过量程: 1; 告警: 2
        /// </summary>
        private int _isOverRange;
        /// <summary>
        /// 获取一个值，指示信道是否过了量程
        /// </summary>
        [ProtoMember(3)]
        public int IsOverRange
        {
            get { return _isOverRange; }
            set { _isOverRange = value; }
        }

        private bool _isStabled;
        /// <summary>
        /// 获取一个值，指示信道值是否已经稳定
        /// </summary>
        [ProtoMember(4)]
        public bool IsStabled
        {
            get { return _isStabled; }
            set { _isStabled = value; }
        }

        private string _pVUintName;
        [ProtoMember(5, IsRequired = true)]
        public string PVUintName
        {
            get { return _pVUintName; }
            set { _pVUintName = value; }
        }

        private PressureType _pType;
        [ProtoMember(6)]
        public PressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
        }

        public LDPressure_Channel(PressureChannel ch)
            : base(ch)
        {
            PV = new LDValue();
            PV.Value = ch.PV.Value;
            PV.UnitId = ch.PV.Unit.Id;
            PV.Digits = ch.PV.Digits;
            PV.Value_Decimal = ch.PV.Decimals;
            IsStabled = ch.Stabled;
            // The range text is the range without its unit followed directly by the unit name,
            // with no separator.
            RangeText = ch.RangeTextWithoutUnit + ch.UnitName;
            // Uses the same 0/1/2 over-range code as the sensor channel.
            IsOverRange = (ch.IsOverRange ? (ch.IsOverRangeAlarm ? 2 : 1) : 0);
            PType = ch.PType;
            PVUintName = ch.UnitName;

            // A negative unit id from the source is replaced by the fixed id 2000. PVUintName
            // still carries the channel's own unit name.
            if (PV.UnitId < 0)
            {
                PV.UnitId = 2000;
            }
        }
     }

    /// <summary>
    /// 湿度信道
    /// </summary>
    [ProtoContract]
    public class LDHumidity_Channel : LDBaseChannel
    {
        private string _rangeText;
        /// <summary>
        /// 获取此湿度信道的量程描述
        /// </summary>
        [ProtoMember(1)]
        public string RangeText
        {
            get { return _rangeText; }
            set { _rangeText = value; }
        }


        /// <summary>
        /// 主变量，这是值显示在主界面上的那个量。
        /// </summary>
        private LDValue _pv;
        /// <summary>
        /// 主变量
        /// </summary>
        [ProtoMember(2)]
        public LDValue PV
        {
            get { return _pv; }
            set { _pv = value; }
        }

        private string _pVUintName;
        [ProtoMember(3, IsRequired=true)]
        public string PVUintName
        {
            get { return _pVUintName; }
            set { _pVUintName = value; }
        }

        public LDHumidity_Channel(HumidityChannel ch)
            : base(ch)
        {
            PV = new LDValue();
            PV.Value = ch.PV.Value;
            PV.UnitId = ch.PV.Unit.Id;
            PV.Digits = ch.PV.Digits;
            PV.Value_Decimal = ch.PV.Decimals;
            // The range text is built the same way as for the pressure channel. Humidity sends no
            // over-range or stability fields.
            RangeText = ch.RangeTextWithoutUnit + ch.UnitName;

            PVUintName = ch.UnitName;
            // Applies the same negative-unit fallback to 2000 as the pressure channel.
            if (PV.UnitId<0)
            {
                PV.UnitId = 2000;
            }
        }
    }
}
