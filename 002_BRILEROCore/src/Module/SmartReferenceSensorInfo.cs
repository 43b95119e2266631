/*
 * Holds the calibration record of a reference temperature sensor and converts it to and from a
 * fixed big-endian byte layout guarded by a checksum. GetDatagramWithoutCRC serializes the fields
 * into a 129-byte version 1 body, Datagram puts the 4-byte CheckCrc sum of that body in front of
 * it, and VersionGram supplies the 2-byte version separately. Reading goes the other way. The
 * public TryParse reads the version at the start of a buffer and looks up its StorageInfo in
 * VersionsInfo to jump 16 bytes ahead to the CRC. The private TryParse then decodes the fields and
 * accepts them only if serializing them again reproduces the stored checksum. Parse skips the
 * version header and expects index to point straight at the CRC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.CRC;

namespace BRILERO.Core.Module
{
    /// <summary>
    /// 包
    /// {
    ///     版本：ushort
    ///     数据方式
    ///     {
    ///         将数据序列化为字节流
    ///     }
    /// }
    /// 整数采用网络字节序(高位在前、大端字节序)
    /// </summary>
    public class SmartReferenceSensorInfo
    {
        /// <summary>
        /// Passed to every IBitConverter call so that all multi-byte values are written and read
        /// high byte first. Changing it alters the layout in both directions, so data written
        /// before the change would decode to different values.
        /// </summary>
        const bool IsLittleEndian = false;

        /// <summary>
        /// 获取当前版本
        /// </summary>
        public static ushort CurrentVersion = 1;

        /// <summary>
        /// Each instance takes CurrentVersion when it is constructed, including the instances
        /// created inside TryParse. Datagram and GetDatagramWithoutCRC both produce an empty array
        /// for any version other than 1.
        /// </summary>
        ushort version = CurrentVersion;
        /// <summary>
        /// 获取、设置版本
        /// </summary>
        public ushort Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// The default 0x10 equals the FirstPartIndex of the version 1 StorageInfo, which is the
        /// offset of the CRC after the version header.
        /// </summary>
        int address = 0x10;
        /// <summary>
        /// 获取、设置数据开始地址
        /// </summary>
        public int Address
        {
            get { return address; }
            set { address = value; }
        }

        byte sensorType = new byte();
        /// <summary>
        /// 获取、设置传感器类型
        /// </summary>
        public byte SensorType
        {
            get { return sensorType; }
            set { sensorType = value; }
        }


        string name = string.Empty;
        /// <summary>
        /// 获取、设置传感器名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        string sn = string.Empty;
        /// <summary>
        /// 获取、设置传感器序列号
        /// </summary>
        public string SN
        {
            get { return sn; }
            set { sn = value; }
        }


        string note = string.Empty;
        /// <summary>
        /// 获取、设置传感器备注
        /// </summary>
        public string Note
        {
            get { return note; }
            set { note = value; }
        }


        DateTimeEx date = new DateTimeEx();
        /// <summary>
        /// 获取、设置传感器校准日期
        /// </summary>
        public DateTimeEx Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Defaults to 365 days and is serialized as an unsigned 16-bit value right after the
        /// calibration date.
        /// </summary>
        ushort _indateDays = 365;
        /// <summary>
        /// 获取、设置有效天数
        /// </summary>
        public ushort IndateDays
        {
            get { return _indateDays; }
            set { _indateDays = value; }
        }

        double r0 = 0;
        /// <summary>
        /// 获取、设置传感器R0（Rtp）
        /// </summary>
        public double R0_Rtp
        {
            get { return r0; }
            set { r0 = value; }
        }

        double a = 0;
        /// <summary>
        /// 获取、设置传感器A
        /// </summary>
        public double A
        {
            get { return a; }
            set { a = value; }
        }

        double b = 0;
        /// <summary>
        /// 获取、设置传感器B
        /// </summary>
        public double B
        {
            get { return b; }
            set { b = value; }
        }

        double c = 0;
        /// <summary>
        /// 获取、设置传感器C
        /// </summary>
        public double C
        {
            get { return c; }
            set { c = value; }
        }

        double d = 0;
        /// <summary>
        /// 获取、设置传感器D
        /// </summary>
        public double D
        {
            get { return d; }
            set { d = value; }
        }

        double a4 = 0;
        /// <summary>
        /// 获取、设置传感器A'
        /// </summary>
        public double A4
        {
            get { return a4; }
            set { a4 = value; }
        }

        double b4 = 0;
        /// <summary>
        /// 获取、设置传感器B'
        /// </summary>
        public double B4
        {
            get { return b4; }
            set { b4 = value; }
        }

        double w660_323 = 0;
        /// <summary>
        /// 获取、设置传感器WI00'
        /// </summary>
        public double W660_323
        {
            get { return w660_323; }
            set { w660_323 = value; }
        }

        /// <summary>
        /// TMin and TMax are serialized as 4-byte floats, while R0_Rtp through W660_323 are 8-byte
        /// doubles.
        /// </summary>
        float tMin = 0;
        /// <summary>
        /// 获取、设置校准温度最小值
        /// </summary>
        public float TMin
        {
            get { return tMin; }
            set { tMin = value; }
        }

        float tMax = 0;
        /// <summary>
        /// 获取、设置校准温度最大值
        /// </summary>
        public float TMax
        {
            get { return tMax; }
            set { tMax = value; }
        }

        /// <summary>
        /// LRType and HRType are the last two bytes of the version 1 body.
        /// </summary>
        byte lrType = 0;
        /// <summary>
        /// 获取、设置校准方式-拟合正负季
        /// </summary>
        public byte LRType
        {
            get { return lrType; }
            set { lrType = value; }
        }

        byte hrType = 0;
        /// <summary>
        /// 获取、设置校准方式-拟合正负季
        /// </summary>
        public byte HRType
        {
            get { return hrType; }
            set { hrType = value; }
        }

        /// <summary>
        /// TryParse fills this with the checksum read from the data. Datagram does not use this
        /// value; it recomputes the checksum from the current fields.
        /// </summary>
        uint crcCode = 0;
        /// <summary>
        /// 获取、设置CRC校验码
        /// </summary>
        public uint CRCCode
        {
            get { return crcCode; }
            set { crcCode = value; }
        }

        /// <summary>
        /// 获取版本数据业务体
        /// </summary>
        public byte[] VersionGram
        {
            get
            {
                // Two bytes, high byte first; for example, version 1 gives 00 01.
                return IBitConverter.GetBytes(Version, IsLittleEndian);
            }
        }

        /// <summary>
        /// 获取数据业务体
        /// </summary>
        public byte[] Datagram
        {
            get 
            {
                List<Byte> buffer = new List<byte>();
                switch (Version)
                {
                    case 1:
                        // The checksum covers only the body and is placed in front of it, giving 4
                        // + 129 = 133 bytes in the same order the private TryParse reads back.
                        byte[] business = GetDatagramWithoutCRC();
                        //计算CRC
                        uint crc = CheckCrc(business);
                        buffer.AddRange(IBitConverter.GetBytes(crc, IsLittleEndian));
                        buffer.AddRange(business);
                        break;
                }
                // Empty for any version that has no case here.
                return buffer.ToArray(); 
            }
        }

        /// <summary>
        /// 获取业务体数据（不包括CRC码）
        /// </summary>
        public byte[] GetDatagramWithoutCRC()
        {
            List<Byte> buffer = new List<byte>();

            switch (Version)
            {
                // Body order (129 bytes): type 1, name 16, serial 16, year 2, month 1, day 1,
                // valid days 2, note 16, TMin and TMax 4 each, eight doubles 64, LRType 1, HRType
                // 1.
                case 1:
                    buffer.Add(SensorType);
                    // Text fields use fixed 16-byte slots. Up to 16 UTF-8 bytes are copied and the
                    // rest stays zero, so Name "AB12" gives 4 bytes plus 12 zero bytes, and a
                    // longer name is cut off at 16 bytes.
                    byte[] bName = new byte[16];
                    byte[] bts_Name = Encoding.UTF8.GetBytes(Name);
                    Array.Copy(bts_Name, 0, bName, 0, Math.Min(bName.Length, bts_Name.Length));
                    buffer.AddRange(bName);
                    byte[] bSN = new byte[16];
                    byte[] bts_SN = Encoding.UTF8.GetBytes(SN);
                    Array.Copy(bts_SN, 0, bSN, 0, Math.Min(bSN.Length, bts_SN.Length));
                    buffer.AddRange(bSN);
                    // Year is cast to a signed 16-bit value and month and day to single bytes,
                    // matching the offsets 37, 39 and 40 read in TryParse.
                    buffer.AddRange(IBitConverter.GetBytes((Int16)Date.Year, IsLittleEndian));
                    buffer.Add((Byte)Date.Month);
                    buffer.Add((Byte)Date.Day);
                    buffer.AddRange(IBitConverter.GetBytes(IndateDays, IsLittleEndian));
                    byte[] bNote = new byte[16];
                    byte[] bts_Note = Encoding.UTF8.GetBytes(Note);
                    Array.Copy(bts_Note, 0, bNote, 0, Math.Min(bNote.Length, bts_Note.Length));
                    buffer.AddRange(bNote);
                    buffer.AddRange(IBitConverter.GetBytes(TMin, IsLittleEndian));
                    buffer.AddRange(IBitConverter.GetBytes(TMax, IsLittleEndian));
                    buffer.AddRange(IBitConverter.GetBytes(R0_Rtp, IsLittleEndian));
                    buffer.AddRange(IBitConverter.GetBytes(A, IsLittleEndian));
                    buffer.AddRange(IBitConverter.GetBytes(B, IsLittleEndian));
                    buffer.AddRange(IBitConverter.GetBytes(C, IsLittleEndian));
                    buffer.AddRange(IBitConverter.GetBytes(D, IsLittleEndian));
                    buffer.AddRange(IBitConverter.GetBytes(A4, IsLittleEndian));
                    buffer.AddRange(IBitConverter.GetBytes(B4, IsLittleEndian));
                    buffer.AddRange(IBitConverter.GetBytes(W660_323, IsLittleEndian));
                    buffer.Add(LRType);
                    buffer.Add(HRType);
                    break;
            }

            return buffer.ToArray();
        }

        /// <summary>
        /// 计算CRC校验码
        /// </summary>
        public static uint CheckCrc(byte[] datas)
        {
            // Uses the Sum coding of CRCEntity; the result is cast to a 32-bit unsigned value to
            // fill the 4-byte CRC field.
            CRCEntity crc = new CRCEntity(CRCCoding.Sum);
            return (UInt32)crc.Sum(datas);
        }

        /// <summary>
        /// 解析
        /// </summary>
        public static SmartReferenceSensorInfo Parse(byte[] data, int index)
        {
            // Calls the private overload with version 1 directly, so index must point at the CRC
            // field and not at the version header. Returns null on any failure.
            SmartReferenceSensorInfo sensor;
            if (TryParse(data, index, 1, out sensor))
                return sensor;
            else
                return null;
        }

        public static bool TryParse(byte[] data, int index, out SmartReferenceSensorInfo sensorInfo)
        {
            sensorInfo = null;
            // Null data or an index past the end returns false without reading anything.
            if (data != null && index < data.Length)
            {
                UInt16 ver = IBitConverter.ToUInt16(data, index, IsLittleEndian);
                // Unknown versions are rejected; version 1 is the only entry the static
                // constructor registers.
                if (VersionsInfo.Keys.Contains(ver))
                {
                    // Skips the header. For version 1, FirstPartIndex is 0x10, so a record whose
                    // version sits at offset 0 has its CRC at offset 16.
                    int i = index + VersionsInfo[ver].FirstPartIndex;
                    return TryParse(data, i, ver, out sensorInfo);
                }
            }
            return false;
        }

        private static bool TryParse(byte[] data, int index, ushort version, out SmartReferenceSensorInfo sensorInfo)
        {
            sensorInfo = null;
            // Compares the whole array length with TotalLength (227 for version 1) rather than the
            // bytes remaining after index. Reads beyond the end are caught below and return false.
            if (data.Length >= VersionsInfo[version].TotalLength)
            {
                switch (version)
                {
                    case 1:
                        try
                        {
                            sensorInfo = new SmartReferenceSensorInfo();
                            // Offsets are relative to the CRC: CRC 0–3, type 4, name 5–20, serial
                            // 21–36, year 37–38, month 39, day 40, valid days 41–42, note 43–58,
                            // TMin 59, TMax 63, doubles 67–130, LRType 131, HRType 132.
                            sensorInfo.CRCCode = IBitConverter.ToUInt32(data, index, IsLittleEndian);
                            sensorInfo.SensorType = data[index + 4];
                            // Only sensor types 1 and 2 are accepted. Any other byte fails the
                            // parse before the remaining fields are read.
                            if (sensorInfo.SensorType != 0x01 && sensorInfo.SensorType != 0x02)
                                return false;
                            // Zero padding and line breaks are trimmed from both ends, so a slot
                            // holding "AB12" and twelve zero bytes yields "AB12".
                            sensorInfo.name = Encoding.UTF8.GetString(data, index + 5, 16).Trim('\0', '\r', '\n');
                            sensorInfo.SN = Encoding.UTF8.GetString(data, index + 21, 16).Trim('\0', '\r', '\n');
                            // Year is read as a big-endian Int16, followed by the month and day
                            // bytes.
                            sensorInfo.Date = new DateTimeEx(IBitConverter.ToInt16(data, index + 37, IsLittleEndian), data[index + 39], data[index + 40]);
                            sensorInfo.IndateDays = IBitConverter.ToUInt16(data, index + 41, IsLittleEndian);
                            sensorInfo.Note = Encoding.UTF8.GetString(data, index + 43, 16).Trim('\0', '\r', '\n');
                            sensorInfo.TMin = IBitConverter.ToSingle(data, index + 59, IsLittleEndian);
                            sensorInfo.TMax = IBitConverter.ToSingle(data, index + 63, IsLittleEndian);
                            sensorInfo.R0_Rtp = IBitConverter.ToDouble(data, index + 67 + 0, IsLittleEndian);
                            sensorInfo.A = IBitConverter.ToDouble(data, index + 67 + 8, IsLittleEndian);
                            sensorInfo.B = IBitConverter.ToDouble(data, index + 67 + 16, IsLittleEndian);
                            sensorInfo.C = IBitConverter.ToDouble(data, index + 67 + 24, IsLittleEndian);
                            sensorInfo.D = IBitConverter.ToDouble(data, index + 67 + 32, IsLittleEndian);
                            sensorInfo.A4 = IBitConverter.ToDouble(data, index + 67 + 40, IsLittleEndian);
                            sensorInfo.B4 = IBitConverter.ToDouble(data, index + 67 + 48, IsLittleEndian);
                            sensorInfo.W660_323 = IBitConverter.ToDouble(data, index + 67 + 56, IsLittleEndian);
                            // LRType sits at offset 131 and HRType at 68 + 64 = 132, the last byte
                            // of the 133-byte record.
                            sensorInfo.LRType = data[index + 67 + 64];
                            sensorInfo.HRType = data[index + 68 + 64];
                        }
                        catch
                        {
                            // Any exception while decoding, such as from reading past the array or
                            // building the date, turns into a false result.
                            return false;
                        }

                        // The parsed fields are serialized again and summed; a sum that differs
                        // from the stored CRC rejects the record.
                        if (sensorInfo.CRCCode != CheckCrc(sensorInfo.GetDatagramWithoutCRC()))
                        {//CRC检验不通过
                            return false;
                        }
                        else
                            return true;
                }
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            // Reference equality returns true at once; otherwise the fields are compared one by
            // one.
            if (base.Equals(obj))
                return true;
            else
            {
                // Name, SN and Note compare ignoring case, and the date compares only year, month
                // and day. TMin, TMax, LRType, HRType, Version and Address are not compared, while
                // the stored CRCCode is.
                var item = obj as SmartReferenceSensorInfo;
                return item != null
                    && item.SensorType == SensorType
                    && item.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)
                    && item.SN.Equals(SN, StringComparison.OrdinalIgnoreCase)
                    && item.Note.Equals(Note, StringComparison.OrdinalIgnoreCase)

                    && item.Date.Year == Date.Year
                    && item.Date.Month == Date.Month
                    && item.Date.Day == Date.Day
                    && item.IndateDays == IndateDays
                                        
                    && item.R0_Rtp == R0_Rtp
                    && item.A == A
                    && item.B == B
                    && item.C == C
                    && item.D == D
                    && item.A4 == A4
                    && item.B4 == B4
                    && item.W660_323 == W660_323

                    && item.CRCCode == CRCCode;
            }
        }

        #region 校验信息

        /// <summary>
        /// 存储信息
        /// </summary>
        public class StorageInfo
        {
            /// <summary>
            /// The arguments are total length, header offset and first-part offset, in that order;
            /// HeadLength and FirstPartLength are derived from them.
            /// </summary>
            public StorageInfo(int length, int head, int part1)
            {
                HeadIndex = head; FirstPartIndex = part1; TotalLength = length;
            }
            /// <summary>
            /// 获取头[CRC数据]数据索引
            /// </summary>
            public int HeadIndex { get; private set; }
            /// <summary>
            /// 获取第一部分[业务体，CRC一下数据]数据索引
            /// </summary>
            public int FirstPartIndex { get; private set; }
            /// <summary>
            /// 获取总长度
            /// </summary>
            public int TotalLength { get; private set; }
            /// <summary>
            /// 获取头长度
            /// </summary>
            public int HeadLength { get { return FirstPartIndex - HeadIndex; } }
            /// <summary>
            /// 获取第一部分长度
            /// </summary>
            public int FirstPartLength { get { return TotalLength - FirstPartIndex; } }
        }

        /// <summary>
        /// 获取版本信息表
        /// </summary>
        public static Dictionary<ushort, StorageInfo> VersionsInfo;
        /// <summary>
        /// Registers version 1: 227 bytes in total, header at 0 and CRC plus body at 0x10. That
        /// gives HeadLength 16 and FirstPartLength 211, which is more than the 133 bytes version 1
        /// reads.
        /// </summary>
        static SmartReferenceSensorInfo()
        {
            VersionsInfo = new Dictionary<ushort, StorageInfo>();
            VersionsInfo.Add(1, new StorageInfo(227, 0x00, 0x10));
            
        }
        #endregion
    }
}
