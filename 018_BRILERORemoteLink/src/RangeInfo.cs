/*
 * Captures one live snapshot of the instrument when it is constructed: protocol version, serial
 * number, humidity and pressure options, atmospheric pressure, battery state and four channel
 * slots. All values are read from global singleton entities inside this constructor and the
 * battery holder's constructor. A fresh instance is therefore needed for each new reading, and
 * those entities must already exist. Each channel slot is built from an on/off flag plus a channel
 * object, which is null when its module is offline.
 */
using System;
using ProtoBuf;
using SelreFen.Formulae;
using SelreFen.Application.Core;
using BRILERO.Module;
using BRILERO.Module.BaseChannels;

namespace BRILERO.RemoteLink
{
    /// <summary>
    /// The members are tagged 1 to 10 in declaration order. The wire format depends on these
    /// numbers, not on the property names.
    /// </summary>
    [ProtoContract]
    public class Livedata
    {
        #region 状态
        private string _version;
        /// <summary>
        /// 协议版本
        /// </summary>
        [ProtoMember(1)]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        private string _deviceID;
        /// <summary>
        /// 设备编号
        /// </summary>
        [ProtoMember(2)]
        public string DeviceID
        {
            get { return _deviceID; }
            set { _deviceID = value; }
        }

        private bool _humiditySupport;
        /// <summary>
        /// 是否支持湿度
        /// </summary>
        [ProtoMember(3)]
        public bool HumiditySupport
        {
            get { return _humiditySupport; }
            set { _humiditySupport = value; }
        }

        private bool _pressureSupport;
        /// <summary>
        /// 是否支持气压
        /// </summary>
        [ProtoMember(4)]
        public bool PressureSupport
        {
            get { return _pressureSupport; }
            set { _pressureSupport = value; }
        }

        private LivedataChannel _tmCH1;
        [ProtoMember(5)]
        public LivedataChannel TM_CH1
        {
            get { return _tmCH1; }
            set { _tmCH1 = value; }
        }

        private LivedataChannel _tmCH2;
        [ProtoMember(6)]
        public LivedataChannel TM_CH2
        {
            get { return _tmCH2; }
            set { _tmCH2 = value; }
        }

        private LivedataChannel _externalA;
        [ProtoMember(7)]
        public LivedataChannel ExternalA
        {
            get { return _externalA; }
            set { _externalA = value; }
        }

        private LivedataChannel _externalB;
        [ProtoMember(8)]
        public LivedataChannel ExternalB
        {
            get { return _externalB; }
            set { _externalB = value; }
        }

        private LDValue _atmosphere;
        [ProtoMember(9)]
        public LDValue Atmosphere
        {
            get { return _atmosphere; }
            set { _atmosphere = value; }
        }

        private PowerInfoData _powInfo;
        /// <summary>
        /// 电池芯情况
        /// </summary>
        [ProtoMember(10)]
        public PowerInfoData PowInfo
        {
            get { return _powInfo; }
            set { _powInfo = value; }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 构造
        /// </summary>
        public Livedata()
        {
            // The protocol version is a fixed string written into every snapshot, separate from
            // the application version.
            Version = "1.0.0";
            DeviceID = BRILERO.Core.Settings.BRILEROHost.SerialNumber;
            HumiditySupport = BRILERO.Core.Settings.BRILEROHost.HumidityEnable;
            PressureSupport = BRILERO.Core.Settings.BRILEROHost.PressureEnable;

            //大气压通道
            Atmosphere = new LDValue();
            // The atmospheric reading is copied from the barometric module's PV regardless of
            // PressureSupport.
            Atmosphere.Value = Module.ExternalModules.BMP.Entity.PV.Value;
            Atmosphere.UnitId = Module.ExternalModules.BMP.Entity.PV.Unit.Id;
            Atmosphere.Value_Decimal = Module.ExternalModules.BMP.Entity.PV.Decimals;
            Atmosphere.Digits = Module.ExternalModules.BMP.Entity.PV.Digits;

            // 电池情况
            PowInfo = new PowerInfoData();

            #region 温度通道
            // When the temperature module is offline, both slots get a false flag and a null
            // channel, whatever their closed state is.
            if (Module.Temperature.Temperature.Entity.IsOnline)
            {
                // The flag is the inverse of the channel manager's closed state. A closed channel
                // is therefore sent as disabled, while its current channel object is still passed.
                TM_CH1 = new LivedataChannel((!UI.Base.ChannelManager.Entity.Ch1Closed), Module.Temperature.Temperature.Entity.CurrentMChannel1);
                TM_CH2 = new LivedataChannel((!UI.Base.ChannelManager.Entity.Ch2Closed), Module.Temperature.Temperature.Entity.CurrentMChannel2);
            }
            else
            {
                TM_CH1 = new LivedataChannel(false, null);
                TM_CH2 = new LivedataChannel(false, null);
            }
            #endregion

            #region 外部模块通道A
            if (Module.ExternalModules.ExternalModules.Entity.ExtAOnline)
            {
                // Slot A prefers the humidity module: ExtHA is used if it is online, and otherwise
                // ExtPA is passed without an online check of its own.
                BaseChannel ch = Module.ExternalModules.ExternalModules.Entity.ExtHA.IsOnline ? (BaseChannel)Module.ExternalModules.ExternalModules.Entity.ExtHA : Module.ExternalModules.ExternalModules.Entity.ExtPA;
                // The flag is true on this branch, so ExtAOnline is the only gate for slot A.
                ExternalA = new LivedataChannel(true, ch);
            }
            else
            {
                ExternalA = new LivedataChannel(false, null);
            }
            #endregion

            #region 外部模块通道B
            if (Module.ExternalModules.ExternalModules.Entity.ExtBOnline)
            {
                // Slot B follows the same rule with ExtHB and ExtPB, gated by ExtBOnline.
                BaseChannel ch = Module.ExternalModules.ExternalModules.Entity.ExtHB.IsOnline ? (BaseChannel)Module.ExternalModules.ExternalModules.Entity.ExtHB : Module.ExternalModules.ExternalModules.Entity.ExtPB;
                ExternalB = new LivedataChannel(true, ch);
            }
            else
            {
                ExternalB = new LivedataChannel(false, null);
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// 电池情况
    /// </summary>
    [ProtoContract]
    public class PowerInfoData
    {
        private int _status;
        /// <summary>
        /// 状态：
        /// 0 不在线
        /// 1 在线
        /// </summary>
        [ProtoMember(1)]
        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }

        private byte _value;
        /// <summary>
        /// 电量
        /// </summary>
        [ProtoMember(2)]
        public byte Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerInfoData"/> class.
        /// </summary>
        public PowerInfoData()
        {
            // Status encodes battery presence as 1 or 0, and Value stores the reported life
            // percent as a byte.
            Status = Core.Power.PowerManager.BatteryInfo.IsBatteryOnline ? 1 : 0;
            Value = Core.Power.PowerManager.BatteryInfo.LifePercent;
        }
    }
}
