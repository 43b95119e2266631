// Stand-in for TdxAllLibraries.gpio (Toradex CE GPIO library): the board's pins as levels in
// memory. An output holds what was driven; an input reads the level the board gives it.
using System;
using System.Collections.Generic;
using BRILERO.Core.Platform.TdxAllLibraries.TdxCommon;

namespace BRILERO.Core.Platform.TdxAllLibraries
{
    public static class gpio
    {
        private static readonly IntPtr Handle = new IntPtr(0x6910);
        private static readonly Dictionary<int, tIoLevel> levels = new Dictionary<int, tIoLevel>();
        private static readonly Dictionary<int, tIoDirection> directions = new Dictionary<int, tIoDirection>();

        /// <summary>
        /// Input levels of the board at rest: WillOFF (69) and ON_OFF (77) high, the adapter line
        /// (65) low as mains is present, 3.3 V good (102) and EXTP_FLAG (97) high.
        /// </summary>
        private static readonly Dictionary<int, tIoLevel> boardInputs = new Dictionary<int, tIoLevel>
        {
            { 65, tIoLevel.ioLow }, { 69, tIoLevel.ioHigh }, { 77, tIoLevel.ioHigh }, { 97, tIoLevel.ioHigh }, { 102, tIoLevel.ioHigh },
        };

        public static IntPtr Gpio_Init(string port)
        {
            return Handle;
        }

        public static bool Gpio_Open(IntPtr handle)
        {
            return handle == Handle;
        }

        public static bool Gpio_Close(IntPtr handle)
        {
            return handle == Handle;
        }

        public static bool Gpio_Deinit(IntPtr handle)
        {
            return handle == Handle;
        }

        public static bool Gpio_ConfigureAsGpio(IntPtr handle, uIo io)
        {
            return handle == Handle;
        }

        public static bool Gpio_SetDir(IntPtr handle, uIo io, tIoDirection direction)
        {
            if (handle != Handle) return false;
            lock (levels) directions[io.number] = direction;
            return true;
        }

        /// <summary>
        /// Pull settings have no effect on the simulated board.
        /// </summary>
        public static bool Gpio_SetConfigString(IntPtr handle, uIo io, string paramName, string paramValue, ParamStorageType storage)
        {
            return handle == Handle;
        }

        public static bool Gpio_SetLevel(IntPtr handle, uIo io, tIoLevel level)
        {
            if (handle != Handle) return false;
            lock (levels) levels[io.number] = level;
            return true;
        }

        /// <summary>
        /// An output reads back what was driven, an input the board's level; an unknown pin reads low.
        /// </summary>
        public static tIoLevel Gpio_GetLevel(IntPtr handle, uIo io)
        {
            lock (levels)
            {
                tIoDirection direction;
                tIoLevel level;
                bool output = directions.TryGetValue(io.number, out direction) && direction == tIoDirection.ioOutput;
                if (output && levels.TryGetValue(io.number, out level)) return level;
                if (boardInputs.TryGetValue(io.number, out level)) return level;
                return tIoLevel.ioLow;
            }
        }
    }
}
