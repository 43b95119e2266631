/*
 * Checks the WebP codec wrapper from both sides. A two-colour bitmap is saved to a temporary file,
 * its RIFF/WEBP header is checked, and it is loaded back with colours allowed to drift within
 * tolerances. Separately, bytes without that header must be refused with a plain Exception
 * carrying a fixed message.
 */
using System;
using System.Drawing;
using System.IO;
using Noesis.Drawing.Imaging.WebP;
using Xunit;

namespace BRILERO.Tests.Controls
{
    /// <summary>
    /// WebP images through WebPFormat and its native codec.
    /// </summary>
    public class WebPFormatTests
    {
        [Fact]
        public void ImageRoundTripsThroughAFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".webp");
            using (Bitmap image = new Bitmap(16, 8))
            {
                for (int x = 0; x < 16; x++)
                    for (int y = 0; y < 8; y++)
                        image.SetPixel(x, y, x < 8 ? Color.FromArgb(200, 30, 40) : Color.FromArgb(20, 60, 220));
                WebPFormat.SaveToFile(file, 100, image);
            }
            try
            {
                byte[] bytes = File.ReadAllBytes(file);
                // A RIFF container starts with "RIFF" and four size bytes, then the form type, so
                // "WEBP" sits at offset 8.
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
                Assert.Equal("WEBP", System.Text.Encoding.ASCII.GetString(bytes, 8, 4));
                using (Bitmap back = WebPFormat.LoadFromFile(file))
                {
                    Assert.Equal(new Size(16, 8), back.Size);
                    // Each sample lies well inside its 8-pixel half (x 2 and x 13), away from the
                    // seam at x 8 where compression blurs the two colours.
                    Color left = back.GetPixel(2, 4), right = back.GetPixel(13, 4);
                    Assert.InRange(left.R, 180, 220);
                    Assert.InRange(left.B, 20, 60);
                    Assert.InRange(right.R, 0, 40);
                    Assert.InRange(right.B, 200, 240);
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the temp file is not left behind.
                File.Delete(file);
            }
        }

        [Fact]
        public void DataThatIsNotWebPIsRefused()
        {
            // Assert.Throws demands exactly Exception, so a subclass thrown here would fail the
            // test.
            Exception e = Assert.Throws<Exception>(() => WebPFormat.Load(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }));
            Assert.Equal("Invalid WebP image.", e.Message);
        }
    }
}
