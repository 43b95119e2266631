// Part of the TdxAllLibraries stand-in: the Bosch BMP388 barometer at I²C address 0x76, registers
// as its datasheet gives them. The raw pressure and temperature it reports are computed, through
// the datasheet's compensation formulae run backwards, from the air it is set to sense:
// BMP388.Pressure (kPa) and BMP388.Temperature (°C) in DeviceSimulator.config beside the exe.
using System;
using System.IO;
using System.Globalization;

namespace BRILERO.Core.Platform.TdxAllLibraries
{
    public class Bmp388Chip : I2cDevice
    {
        #region Registers (datasheet)
        public const int SlaveAddress = 0x76;
        public const byte CHIP_ID = 0x50;
        private const int REG_CHIP_ID = 0x00, REG_STATUS = 0x03, REG_DATA = 0x04, REG_PWR_CTRL = 0x1B, REG_NVM_PAR = 0x31, REG_CMD = 0x7E;
        private const byte CMD_SOFTRESET = 0xB6;

        /// <summary>
        /// Trimming coefficients NVM_PAR_T1 … NVM_PAR_P11 of this part.
        /// </summary>
        private const ushort T1 = 27598, T2 = 19245, P5 = 19000, P6 = 14000;
        private const sbyte T3 = -7, P3 = 10, P4 = 0, P7 = 4, P8 = -9, P10 = 20, P11 = -40;
        private const short P1 = 6000, P2 = 4000, P9 = 3000;
        #endregion

        public static readonly Bmp388Chip Chip = new Bmp388Chip();

        private readonly byte[] registers = new byte[0x80];

        private Bmp388Chip()
        {
            Reset();
        }

        public override bool Answers(int slaveAddress)
        {
            return slaveAddress == SlaveAddress;
        }

        public override byte Read(int slaveAddress, int register)
        {
            if (register == REG_DATA && (registers[REG_PWR_CTRL] & 0x30) == 0x30) Measure();
            return register < registers.Length ? registers[register] : (byte)0;
        }

        /// <summary>
        /// Writing PWR_CTRL with forced mode takes one measurement and returns to sleep; normal mode
        /// measures on every read of the data registers; CMD 0xB6 resets the chip.
        /// </summary>
        public override bool Write(int slaveAddress, int register, byte value)
        {
            if (register == REG_CMD)
            {
                if (value == CMD_SOFTRESET) Reset();
                return true;
            }
            if (register < REG_PWR_CTRL || register >= REG_NVM_PAR) return false;
            registers[register] = value;
            int mode = (value >> 4) & 0x03;
            if (register == REG_PWR_CTRL && (mode == 1 || mode == 2))
            {
                Measure();
                registers[REG_PWR_CTRL] &= 0x0F;
            }
            return true;
        }

        private void Reset()
        {
            Array.Clear(registers, 0, registers.Length);
            registers[REG_CHIP_ID] = CHIP_ID;
            registers[REG_STATUS] = 0x10;
            registers[REG_DATA + 2] = registers[REG_DATA + 5] = 0x80;
            byte[] nvm = unchecked(new byte[]
            {
                (byte)T1, (byte)(T1 >> 8), (byte)T2, (byte)(T2 >> 8), (byte)T3, (byte)P1, (byte)(P1 >> 8), (byte)P2, (byte)(P2 >> 8),
                (byte)P3, (byte)P4, (byte)P5, (byte)(P5 >> 8), (byte)P6, (byte)(P6 >> 8), (byte)P7, (byte)P8, (byte)P9, (byte)(P9 >> 8),
                (byte)P10, (byte)P11,
            });
            nvm.CopyTo(registers, REG_NVM_PAR);
        }

        /// <summary>
        /// Puts the raw readings of the sensed air into DATA_0-5 (24 bits each, LSB first), for each
        /// enabled measurement, and flags them ready in STATUS.
        /// </summary>
        private void Measure()
        {
            double pressurePa = Sensed("BMP388.Pressure", 101.325) * 1000;
            double celsius = Sensed("BMP388.Temperature", 25);

            double parT1 = T1 * 256.0, parT2 = T2 / Math.Pow(2, 30), parT3 = T3 / Math.Pow(2, 48);
            // t_lin = parT2·d + parT3·d², d = raw − parT1: the positive root of the quadratic.
            double d = parT3 == 0 ? celsius / parT2 : (-parT2 + Math.Sqrt(parT2 * parT2 + 4 * parT3 * celsius)) / (2 * parT3);
            uint rawTemperature = Clamp(parT1 + d);
            double tLin = parT2 * (rawTemperature - parT1) + parT3 * Math.Pow(rawTemperature - parT1, 2);

            // Newton's method on the compensation polynomial, which rises steeply in the raw value.
            double raw = 5e6;
            for (int i = 0; i < 50; i++)
            {
                double step = (Compensate(raw, tLin) - pressurePa) / ((Compensate(raw + 1, tLin) - Compensate(raw - 1, tLin)) / 2);
                raw -= step;
                if (Math.Abs(step) < 0.01) break;
            }
            uint rawPressure = Clamp(raw);

            byte pwr = registers[REG_PWR_CTRL];
            if ((pwr & 0x01) != 0) Put(REG_DATA, rawPressure);
            if ((pwr & 0x02) != 0) Put(REG_DATA + 3, rawTemperature);
            registers[REG_STATUS] = (byte)(0x10 | ((pwr & 0x01) != 0 ? 0x20 : 0) | ((pwr & 0x02) != 0 ? 0x40 : 0));
        }

        /// <summary>
        /// The datasheet's pressure compensation (Pa) of a raw reading at t_lin.
        /// </summary>
        private static double Compensate(double raw, double tLin)
        {
            double p1 = (P1 - Math.Pow(2, 14)) / Math.Pow(2, 20), p2 = (P2 - Math.Pow(2, 14)) / Math.Pow(2, 29);
            double p3 = P3 / Math.Pow(2, 32), p4 = P4 / Math.Pow(2, 37), p5 = P5 * 8.0, p6 = P6 / Math.Pow(2, 6);
            double p7 = P7 / Math.Pow(2, 8), p8 = P8 / Math.Pow(2, 15), p9 = P9 / Math.Pow(2, 48);
            double p10 = P10 / Math.Pow(2, 48), p11 = P11 / Math.Pow(2, 65);
            double out1 = p5 + p6 * tLin + p7 * tLin * tLin + p8 * tLin * tLin * tLin;
            double out2 = raw * (p1 + p2 * tLin + p3 * tLin * tLin + p4 * tLin * tLin * tLin);
            return out1 + out2 + raw * raw * (p9 + p10 * tLin) + raw * raw * raw * p11;
        }

        private static uint Clamp(double raw)
        {
            return (uint)Math.Max(0, Math.Min(0xFFFFFF, Math.Round(raw)));
        }

        private void Put(int register, uint value)
        {
            registers[register] = (byte)value;
            registers[register + 1] = (byte)(value >> 8);
            registers[register + 2] = (byte)(value >> 16);
        }

        /// <summary>
        /// A value from DeviceSimulator.config beside the exe, read afresh each time.
        /// </summary>
        private static double Sensed(string key, double fallback)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceSimulator.config");
            if (!File.Exists(path)) return fallback;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                double value;
                if (eq > 0 && line.Substring(0, eq).Trim() == key
                    && double.TryParse(line.Substring(eq + 1).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return value;
            }
            return fallback;
        }
    }
}
