using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;

namespace RecoveryMonitor
{
    /// <summary>
    /// USB ids, registry reset, OS flash and reboot. On this machine nothing is flashed or rebooted: each
    /// request is recorded as a line in RecoveryMonitor.Platform.log beside the exe, a flash raises the
    /// kernel version in the registry as a new image would, and a reboot ends the process.
    /// </summary>
    public static class PlatformHelper
    {
        #region 常量
        private static readonly string UsbKey = "HKEY_LOCAL_MACHINE\\Drivers\\USB\\FunctionDrivers";
        private static readonly string IdentKey = "HKEY_LOCAL_MACHINE\\Ident";
        #endregion

        #region 方法
        /// <summary>
        /// Reads the USB function's vendor and product ids (0 when unset).
        /// </summary>
        public static void GetVIDPID(out ushort vid, out ushort pid)
        {
            vid = Convert.ToUInt16(Registry.GetValue(UsbKey, "idVendor", 0) ?? 0);
            pid = Convert.ToUInt16(Registry.GetValue(UsbKey, "idProduct", 0) ?? 0);
        }

        /// <summary>
        /// Writes the USB function's vendor and product ids.
        /// </summary>
        public static void SetVIDPID(ushort vid, ushort pid)
        {
            Registry.SetValue(UsbKey, "idVendor", (int)vid, RegistryValueKind.DWord);
            Registry.SetValue(UsbKey, "idProduct", (int)pid, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Resets the saved registry to its defaults, which drops the USB ids.
        /// </summary>
        public static void ClearRegistry()
        {
            Registry.LocalMachine.DeleteSubKeyTree("Drivers\\USB\\FunctionDrivers", false);
            Record("ClearRegistry");
        }

        /// <summary>
        /// Flashes the OS image; false when the image is missing. The new image's kernel version is the
        /// recorded one with its last part raised by one.
        /// </summary>
        public static bool UpdateSystem(string binPath)
        {
            if (string.IsNullOrEmpty(binPath) || !File.Exists(binPath))
            {
                Record("UpdateSystem failed: no image " + binPath);
                return false;
            }
            string version = Registry.GetValue(IdentKey, "KernelVersion", "").ToString();
            int dot = version.LastIndexOf('.') + 1;
            string flashed = version.Substring(0, dot) + (int.Parse(version.Substring(dot)) + 1);
            Registry.SetValue(IdentKey, "KernelVersion", flashed);
            Record(string.Format("UpdateSystem {0} ({1} bytes): KernelVersion {2} -> {3}", binPath, new FileInfo(binPath).Length, version, flashed));
            return true;
        }

        /// <summary>
        /// Reboots the device: recorded, then the process ends.
        /// </summary>
        public static void ReBoot()
        {
            Record("ReBoot");
            Environment.Exit(0);
        }

        /// <summary>
        /// Reboots the device after the delay: recorded, then the process ends.
        /// </summary>
        public static void Reboot(uint delay)
        {
            Thread.Sleep((int)delay);
            Record(string.Format("Reboot({0})", delay));
            Environment.Exit(0);
        }

        private static void Record(string text)
        {
            string log = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "RecoveryMonitor.Platform.log");
            File.AppendAllText(log, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, text, Environment.NewLine));
        }
        #endregion
    }
}
