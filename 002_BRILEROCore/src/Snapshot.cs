using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace BRILERO.Core
{
    /// <summary>
    /// Screen snapshots, saved as PNG files named by their time in the SD card's snapshot folder.
    /// </summary>
    public class Snapshot
    {
        #region 字段
        private static readonly Snapshot entity = new Snapshot();
        #endregion

        #region 属性
        /// <summary>
        /// The single instance.
        /// </summary>
        public static Snapshot Entity
        {
            get { return entity; }
        }

        /// <summary>
        /// Most snapshots kept; a full folder takes no more.
        /// </summary>
        public int Max
        {
            get { return 100; }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Saves the screen as a snapshot; false without an SD card, with a full folder or when the
        /// screen cannot be read.
        /// </summary>
        public bool CopyScreen()
        {
            try
            {
                if (!Directory.Exists(FilePath.SDCard.Replace('\\', Path.DirectorySeparatorChar))) return false;
                string folder = FilePath.Snapshots.Replace('\\', Path.DirectorySeparatorChar);
                Directory.CreateDirectory(folder);
                if (Directory.GetFiles(folder).Length >= Max) return false;
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                    }
                    bitmap.Save(Path.Combine(folder, DateTime.Now.ToString("yyyyMMddHHmmss") + ".png"), ImageFormat.Png);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
