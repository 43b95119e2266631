// Stand-in for SelreFen.OS.COPYDATASTRUCT, RECT and OSMemoryStatus (the Win32/CE structures).
using System;
using System.Runtime.InteropServices;

namespace SelreFen.OS
{
    /// <summary>
    /// The WM_COPYDATA payload: a number and a block of bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public int dwData;
        public int cbData;
        public IntPtr lpData;
    }

    /// <summary>
    /// A window rectangle.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width { get { return Right - Left; } }
        public int Height { get { return Bottom - Top; } }
    }

    /// <summary>
    /// MEMORYSTATUS as GlobalMemoryStatus fills it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct OSMemoryStatus
    {
        public int dwLength;
        public uint dwMemoryLoad;
        public uint dwTotalPhys;
        public uint dwAvailPhys;
        public uint dwTotalPageFile;
        public uint dwAvailPageFile;
        public uint dwTotalVirtual;
        public uint dwAvailVirtual;
    }
}
