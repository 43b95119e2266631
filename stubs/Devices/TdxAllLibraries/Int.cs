// Stand-in for TdxAllLibraries.Int (Toradex CE interrupt library): a handle and nothing else, as no
// caller waits on an interrupt.
using System;

namespace BRILERO.Core.Platform.TdxAllLibraries
{
    public static class Int
    {
        public static IntPtr Int_Init()
        {
            return new IntPtr(0x1D00);
        }

        public static bool Int_Deinit(IntPtr handle)
        {
            return handle != IntPtr.Zero;
        }
    }
}
