/*
 * Describes the host instrument to a remote peer as a protobuf contract of eleven fields tagged 1
 * to 11: nine strings, one date and one integer. A new instance holds only default values until
 * InitialData runs. InitialData fills the fields from the host settings, and fills the component
 * version from two registry values that GetSystemVersion reads. A separate key/range pair type,
 * which is not a protobuf contract, carries two strings that start empty and are set through its
 * constructor or properties.
 */
using System;
using ProtoBuf;

namespace BRILERO.RemoteLink
{
    /// <summary>
    /// 设备信息
    /// </summary>
    [ProtoContract]
    public class DeviceInfo
    {
        #region 信息成员

        private string category;
        /// <summary>
        /// 设备类型
        /// </summary>
        [ProtoMember(1)]
        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        private string mainVersion;
        /// <summary>
        /// 设备主版本
        /// </summary>
        [ProtoMember(2)]
        public string MainVersion
        {
            get { return mainVersion; }
            set { mainVersion = value; }
        }

        private string componentsVersion;
        /// <summary>
        /// 附加调制块的版本号
        /// </summary>
        [ProtoMember(3)]
        public string ComponentsVersion
        {
            get { return componentsVersion; }
            set { componentsVersion = value; }
        }

        private string deviceID;
        /// <summary>
        /// 设备ID
        /// </summary>
        [ProtoMember(4)]
        public string DeviceID
        {
            get { return deviceID; }
            set { deviceID = value; }
        }

        private string model;
        /// <summary>
        /// 产品型号
        /// </summary>
        [ProtoMember(5)]
        public string Model
        {
            get { return model; }
            set { model = value; }
        }

        private string sN;
        [ProtoMember(6)]
        public string SN
        {
            get { return sN; }
            set { sN = value; }
        }

        private string range;
        [ProtoMember(7)]
        public string Range
        {
            get { return range; }
            set { range = value; }
        }

        private string name;
        [ProtoMember(8)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string manufactureName;
        /// <summary>
        /// 制造者名称
        /// </summary>
        [ProtoMember(9)]
        public string ManufactureName
        {
            get { return manufactureName; }
            set { manufactureName = value; }
        }

        private DateTime manufactureDate;
        /// <summary>
        /// 制造日期
        /// </summary>
        [ProtoMember(10)]
        public DateTime ManufactureDate
        {
            get { return manufactureDate; }
            set { manufactureDate = value; }
        }

        private int controllerType;
        [ProtoMember(11)]
        public int ControllerType
        {
            get { return controllerType; }
            set { controllerType = value; }
        }


        #endregion

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitialData()
        {
            #region 仪表信息
            // DeviceID and SN both take the host serial number, so after InitialData the two
            // fields carry the same value.
            DeviceID = BRILERO.Core.Settings.BRILEROHost.SerialNumber;
            Model = BRILERO.Core.Settings.BRILEROHost.Model;
            Range = string.Empty;
            SN = BRILERO.Core.Settings.BRILEROHost.SerialNumber;
            Name = "";
            ManufactureName = "";
            // DateTime.MinValue leaves the manufacture date effectively unset, and Range, Name and
            // ManufactureName are likewise sent empty.
            ManufactureDate = DateTime.MinValue;
            // The humidity option is encoded as an integer flag: 1 when humidity is enabled on the
            // host, otherwise 0.
            ControllerType = BRILERO.Core.Settings.BRILEROHost.HumidityEnable ? 1 : 0;
            #endregion

            string flashroadSoftVer;
            string boardVer;
            // The bool result is not used. On failure the out strings keep whatever they held by
            // then, so the component version becomes partly or fully empty text.
            GetSystemVersion(out flashroadSoftVer, out boardVer);
            // Joins kernel and board versions with a semicolon. For example, kernel "A" and board
            // "B" give "A;B", and two failed reads give ";".
            ComponentsVersion = string.Format("{0};{1}", flashroadSoftVer, boardVer);

            Category = "BRILERO";
            MainVersion = BRILERO.Core.Settings.BRILEROHost.AppVersion.ToString();//版本编号   
        }

        /// <summary>
        /// 取系统组件信息
        /// </summary>
        private bool GetSystemVersion(out string softVer, out string hardVer)
        {
            // Both outputs are set to empty first, so they have a defined value even when a
            // registry read throws before assigning them.
            softVer = string.Empty;
            hardVer = string.Empty;
            try
            {
                // Registry.GetValue returns null when the key itself is missing, and ToString on
                // that throws, which the catch turns into false. A missing value name instead
                // yields the "" default. If only the board read fails, the kernel version is
                // already assigned and is kept.
                softVer = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Ident", "KernelVersion", "").ToString();
                hardVer = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Ident", "BoardVersion", "").ToString();
            }
            catch
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Pairs a key with a range string. Both default to empty, and the constructor overwrites them
    /// with its arguments as given, null included.
    /// </summary>
    public class RangeInfo
    {
        private string _key = string.Empty;
        /// <summary>
        /// 键
        /// </summary>
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        private string _range = string.Empty;
        /// <summary>
        /// 量程
        /// </summary>
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }


        public RangeInfo(string key, string range)
        {
            _key = key;
            _range = range;
        }

    }
}
