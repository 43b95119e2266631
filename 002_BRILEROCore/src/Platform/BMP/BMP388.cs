using System;
using System.Runtime.InteropServices;
using System.Text;
using BRILERO.Core.Platform.TdxAllLibraries;
using BRILERO.Core.Platform.TdxAllLibraries.TdxCommon;

namespace BRILERO.Core.Platform.BMP
{
    /// <summary>
    /// The BMP388 barometer on I²C (address 0x76): one forced measurement per read, compensated with
    /// the chip's trimming coefficients by the datasheet's formulae. The serial number is kept in
    /// the 24AA16 EEPROM (first 16 bytes).
    /// </summary>
    public static class BMP388
    {
        #region Chip
        private const int SLAVE = 0x76, EEPROM = 0x50, SN_LENGTH = 16;
        private const int REG_CHIP_ID = 0x00, REG_STATUS = 0x03, REG_DATA = 0x04, REG_PWR_CTRL = 0x1B, REG_NVM_PAR = 0x31;
        private const byte CHIP_ID = 0x50;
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
        /// Reads the chip once. Without calibration records every stage equals the chip's pressure
        /// (kPa); temperature in °C. False when the chip does not answer.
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
                pressureRaw = pressureProduce = pressureMulti = pressureOffset = pressure = (float)(pa / 1000);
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
