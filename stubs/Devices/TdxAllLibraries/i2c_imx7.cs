// Stand-in for TdxAllLibraries.i2c_imx7 (Toradex CE i.MX7 I²C library): transfers go to the
// simulated chips of the board: the 24AA16 EEPROM (0x50-0x57) and the BMP388 barometer (0x76).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BRILERO.Core.Platform.TdxAllLibraries.TdxCommon;

namespace BRILERO.Core.Platform.TdxAllLibraries
{
    /// <summary>
    /// A transfer goes to the chip at "SlaveAddr", starting at register "RegisterAddr"; the driver
    /// keeps both per handle. A slave nothing answers transfers no byte (result 0).
    /// </summary>
    public static class i2c_imx7
    {
        private static readonly I2cDevice[] Board = { Eeprom24AA16.Chip, Bmp388Chip.Chip };

        private class Bus
        {
            public bool Open;
            public readonly Dictionary<string, int> Config = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        }

        private static readonly Dictionary<IntPtr, Bus> buses = new Dictionary<IntPtr, Bus>();
        private static int nextHandle = 0x12C0;

        public static IntPtr Imx7I2c_Init(string port)
        {
            lock (buses)
            {
                IntPtr handle = new IntPtr(nextHandle++);
                buses[handle] = new Bus();
                return handle;
            }
        }

        public static bool Imx7I2c_Open(IntPtr handle)
        {
            Bus bus = Find(handle);
            if (bus == null) return false;
            bus.Open = true;
            return true;
        }

        public static bool Imx7I2c_Close(IntPtr handle)
        {
            Bus bus = Find(handle);
            if (bus == null) return false;
            bus.Open = false;
            return true;
        }

        public static bool Imx7I2c_Deinit(IntPtr handle)
        {
            lock (buses) return buses.Remove(handle);
        }

        public static bool Imx7I2c_SetConfigInt(IntPtr handle, string name, int value, ParamStorageType storage)
        {
            Bus bus = Find(handle);
            if (bus == null || string.IsNullOrEmpty(name)) return false;
            lock (bus) bus.Config[name] = value;
            return true;
        }

        /// <summary>
        /// Writes count bytes from data; returns the bytes the chip took.
        /// </summary>
        public static uint Imx7I2c_Write(IntPtr handle, IntPtr data, int count)
        {
            I2cDevice chip;
            int slave, register;
            if (!Select(handle, out chip, out slave, out register) || count < 0) return 0;
            byte[] bytes = new byte[count];
            Marshal.Copy(data, bytes, 0, count);
            uint n = 0;
            lock (chip)
            {
                while (n < count && chip.Write(slave, register + (int)n, bytes[n])) n++;
            }
            return n;
        }

        /// <summary>
        /// Reads count bytes into data; returns the bytes read.
        /// </summary>
        public static uint Imx7I2c_Read(IntPtr handle, IntPtr data, int count)
        {
            I2cDevice chip;
            int slave, register;
            if (!Select(handle, out chip, out slave, out register) || count < 0) return 0;
            byte[] bytes = new byte[count];
            lock (chip)
            {
                for (int i = 0; i < count; i++) bytes[i] = chip.Read(slave, register + i);
            }
            Marshal.Copy(bytes, 0, data, count);
            return (uint)count;
        }

        private static Bus Find(IntPtr handle)
        {
            lock (buses)
            {
                Bus bus;
                return buses.TryGetValue(handle, out bus) ? bus : null;
            }
        }

        private static bool Select(IntPtr handle, out I2cDevice chip, out int slave, out int register)
        {
            chip = null;
            slave = register = 0;
            Bus bus = Find(handle);
            if (bus == null || !bus.Open) return false;
            lock (bus)
            {
                if (!bus.Config.TryGetValue("SlaveAddr", out slave)) return false;
                bus.Config.TryGetValue("RegisterAddr", out register);
            }
            int s = slave;
            chip = Array.Find(Board, c => c.Answers(s));
            return chip != null;
        }
    }
}
