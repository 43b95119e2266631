using System.Drawing;
using System.Drawing.Imaging;

namespace BRILERO.Windows.Drawing
{
    /// <summary>
    /// Grey and darkened copies of images, for disabled and weakened controls. Each call returns
    /// a new Bitmap the caller owns.
    /// </summary>
    public static class ImageConverter
    {
        private static Bitmap Apply(Image image, ColorMatrix matrix)
        {
            Bitmap result = new Bitmap(image.Width, image.Height);
            using (Graphics g = Graphics.FromImage(result))
            using (ImageAttributes attr = new ImageAttributes())
            {
                attr.SetColorMatrix(matrix);
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attr);
            }
            return result;
        }

        private static ColorMatrix Gray()
        {
            return new ColorMatrix(new float[][]
            {
                new float[] { 0.3f, 0.3f, 0.3f, 0, 0 },
                new float[] { 0.59f, 0.59f, 0.59f, 0, 0 },
                new float[] { 0.11f, 0.11f, 0.11f, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { 0, 0, 0, 0, 1 },
            });
        }

        /// <summary>
        /// A grey copy; pixels of the default colour key stay the key colour, so the copy still
        /// draws transparent there.
        /// </summary>
        public static Bitmap ConvertToGray(Image image)
        {
            Bitmap result = ConvertToGrayWithoutDefaultKeyColor(image);
            Bitmap source = image as Bitmap ?? new Bitmap(image);
            Color key = BRILERO.Windows.Forms.GraphicsHelper.DefaultColorKey;
            for (int y = 0; y < source.Height; y++)
                for (int x = 0; x < source.Width; x++)
                    if (source.GetPixel(x, y).ToArgb() == key.ToArgb())
                        result.SetPixel(x, y, key);
            if (!object.ReferenceEquals(source, image))
                source.Dispose();
            return result;
        }

        /// <summary>
        /// A grey copy of every pixel.
        /// </summary>
        public static Bitmap ConvertToGrayWithoutDefaultKeyColor(Image image)
        {
            return Apply(image, Gray());
        }

        /// <summary>
        /// A copy at half brightness.
        /// </summary>
        public static Bitmap MakeDarker(Image image)
        {
            ColorMatrix m = new ColorMatrix();
            m.Matrix00 = m.Matrix11 = m.Matrix22 = 0.5f;
            return Apply(image, m);
        }
    }
}
