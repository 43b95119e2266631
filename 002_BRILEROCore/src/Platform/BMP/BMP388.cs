/*
 * Reads the BMP388 barometer over I2C and corrects the reading with calibrations stored in EEPROM.
 * All bus traffic uses one handle, opened on first use. Read and Write set the slave and register
 * address on that handle before each transfer, so callers hold sync for the whole exchange.
 * ReadValue checks the chip id and reads the trimming block. It then starts a forced measurement,
 * compensates the raw counts to Pa, and chains the production, multi-point and single-point
 * corrections. Calibration records share one layout: a flag, a date and float pairs, written by
 * WritePoints and parsed by ReadPoints. The serial number is stored as length-prefixed ASCII.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using BRILERO.Core.Platform.TdxAllLibraries;
using BRILERO.Core.Platform.TdxAllLibraries.TdxCommon;
using BRILERO.Module.Common;
using SelreFen.Conversion;
using SelreFen.OS;

namespace BRILERO.Core.Platform.BMP
{
    /// <summary>
    /// The BMP388 barometer on I2C2 (slave 0x76): forced-mode readings compensated as the
    /// datasheet gives, corrected by the calibrations kept in the 24AA16 EEPROM (serial number,
    /// production, multi- and single-point records of each role).
    /// </summary>
    public static class BMP388
    {
        #region constants
        private const int SLAVE = 0x76;
        private const byte CHIP_ID = 0x50;
        /// <summary>
        /// Per the reads below: REG_DATA starts six bytes (pressure, then temperature), and
        /// REG_NVM_PAR starts the 21-byte trimming block.
        /// </summary>
        private const int REG_CHIP_ID = 0x00, REG_DATA = 0x04, REG_PWR_CTRL = 0x1B, REG_NVM_PAR = 0x31;
        /// <summary>
        /// Pressure and temperature enabled, forced mode: one measurement.
        /// </summary>
        private const byte PWR_FORCED = 0x13;

        /// <summary>
        /// EEPROM addresses of the records, 32 bytes each.
        /// </summary>
        private const ushort SN_ADDR = 0x400, MULTI_USER = 0x420, MULTI_FACTORY = 0x440,
            SINGLE_USER = 0x460, SINGLE_FACTORY = 0x480, PRODUCE = 0x4A0, RECORD_SIZE = 32;
        /// <summary>
        /// ReadEeprom ORs the high byte of an EEPROM address into this slave address. For example,
        /// 0x4A0 becomes slave 0x54, register 0xA0.
        /// </summary>
        private const byte EEPROM_SLAVE = 0x50;
        #endregion

        #region fields
        private static readonly object sync = new object();
        /// <summary>
        /// The handle is set only after a successful Open. A failed Open leaves it zero, so the
        /// next call tries again.
        /// </summary>
        private static IntPtr handle = IntPtr.Zero;
        #endregion

        #region bus
        private static bool Open()
        {
            if (handle != IntPtr.Zero && handle != Native.INVALID_HANDLE_VALUE)
                return true;
            // The bus is set to 7-bit slave addresses, 8-bit register addresses and 100 kHz. These
            // settings are volatile, so they are reapplied each time the handle is opened.
            IntPtr h = i2c_imx7.Imx7I2c_Init("I2C2");
            if (h == IntPtr.Zero || h == Native.INVALID_HANDLE_VALUE || !i2c_imx7.Imx7I2c_Open(h))
                return false;
            i2c_imx7.Imx7I2c_SetConfigInt(h, "SlaveAddrSize", 7, ParamStorageType.StoreVolatile);
            i2c_imx7.Imx7I2c_SetConfigInt(h, "RegisterAddrSize", 8, ParamStorageType.StoreVolatile);
            i2c_imx7.Imx7I2c_SetConfigInt(h, "BitRateHz", 100000, ParamStorageType.StoreVolatile);
            handle = h;
            return true;
        }

        private static byte[] Read(int slave, int register, int count)
        {
            if (!Open())
                return null;
            // SlaveAddr and RegisterAddr are settings on the shared handle. A second caller
            // changing them between here and the transfer would redirect it, which is why the
            // callers lock sync.
            i2c_imx7.Imx7I2c_SetConfigInt(handle, "SlaveAddr", slave, ParamStorageType.StoreVolatile);
            i2c_imx7.Imx7I2c_SetConfigInt(handle, "RegisterAddr", register, ParamStorageType.StoreVolatile);
            // This unmanaged buffer receives the native read and is freed in finally on every
            // path, including a short read.
            IntPtr buffer = Marshal.AllocHGlobal(count);
            try
            {
                // A short read counts as failure: null is returned, never partial data.
                if (i2c_imx7.Imx7I2c_Read(handle, buffer, count) != count)
                    return null;
                byte[] data = new byte[count];
                Marshal.Copy(buffer, data, 0, count);
                return data;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static bool Write(int slave, int register, byte value)
        {
            if (!Open())
                return false;
            i2c_imx7.Imx7I2c_SetConfigInt(handle, "SlaveAddr", slave, ParamStorageType.StoreVolatile);
            i2c_imx7.Imx7I2c_SetConfigInt(handle, "RegisterAddr", register, ParamStorageType.StoreVolatile);
            IntPtr buffer = Marshal.AllocHGlobal(1);
            try
            {
                Marshal.WriteByte(buffer, value);
                return i2c_imx7.Imx7I2c_Write(handle, buffer, 1) == 1;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static byte[] ReadEeprom(ushort address, int count)
        {
            // Reads pass through the shared handle, while writes go through MP24AA16; both use the
            // same lock.
            lock (sync)
                return Read(EEPROM_SLAVE | (address >> 8), address & 0xFF, count);
        }

        private static bool WriteEeprom(ushort address, byte[] data)
        {
            lock (sync)
            {
                // MP24AA16 is initialized on the first write while its Handle is zero. A nonzero
                // Initialize result fails the write.
                if (MP24AA16.Handle == IntPtr.Zero && MP24AA16.Initialize() != 0)
                    return false;
                return MP24AA16.Write(address, data);
            }
        }
        #endregion

        #region measurement
        /// <summary>
        /// One reading, pressures in kPa: the chip's compensated value, that after the production
        /// calibration, after the multi-point calibration, the single-point offset, and the
        /// resulting atmosphere; temperature in °C. False when the chip does not answer.
        /// </summary>
        public static bool ReadValue(out float pressureRaw, out float pressureProduce, out float pressureMulti,
            out float pressureOffset, out float pressure, out float temperature)
        {
            // Every output stays NaN when the method returns false.
            pressureRaw = pressureProduce = pressureMulti = pressureOffset = pressure = temperature = float.NaN;
            double pa, celsius;
            lock (sync)
            {
                byte[] id = Read(SLAVE, REG_CHIP_ID, 1);
                byte[] nvm = Read(SLAVE, REG_NVM_PAR, 21);
                // The chip id must match, guarding against another device answering at this
                // address. Writing PWR_FORCED to power control starts one measurement, whose
                // result is read next.
                if (id == null || id[0] != CHIP_ID || nvm == null || !Write(SLAVE, REG_PWR_CTRL, PWR_FORCED))
                    return false;
                byte[] data = Read(SLAVE, REG_DATA, 6);
                if (data == null)
                    return false;
                // Each value is 24 bits, least significant byte first. For example, the bytes
                // 0x00, 0x80, 0x06 give 0x068000.
                Compensate(nvm, data[0] | data[1] << 8 | data[2] << 16, data[3] | data[4] << 8 | data[5] << 16, out pa, out celsius);
            }
            // Pa becomes kPa here, so 101325 Pa gives 101.325.
            pressureRaw = (float)(pa / 1000);
            temperature = (float)celsius;

            BMPCalibrationProducePointData produce;
            // The production correction works on the chip's value. Without a valid record, the
            // value passes through unchanged.
            pressureProduce = ReadProduceCalibrationData(out produce) ? Correct(pressureRaw, produce.RefValues, produce.MeaValues) : pressureRaw;

            BMPCalibrationPointData multi;
            // The user record wins when its flag is valid; otherwise the factory record is read.
            // The flag test below decides whether either one applies.
            if (!ReadMultiPointCalibrationData(CalibrationRole.User, out multi))
                ReadMultiPointCalibrationData(CalibrationRole.Factory, out multi);
            pressureMulti = multi.Flag == BMPCalibrationPointData.ValidFlag ? Correct(pressureProduce, multi.RefValues, multi.MeaValues) : pressureProduce;

            BMPCalibrationPointData single;
            if (!ReadSinglePointCalibrationData(CalibrationRole.User, out single))
                ReadSinglePointCalibrationData(CalibrationRole.Factory, out single);
            // The single-point offset is reference minus measured. For example, ref 101.30 and
            // measured 101.25 add 0.05 kPa on top of the multi-point value.
            pressureOffset = single.Flag == BMPCalibrationPointData.ValidFlag ? single.RefValues[0] - single.MeaValues[0] : 0;
            pressure = pressureMulti + pressureOffset;
            return true;
        }

        /// <summary>
        /// The datasheet's floating-point compensation of raw pressure and temperature.
        /// </summary>
        private static void Compensate(byte[] nvm, int rawPressure, int rawTemperature, out double pa, out double celsius)
        {
            // Coefficients sit at fixed offsets in the 21-byte block: T1 at 0, T2 at 2, T3 at 4,
            // P1 at 5, and so on up to P11 at 20. BitConverter reads in host byte order, which
            // matches the chip's little-endian layout only on a little-endian host.
            double t1 = BitConverter.ToUInt16(nvm, 0) * 256.0, t2 = BitConverter.ToUInt16(nvm, 2) / Math.Pow(2, 30), t3 = (sbyte)nvm[4] / Math.Pow(2, 48);
            double p1 = (BitConverter.ToInt16(nvm, 5) - Math.Pow(2, 14)) / Math.Pow(2, 20), p2 = (BitConverter.ToInt16(nvm, 7) - Math.Pow(2, 14)) / Math.Pow(2, 29);
            double p3 = (sbyte)nvm[9] / Math.Pow(2, 32), p4 = (sbyte)nvm[10] / Math.Pow(2, 37), p5 = BitConverter.ToUInt16(nvm, 11) * 8.0;
            double p6 = BitConverter.ToUInt16(nvm, 13) / Math.Pow(2, 6), p7 = (sbyte)nvm[15] / Math.Pow(2, 8), p8 = (sbyte)nvm[16] / Math.Pow(2, 15);
            double p9 = BitConverter.ToInt16(nvm, 17) / Math.Pow(2, 48), p10 = (sbyte)nvm[19] / Math.Pow(2, 48), p11 = (sbyte)nvm[20] / Math.Pow(2, 65);

            // Temperature is computed first because every pressure term below depends on the
            // compensated t.
            double d = rawTemperature - t1;
            double t = d * t2 + d * d * t3;
            double raw = rawPressure;
            // out1 is the offset polynomial in t and out2 is the sensitivity times the raw count.
            // The last terms add the second- and third-order raw contributions.
            double out1 = p5 + p6 * t + p7 * t * t + p8 * t * t * t;
            double out2 = raw * (p1 + p2 * t + p3 * t * t + p4 * t * t * t);
            pa = out1 + out2 + raw * raw * (p9 + p10 * t) + raw * raw * raw * p11;
            celsius = t;
        }

        /// <summary>
        /// Maps a measured value onto the references: one pair shifts it, more pairs interpolate
        /// linearly between neighbouring points (the end segments extend beyond).
        /// </summary>
        private static float Correct(float value, float[] refs, float[] meas)
        {
            int n = Math.Min(refs.Length, meas.Length);
            if (n == 1)
                return value + refs[0] - meas[0];
            // Indices are sorted by measured value using a cloned key array, so meas keeps its
            // stored order. order[i] is the index of the i-th smallest measured value.
            int[] order = new int[n];
            for (int i = 0; i < n; i++)
                order[i] = i;
            Array.Sort((float[])meas.Clone(), order);
            int k = 1;
            // k stops at the first sorted point whose measured value is at least value, capped at
            // n-1. Values beyond either end therefore use the end segments. For meas {100, 90,
            // 110} the order is {1, 0, 2}, and value 105 ends with k = 2.
            while (k < n - 1 && value > meas[order[k]])
                k++;
            int a = order[k - 1], b = order[k];
            // Equal measured values would divide by zero, so the value is returned uncorrected.
            if (meas[b] == meas[a])
                return value;
            // Linear map: with meas 100 to ref 100.2 and meas 110 to ref 110.5, the value 105
            // gives 100.2 + 5 × 10.3 / 10 = 105.35.
            return refs[a] + (value - meas[a]) * (refs[b] - refs[a]) / (meas[b] - meas[a]);
        }
        #endregion

        #region serial number
        /// <summary>
        /// The serial number stored with the barometer, or empty.
        /// </summary>
        public static string GetSerialnumber()
        {
            byte[] data = ReadEeprom(SN_ADDR, RECORD_SIZE);
            // Byte 0 holds the length. Zero or anything that cannot fit after the length byte in
            // the 32-byte record reads as no serial number.
            if (data == null || data[0] == 0 || data[0] >= RECORD_SIZE)
                return string.Empty;
            return Encoding.ASCII.GetString(data, 1, data[0]);
        }

        public static bool SetSerialnumber(string sn)
        {
            // At most 31 characters fit beside the length byte. Encoding.ASCII stores characters
            // outside ASCII as '?'.
            if (string.IsNullOrEmpty(sn) || sn.Length >= RECORD_SIZE)
                return false;
            byte[] data = new byte[sn.Length + 1];
            data[0] = (byte)sn.Length;
            Encoding.ASCII.GetBytes(sn, 0, sn.Length, data, 1);
            return WriteEeprom(SN_ADDR, data);
        }
        #endregion

        #region calibration records
        /// <summary>
        /// Record: flag, year (2 bytes), month, day, then reference/measured pairs (big-endian floats).
        /// </summary>
        private static bool WritePoints(ushort address, float[] refs, float[] meas, DateTime date)
        {
            // The record is 5 header bytes plus 8 per pair. Two pairs take 21 bytes; three
            // production pairs take 29, plus the count byte at PRODUCE.
            byte[] data = new byte[5 + refs.Length * 8];
            data[0] = BMPCalibrationPointData.ValidFlag;
            // The false argument stores the year big-endian, as the record summary says for the
            // floats.
            IBitConverter.GetBytes((ushort)date.Year, false).CopyTo(data, 1);
            data[3] = (byte)date.Month;
            data[4] = (byte)date.Day;
            for (int i = 0; i < refs.Length; i++)
            {
                IBitConverter.GetBytes(refs[i], false).CopyTo(data, 5 + i * 8);
                IBitConverter.GetBytes(meas[i], false).CopyTo(data, 9 + i * 8);
            }
            return WriteEeprom(address, data);
        }

        private static bool ReadPoints(ushort address, int count, out float[] refs, out float[] meas, out DateTime date)
        {
            refs = new float[count];
            meas = new float[count];
            date = DateTime.MinValue;
            byte[] data = ReadEeprom(address, 5 + count * 8);
            // Clear rewrites only this flag byte, so a cleared record fails here while its pairs
            // stay in the EEPROM.
            if (data == null || data[0] != BMPCalibrationPointData.ValidFlag)
                return false;
            for (int i = 0; i < count; i++)
            {
                refs[i] = IBitConverter.ToSingle(data, 5 + i * 8, false);
                meas[i] = IBitConverter.ToSingle(data, 9 + i * 8, false);
            }
            // A stored date that cannot form a DateTime, such as month 0, leaves the date at
            // MinValue. The pairs still count as valid.
            try
            {
                date = new DateTime(IBitConverter.ToUInt16(data, 1, false), data[3], data[4]);
            }
            catch (ArgumentException)
            {
            }
            return true;
        }

        private static bool ReadPointData(bool user, ushort address, int count, out BMPCalibrationPointData data)
        {
            float[] refs, meas;
            DateTime date;
            // On failure, data is a default object; the flag comparison then reports the result.
            data = ReadPoints(address, count, out refs, out meas, out date)
                ? new BMPCalibrationPointData(user, refs, meas, date) : new BMPCalibrationPointData();
            return data.Flag == BMPCalibrationPointData.ValidFlag;
        }

        private static bool Clear(ushort address)
        {
            return WriteEeprom(address, new byte[] { 0xFF });
        }

        public static bool ReadMultiPointCalibrationData(CalibrationRole role, out BMPCalibrationPointData data)
        {
            bool user = role == CalibrationRole.User;
            // Multi-point records hold two pairs, and single-point records hold one.
            return ReadPointData(user, user ? MULTI_USER : MULTI_FACTORY, 2, out data);
        }

        public static bool WriteMultiPointCalibrationData(CalibrationRole role, BMPCalibrationPointData data)
        {
            return WritePoints(role == CalibrationRole.User ? MULTI_USER : MULTI_FACTORY, data.RefValues, data.MeaValues, data.Date);
        }

        public static bool ClearMultiPointCalibrationData(CalibrationRole role)
        {
            return Clear(role == CalibrationRole.User ? MULTI_USER : MULTI_FACTORY);
        }

        public static bool ReadSinglePointCalibrationData(CalibrationRole role, out BMPCalibrationPointData data)
        {
            bool user = role == CalibrationRole.User;
            return ReadPointData(user, user ? SINGLE_USER : SINGLE_FACTORY, 1, out data);
        }

        public static bool WriteSinglePointCalibrationData(CalibrationRole role, BMPCalibrationPointData data)
        {
            return WritePoints(role == CalibrationRole.User ? SINGLE_USER : SINGLE_FACTORY, data.RefValues, data.MeaValues, data.Date);
        }

        /// <summary>
        /// Drops the user's single-point calibration; the factory one applies again.
        /// </summary>
        public static bool ClearSinglePointCalibrationData()
        {
            // Only the user record is cleared; the factory single-point record stays readable.
            return Clear(SINGLE_USER);
        }

        /// <summary>
        /// Record: the pair count, then a point record without date.
        /// </summary>
        public static bool ReadProduceCalibrationData(out BMPCalibrationProducePointData data)
        {
            data = new BMPCalibrationProducePointData();
            byte[] head = ReadEeprom(PRODUCE, 1);
            float[] refs, meas;
            DateTime date;
            // The count byte at PRODUCE must be 1 to 3. The point record itself starts one byte
            // later.
            if (head == null || head[0] < 1 || head[0] > 3
                || !ReadPoints((ushort)(PRODUCE + 1), head[0], out refs, out meas, out date))
                return false;
            data = new BMPCalibrationProducePointData(refs, meas);
            return true;
        }

        public static bool WriteProduceCalibrationData(BMPCalibrationProducePointData data)
        {
            // The count byte is written first. If that write fails, && skips the record. The
            // record's date is MinValue, which reads back as 1/1/1.
            return WriteEeprom(PRODUCE, new byte[] { (byte)data.RefValues.Length })
                && WritePoints((ushort)(PRODUCE + 1), data.RefValues, data.MeaValues, DateTime.MinValue);
        }

        public static void ReadCalibrationDate(BMPCalibrationPointData data, out int year, out int month, out int day)
        {
            // A default or dateless record gives year 1, month 1, day 1.
            year = data.Date.Year;
            month = data.Date.Month;
            day = data.Date.Day;
        }
        #endregion
    }
}
