using System;
using System.IO;

namespace BRILERO.Core.Platform
{
    /// <summary>
    /// Reboot, registry flush and boot logo of the device. On this machine none of them acts on the
    /// host: each request is recorded as a line in Platform.log under the user data folder, and the
    /// boot logo is copied to the system folder where the boot loader would read it.
    /// </summary>
    public static class PlatformHelper
    {
        #region 方法
        /// <summary>
        /// Reboots the device (recorded).
        /// </summary>
        public static void ReBoot()
        {
            Record("ReBoot");
        }

        /// <summary>
        /// Writes the registry to persistent storage (recorded).
        /// </summary>
        public static void SaveRegistry()
        {
            Record("SaveRegistry");
        }

        /// <summary>
        /// Makes the image the boot logo; false when it does not exist or cannot be copied.
        /// </summary>
        public static bool SetBootLogo(string imagePath)
        {
            try
            {
                string source = (imagePath ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar);
                if (!File.Exists(source)) return false;
                string target = string.Format("{0}\\BootLogo{1}", FilePath.System, Path.GetExtension(source)).Replace('\\', Path.DirectorySeparatorChar);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
                File.Copy(source, target, true);
                Record("SetBootLogo " + imagePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static void Record(string request)
        {
            try
            {
                string log = string.Format("{0}\\Platform.log", FilePath.UserData).Replace('\\', Path.DirectorySeparatorChar);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(log)));
                File.AppendAllText(log, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, request, Environment.NewLine));
            }
            catch (Exception)
            {
                // A request that cannot be recorded is dropped, as the device would drop it.
            }
        }
        #endregion
    }
}
