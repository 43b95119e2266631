/*
 * Declares the native entry points that WebPFormat calls: read an image's dimensions, decode into
 * a locked bitmap's pixel buffer, encode a pixel buffer, and free an encoded buffer.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Noesis.Drawing.Imaging.WebP
{
    internal static class NoesisWebP
    {
        // Dll imports
        [DllImport("NoesisWebP.dll", EntryPoint="NoesisWebPGetDimensions")]
        public static extern int GetDimensions(out int oWidth, out int oHeight,
            IntPtr iWebPFileImage, int iWebPFileImageSize);

        [DllImport("NoesisWebP.dll", EntryPoint="NoesisWebPLoad")]
        public static extern int Load(IntPtr iBitmap, IntPtr iWebPFileImage, int iWebPFileImageSize);

        /// <summary>
        /// The encoded buffer returned through oWebPFileImage is native memory, so WebPFormat
        /// copies it into a managed array and then passes it to FreeImage.
        /// </summary>
        [DllImport("NoesisWebP.dll", EntryPoint="NoesisWebPSave")]
        public static extern int Save(out IntPtr oWebPFileImage, out int oWebPFileImageSize,
            IntPtr iBitmap, int iWidth, int iHeight, int iQuality);

        [DllImport("NoesisWebP.dll", EntryPoint="NoesisWebPFreeImage")]
        public static extern void FreeImage(IntPtr iWebPFileImage);
    }
}
