/*
 * Writes bytes to a 2048-byte I2C EEPROM through the i2c_imx7 driver. Initialize opens bus I2C2
 * and sets 7-bit device addresses, 8-bit register addresses and 100 kHz. Write splits the address
 * range into 8 pages of 256 bytes, picks the page through the device address, and sends one byte
 * per transfer.
 */
using System;
using BRILERO.Core.Platform.TdxAllLibraries;
using BRILERO.Core.Platform.TdxAllLibraries.TdxCommon;
using SelreFen.OS;

namespace BRILERO.Core.Platform
{
    /// <summary>
    /// EEPROM MP24AA16  2Kbyte / i2c
    /// </summary>
    public class MP24AA16
    {
        /// <summary>
        /// EEPROM Handle
        /// </summary>
        public static IntPtr Handle { get; private set; } = IntPtr.Zero;

        /// <summary>
        /// EEPROM是否已正确初始化
        /// </summary>
        private static bool IsHandleValid => (Handle != IntPtr.Zero) && (Handle != Native.INVALID_HANDLE_VALUE);

        /// <summary>
        /// EEPROM Pages
        /// </summary>
        private const int PAGES = 8;

        /// <summary>
        /// EEPROM Bytes per Page
        /// </summary>
        private const int PAGE_BYTES = 256; //2048 / PAGES

        /// <summary>
        /// EEPROM初始化
        /// </summary>
        /// <returns></returns>
        public static int Initialize()
        {
            // Returns 0 on success, -1 when no valid handle comes back, -2 when opening fails, and
            // -3 when any setting is refused.
            Handle = BRILERO.Core.Platform.TdxAllLibraries.i2c_imx7.Imx7I2c_Init("I2C2");
            if (!IsHandleValid)
                return -1;

            bool ret = i2c_imx7.Imx7I2c_Open(Handle);
            if (!ret)
                return -2;

            // The non-short-circuit & tries all three settings even if one fails; the result is
            // false if any of them failed.
            ret = i2c_imx7.Imx7I2c_SetConfigInt(Handle, "SlaveAddrSize", 7, ParamStorageType.StoreVolatile) &
                  i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddrSize", 8, ParamStorageType.StoreVolatile) &
                  i2c_imx7.Imx7I2c_SetConfigInt(Handle, "BitRateHz", 100000, ParamStorageType.StoreVolatile);
            if (!ret)
                return -3;

            return 0;
        }

        public static bool Write(ushort address, byte[] buff)
        {
            if (buff == null)
                return false;

            int len = buff.Length;
            // Checks where the write ends: address 2040 with 8 bytes ends at 2048 and passes,
            // while 9 bytes are rejected. The sum is an int, so it cannot wrap around.
            if (address + len > 2048)
                return false;

            int i;
            for (i = 0; i < len; i++)
            {
                // A zero return stops the loop, but earlier bytes stay written, so false can mean
                // a partial write. Each successful byte is followed by a 5 ms wait, so n bytes
                // take at least 5n ms.
                if (Write((ushort)(address + i), buff[i])==0)
                {
                    break;
                }
                System.Threading.Thread.Sleep(5);
            }
            if(i==len)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: addr 300 gives page 1 and register 44, so the device address becomes 0x51 and
        /// register 44 is written. Without a valid handle it returns 0, which the caller treats as
        /// failure; the two SetConfigInt results are not used.
        /// </summary>
        unsafe private static uint Write(ushort addr, byte dat)
        {
            uint ret = 0;

            ///计算Page
            byte page = (byte)(addr / PAGE_BYTES);
            // 计算addr
            byte reg = (byte)(addr % PAGE_BYTES);
            //拼接地址
            page |= 0x50;

            if (IsHandleValid)
            {
                i2c_imx7.Imx7I2c_SetConfigInt(Handle, "SlaveAddr", page, ParamStorageType.StoreVolatile);
                i2c_imx7.Imx7I2c_SetConfigInt(Handle, "RegisterAddr", reg, ParamStorageType.StoreVolatile);

                // Points at the parameter itself; the pointer is only used inside this synchronous
                // write call.
                byte* fBuf = &dat;
                ret = i2c_imx7.Imx7I2c_Write(Handle, (IntPtr)fBuf, 1);
            }

            return ret;
        }
    }
}
