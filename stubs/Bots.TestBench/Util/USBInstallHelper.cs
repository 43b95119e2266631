// Stand-in for Bots.TestBench.Util.USBInstall.USBInstallHelper, the Windows USB driver installer. Nothing is
// installed on this machine: a setup is recorded in USBInstall.log beside the program, and a driver counts as
// installed once a setup was recorded.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Bots.TestBench.Util.USBInstall
{
    /// <summary>
    /// Checks and installs the USB device driver.
    /// </summary>
    public static class USBInstallHelper
    {
        private static string LogPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "USBInstall.log"); }
        }

        /// <summary>
        /// True when the driver of the device is installed.
        /// </summary>
        public static Task<bool> CheckStateAsync(int vid, int pid)
        {
            return Task.Run(() => File.Exists(LogPath));
        }

        /// <summary>
        /// Installs the extracted driver (recorded).
        /// </summary>
        public static Task SetupAsync()
        {
            return Task.Run(() => File.AppendAllText(LogPath, DateTime.Now.ToString("s") + " driver setup requested" + Environment.NewLine));
        }
    }
}
