using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using BRILERO.Core.Platform.TdxAllLibraries;
using BRILERO.Core.Platform.TdxAllLibraries.TdxCommon;
using BRILERO.Module.Common;
using SelreFen.Conversion;

namespace BRILERO.Core.Platform.BMP
{
    /// <summary>
    /// The BMP388 barometer on I²C (address 0x76): one forced measurement per read, compensated with
    /// the chip's trimming coefficients by the datasheet's formulae, then corrected by the
    /// calibration records. The serial number and the records are kept in the 24AA16 EEPROM: the
    /// serial number in bytes 0-15, each record in a 32-byte slot (flag, point count, reference and
    /// measured values as big-endian floats, year (2 bytes), month, day).
    /// </summary>
    public static class BMP388
    {
        #region Chip
        private const int SLAVE = 0x76, EEPROM = 0x50, SN_LENGTH = 16;
        private const int REG_CHIP_ID = 0x00, REG_STATUS = 0x03, REG_DATA = 0x04, REG_PWR_CTRL = 0x1B, REG_NVM_PAR = 0x31;
        private const byte CHIP_ID = 0x50;
        private const ushort SLOT_PRODUCE = 0x20, SLOT_MULTI_USER = 0x40, SLOT_MULTI_FACTORY = 0x60, SLOT_SINGLE = 0x80;
        private const int SLOT_LENGTH = 32, MAX_POINTS = 3;
        /// <summary>
        /// Pressure and temperature on, forced mode.
        /// </summary>
        private const byte PWR_FORCED = 0x13;

        private static readonly object sync = new object();
        private static IntPtr handle = IntPtr.Zero;
        private static double[] par;
        #endregion

        #region Public
        /// <summary>
        /// Reads the chip once: its pressure (kPa), corrected by the production record, then by the
        /// user two-point record (the factory one without it), then by the single-point offset;
        /// temperature in °C. A missing record leaves its stage unchanged. False when the chip does
        /// not answer.
        /// </summary>
        public static bool ReadValue(out float pressureRaw, out float pressureProduce, out float pressureMulti, out float pressureOffset, out float pressure, out float temperature)
        {
            pressureRaw = pressureProduce = pressureMulti = pressureOffset = pressure = temperature = float.NaN;
            lock (sync)
            {
                byte[] data;
                if (!Open() || !Write(SLAVE, REG_PWR_CTRL, new byte[] { PWR_FORCED }) || (data = Read(SLAVE, REG_DATA, 6)) == null) return false;

                double tLin = CompensateTemperature(data[3] | data[4] << 8 | data[5] << 16);
                double pa = CompensatePressure(data[0] | data[1] << 8 | data[2] << 16, tLin);
                pressureRaw = (float)(pa / 1000);
                pressureProduce = Correct(pressureRaw, ReadSlot(SLOT_PRODUCE));
                float[][] multi = ReadSlot(SLOT_MULTI_USER) ?? ReadSlot(SLOT_MULTI_FACTORY);
                pressureMulti = Correct(pressureProduce, multi);
                pressureOffset = pressure = Correct(pressureMulti, ReadSlot(SLOT_SINGLE));
                temperature = (float)tLin;
                return true;
            }
        }

        /// <summary>
        /// The serial number kept in the EEPROM; empty when none was written.
        /// </summary>
        public static string GetSerialnumber()
        {
            lock (sync)
            {
                byte[] sn = Open() ? Read(EEPROM, 0, SN_LENGTH) : null;
                if (sn == null || sn[0] == 0xFF) return string.Empty;
                return Encoding.ASCII.GetString(sn).TrimEnd('\0', (char)0xFF);
            }
        }

        public static bool SetSerialnumber(string sn)
        {
            if (sn == null || sn.Length > SN_LENGTH) return false;
            byte[] bytes = new byte[SN_LENGTH];
            Encoding.ASCII.GetBytes(sn, 0, sn.Length, bytes, 0);
            lock (sync)
            {
                return MP24AA16.Initialize() == 0 && MP24AA16.Write(0, bytes);
            }
        }
        #endregion

        #region Calibration records
        public static bool ReadMultiPointCalibrationData(CalibrationRole role, out BMPCalibrationPointData data)
        {
            return ReadPointData(role == CalibrationRole.User ? SLOT_MULTI_USER : SLOT_MULTI_FACTORY, role, out data);
        }

        public static bool ReadSinglePointCalibrationData(CalibrationRole role, out BMPCalibrationPointData data)
        {
            return ReadPointData(SLOT_SINGLE, role, out data);
        }

        public static bool ReadProduceCalibrationData(out BMPCalibrationProducePointData data)
        {
            data = new BMPCalibrationProducePointData();
            byte[] slot;
            lock (sync) slot = Open() ? Read(EEPROM, SLOT_PRODUCE, SLOT_LENGTH) : null;
            if (slot == null) return false;
            float[][] points = Points(slot);
            if (points != null) data = new BMPCalibrationProducePointData(points[0], points[1]);
            return true;
        }

        public static void ReadCalibrationDate(BMPCalibrationPointData data, out int year, out int month, out int day)
        {
            year = data.Date.Year;
            month = data.Date.Month;
            day = data.Date.Day;
        }

        public static bool WriteMultiPointCalibrationData(CalibrationRole role, BMPCalibrationPointData data)
        {
            return WriteSlot(role == CalibrationRole.User ? SLOT_MULTI_USER : SLOT_MULTI_FACTORY, data.RefValues, data.MeaValues, data.Date);
        }

        public static bool WriteSinglePointCalibrationData(CalibrationRole role, BMPCalibrationPointData data)
        {
            return WriteSlot(SLOT_SINGLE, data.RefValues, data.MeaValues, data.Date);
        }

        public static bool WriteProduceCalibrationData(BMPCalibrationProducePointData data)
        {
            return WriteSlot(SLOT_PRODUCE, data.RefValues, data.MeaValues, DateTime.Today);
        }

        public static bool ClearMultiPointCalibrationData(CalibrationRole role)
        {
            return WriteSlot(role == CalibrationRole.User ? SLOT_MULTI_USER : SLOT_MULTI_FACTORY, null, null, DateTime.MinValue);
        }

        public static bool ClearSinglePointCalibrationData()
        {
            return WriteSlot(SLOT_SINGLE, null, null, DateTime.MinValue);
        }

        private static bool ReadPointData(ushort address, CalibrationRole role, out BMPCalibrationPointData data)
        {
            data = new BMPCalibrationPointData();
            byte[] slot;
            lock (sync) slot = Open() ? Read(EEPROM, address, SLOT_LENGTH) : null;
            if (slot == null) return false;
            float[][] points = Points(slot);
            int n = slot[1];
            if (points != null)
                data = new BMPCalibrationPointData(role == CalibrationRole.User, points[0], points[1], new DateTime(slot[2 + 8 * n] << 8 | slot[3 + 8 * n], slot[4 + 8 * n], slot[5 + 8 * n]));
            return true;
        }

        /// <summary>
        /// A slot's reference and measured values; null when the slot holds no valid record.
        /// </summary>
        private static float[][] Points(byte[] slot)
        {
            int n = slot[1];
            if (slot[0] != BMPCalibrationPointData.ValidFlag || n < 1 || n > MAX_POINTS) return null;
            float[][] points = { new float[n], new float[n] };
            for (int i = 0; i < n; i++)
            {
                points[0][i] = IBitConverter.ToSingle(slot, 2 + 4 * i, false);
                points[1][i] = IBitConverter.ToSingle(slot, 2 + 4 * (n + i), false);
            }
            return points;
        }

        private static float[][] ReadSlot(ushort address)
        {
            byte[] slot = Read(EEPROM, address, SLOT_LENGTH);
            return slot == null ? null : Points(slot);
        }

        /// <summary>
        /// Writes a record, or an empty slot for null values.
        /// </summary>
        private static bool WriteSlot(ushort address, float[] refValues, float[] meaValues, DateTime date)
        {
            List<byte> slot = new List<byte>();
            if (refValues != null)
            {
                int n = refValues.Length;
                if (n < 1 || n > MAX_POINTS || meaValues == null || meaValues.Length < n) return false;
                slot.Add(BMPCalibrationPointData.ValidFlag);
                slot.Add((byte)n);
                foreach (float r in refValues) slot.AddRange(IBitConverter.GetBytes(r, false));
                for (int i = 0; i < n; i++) slot.AddRange(IBitConverter.GetBytes(meaValues[i], false));
                slot.AddRange(new byte[] { (byte)(date.Year >> 8), (byte)date.Year, (byte)date.Month, (byte)date.Day });
            }
            while (slot.Count < SLOT_LENGTH) slot.Add(0xFF);
            lock (sync)
            {
                return MP24AA16.Initialize() == 0 && MP24AA16.Write(address, slot.ToArray());
            }
        }

        /// <summary>
        /// The value corrected by a record (references against readings): one point shifts it, more
        /// points map it along the line between the two nearest readings.
        /// </summary>
        private static float Correct(float value, float[][] points)
        {
            if (points == null) return value;
            float[] r = points[0], m = points[1];
            if (r.Length == 1) return value + r[0] - m[0];
            int i = r.Length == 3 && value > m[1] ? 1 : 0;
            if (m[i + 1] == m[i]) return value + r[i] - m[i];
            return r[i] + (value - m[i]) * (r[i + 1] - r[i]) / (m[i + 1] - m[i]);
        }
        #endregion

        #region Compensation (datasheet)
        private static double CompensateTemperature(double raw)
        {
            double d = raw - par[0];
            return d * par[1] + d * d * par[2];
        }

        private static double CompensatePressure(double raw, double t)
        {
            double out1 = par[7] + par[8] * t + par[9] * t * t + par[10] * t * t * t;
            double out2 = raw * (par[3] + par[4] * t + par[5] * t * t + par[6] * t * t * t);
            return out1 + out2 + raw * raw * (par[11] + par[12] * t) + raw * raw * raw * par[13];
        }

        /// <summary>
        /// The trimming coefficients NVM_PAR_T1 … P11 as the datasheet scales them.
        /// </summary>
        private static double[] Coefficients(byte[] n)
        {
            Func<int, double> u16 = i => n[i] | n[i + 1] << 8;
            Func<int, double> s16 = i => (short)(n[i] | n[i + 1] << 8);
            Func<int, double> s8 = i => (sbyte)n[i];
            return new double[]
            {
                u16(0) * 256, u16(2) / Math.Pow(2, 30), s8(4) / Math.Pow(2, 48),
                (s16(5) - 16384) / Math.Pow(2, 20), (s16(7) - 16384) / Math.Pow(2, 29), s8(9) / Math.Pow(2, 32), s8(10) / Math.Pow(2, 37),
                u16(11) * 8, u16(13) / 64.0, s8(15) / 256.0, s8(16) / Math.Pow(2, 15),
                s16(17) / Math.Pow(2, 48), s8(19) / Math.Pow(2, 48), s8(20) / Math.Pow(2, 65),
            };
        }
        #endregion

        #region Bus
        private static bool Open()
        {
            if (par != null) return true;
            handle = i2c_imx7.Imx7I2c_Init("I2C2");
            if (handle == IntPtr.Zero || !i2c_imx7.Imx7I2c_Open(handle)) return false;
            i2c_imx7.Imx7I2c_SetConfigInt(handle, "RegisterAddrSize", 8, ParamStorageType.StoreVolatile);
            byte[] id = Read(SLAVE, REG_CHIP_ID, 1);
            byte[] nvm = Read(SLAVE, REG_NVM_PAR, 21);
            if (id == null || id[0] != CHIP_ID || nvm == null) return false;
            par = Coefficients(nvm);
            return true;
        }

        private static byte[] Read(int slave, int register, int count)
        {
            i2c_imx7.Imx7I2c_SetConfigInt(handle, "SlaveAddr", slave, ParamStorageType.StoreVolatile);
            i2c_imx7.Imx7I2c_SetConfigInt(handle, "RegisterAddr", register, ParamStorageType.StoreVolatile);
            IntPtr buffer = Marshal.AllocHGlobal(count);
            try
            {
                if (i2c_imx7.Imx7I2c_Read(handle, buffer, count) != count) return null;
                byte[] data = new byte[count];
                Marshal.Copy(buffer, data, 0, count);
                return data;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static bool Write(int slave, int register, byte[] data)
        {
            i2c_imx7.Imx7I2c_SetConfigInt(handle, "SlaveAddr", slave, ParamStorageType.StoreVolatile);
            i2c_imx7.Imx7I2c_SetConfigInt(handle, "RegisterAddr", register, ParamStorageType.StoreVolatile);
            IntPtr buffer = Marshal.AllocHGlobal(data.Length);
            try
            {
                Marshal.Copy(data, 0, buffer, data.Length);
                return i2c_imx7.Imx7I2c_Write(handle, buffer, data.Length) == data.Length;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        #endregion
    }
}
