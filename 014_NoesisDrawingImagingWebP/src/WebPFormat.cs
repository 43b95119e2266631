/*
 * Converts between WebP bytes and 32-bit ARGB System.Drawing bitmaps through the native functions
 * in NoesisWebP. Loading pins the byte array and asks the native side for the dimensions. It then
 * allocates a matching bitmap, locks its pixels and lets the native decoder write straight into
 * them. Saving locks the bitmap for reading, has the native encoder produce a buffer, copies that
 * into a managed array and frees the native one. The stream and file overloads only buffer or
 * write bytes around these two core methods, and the overloads without a quality use the default
 * of 20.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Noesis.Drawing.Imaging.WebP
{
    /// <summary>
    /// This class is used to load .WEBP images as System.Drawing.Bitmaps.
    /// </summary>
    public class WebPFormat
    {
        //! Load WebP from memory
        public static Bitmap Load(byte[] iFileImage)
        {
            // Pinning stops the garbage collector from moving the array while native code reads it
            // through its raw address. The handle is released in the finally block.
            GCHandle pin = GCHandle.Alloc(iFileImage, GCHandleType.Pinned);
            BitmapData bitmapData = null;

            Bitmap bitmap = null;
            try
            {
                int width, height;
                if (NoesisWebP.GetDimensions(out width, out height, pin.AddrOfPinnedObject(), iFileImage.Length) != 0)
                {
                    throw new System.Exception("Invalid WebP image.");
                }

                // The bitmap is created in the same 32bpp ARGB format used for LockBits, because
                // the native decoder gets only Scan0 and no stride or pixel format.
                bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

                if (NoesisWebP.Load(bitmapData.Scan0, pin.AddrOfPinnedObject(), iFileImage.Length) != 0)
                {
                    throw new System.Exception("Invalid WebP image.");
                }

                return bitmap;
            }
            finally
            {
                // Both checks are needed. If GetDimensions fails, no bitmap exists yet. If
                // LockBits throws, bitmapData stays null and there is nothing to unlock.
                if (bitmap != null && bitmapData != null)
                {
                    bitmap.UnlockBits(bitmapData);
                }
                pin.Free();
            }
        }

        //! Load WebP from stream
        public static Bitmap LoadFromStream(Stream iStream)
        {
            MemoryStream memStream = new MemoryStream();

            byte[] buffer = new byte[65536];
            // Reads in 64 KiB chunks until Read returns zero or less, so the whole stream is
            // buffered before decoding, since Load needs the complete file image in one array.
            while (true)
            {
                int num = iStream.Read(buffer, 0, buffer.Length);
                if (num <= 0)
                {
                    break;
                }
                memStream.Write(buffer, 0, num);
            }

            return Load(memStream.ToArray());
        }

        //! Load WebP from file
        public static Bitmap LoadFromFile(string iFilename)
        {
            using (Stream stream = new FileStream(iFilename, FileMode.Open, FileAccess.Read))
            {
                Bitmap bitmap = LoadFromStream(stream);
                stream.Close();
                return bitmap;
            }
        }

        //! Save WebP with default quality to memory
        public static byte[] Save(Bitmap iImage)
        {
            return Save(sDefaultQuality, iImage);
        }

        //! Save WebP with quality to memory
        public static byte[] Save(int iQuality, Bitmap iImage)
        {
            BitmapData bitmapData = iImage.LockBits(new Rectangle(0, 0, iImage.Width, iImage.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            IntPtr output;
            int outputSize;
            try
            {
                if (NoesisWebP.Save(out output, out outputSize, bitmapData.Scan0, iImage.Width, iImage.Height, iQuality) != 0)
                {
                    throw new System.Exception("Unable to encode WebP image");
                }
            }
            finally
            {
                iImage.UnlockBits(bitmapData);
            }

            // This point is reached only after a successful encode, because a failure throws
            // inside the try. Copying before FreeImage keeps the result valid after the native
            // buffer is released.
            byte[] image = new byte[outputSize];
            Marshal.Copy(output, image, 0, outputSize);
            NoesisWebP.FreeImage(output);

            return image;
        }

        //! Save WebP with quality to stream
        public static void SaveToStream(Stream iStream, int iQuality, Bitmap iImage)
        {
            byte[] image = Save(iQuality, iImage);
            iStream.Write(image, 0, image.Length);
        }

        //! Save WebP with default quality to stream
        public static void SaveToStream(Stream iStream, Bitmap iImage)
        {
            SaveToStream(iStream, sDefaultQuality, iImage);
        }

        //! Save WebP with quality to file
        public static void SaveToFile(string iFilename, int iQuality, Bitmap iImage)
        {
            using (Stream stream = new FileStream(iFilename, FileMode.Create, FileAccess.Write))
            {
                SaveToStream(stream, iQuality, iImage);
                stream.Close();
            }
        }

        //! Save WebP with default quality to file
        public static void SaveToFile(string iFilename, Bitmap iImage)
        {
            SaveToFile(iFilename, sDefaultQuality, iImage);
        }

        private static readonly int sDefaultQuality = 20;
    }
}
