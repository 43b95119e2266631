// Stand-in for SelreFen.OS.Platform.USBFn, the USB function controller's VID/PID settings. They
// are kept in a file beside the program; the host's USB is never re-enumerated.
using System;
using System.Globalization;
using System.IO;

namespace SelreFen.OS.Platform
{
    /// <summary>
    /// The USB vendor and product ids the instrument announces.
    /// </summary>
    public static class USBFn
    {
        private static string FilePath
        {
            get { return Path.Combine(Utility.StartupPath, "usbfn.vidpid"); }
        }

        /// <summary>
        /// How often a controller restart was requested.
        /// </summary>
        public static int UpdateRequests { get; private set; }

        public static bool GetVIDPID(out ushort vid, out ushort pid)
        {
            vid = 0;
            pid = 0;
            if (!File.Exists(FilePath))
                return false;
            string[] f = File.ReadAllText(FilePath).Trim().Split(',');
            return f.Length == 2 && ushort.TryParse(f[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out vid)
                && ushort.TryParse(f[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out pid);
        }

        public static bool SetVIDPID(ushort vid, ushort pid)
        {
            File.WriteAllText(FilePath, string.Format("{0:X4},{1:X4}", vid, pid));
            return true;
        }

        /// <summary>
        /// Records the request to restart the USB function controller.
        /// </summary>
        public static void UpdateUFNController()
        {
            UpdateRequests++;
        }
    }
}
