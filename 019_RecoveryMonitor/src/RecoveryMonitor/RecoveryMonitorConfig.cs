using System;
using System.IO;
using System.Reflection;
using SelreFen.IO.Profile;

namespace RecoveryMonitor
{
    /// <summary>
    /// The monitor's state, kept in RecoveryMonitor.Config beside the exe. Every getter reads the file
    /// and every setter writes it at once, because the state must survive the reboot that follows.
    /// </summary>
    public static class RecoveryMonitorConfig
    {
        #region 常量
        private static readonly string Section = "RecoveryMonitor";
        private static iProfile _profile = null;
        #endregion

        #region 静态属性
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                    _profile = new iProfile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "RecoveryMonitor.Config"));
                return _profile;
            }
        }

        /// <summary>
        /// An OS update is pending: the next start takes the flash branch.
        /// </summary>
        public static bool IsSystemUpdate
        {
            get { return bool.Parse(Profile.GetValue(Section, "IsSystemUpdate", "False")); }
            set { Profile.SetValue(Section, "IsSystemUpdate", value); }
        }

        /// <summary>
        /// The OS image to flash.
        /// </summary>
        public static string BinPath
        {
            get { return Profile.GetValue(Section, "BinPath", ""); }
            set { Profile.SetValue(Section, "BinPath", value); }
        }

        /// <summary>
        /// The kernel version recorded when the update was requested.
        /// </summary>
        public static string SystemVersion
        {
            get { return Profile.GetValue(Section, "SystemVersion", ""); }
            set { Profile.SetValue(Section, "SystemVersion", value); }
        }

        /// <summary>
        /// The USB vendor id to restore after the flash.
        /// </summary>
        public static ushort VendorId
        {
            get { return ushort.Parse(Profile.GetValue(Section, "VendorId", "0")); }
            set { Profile.SetValue(Section, "VendorId", value); }
        }

        /// <summary>
        /// The USB product id to restore after the flash.
        /// </summary>
        public static ushort ProductId
        {
            get { return ushort.Parse(Profile.GetValue(Section, "ProductId", "0")); }
            set { Profile.SetValue(Section, "ProductId", value); }
        }

        /// <summary>
        /// The program started once on the next normal start.
        /// </summary>
        public static string AutoRunPath
        {
            get { return Profile.GetValue(Section, "AutoRunPath", ""); }
            set { Profile.SetValue(Section, "AutoRunPath", value); }
        }

        /// <summary>
        /// Flash attempts left.
        /// </summary>
        public static int RebootCount
        {
            get { return int.Parse(Profile.GetValue(Section, "RebootCount", "0")); }
            set { Profile.SetValue(Section, "RebootCount", value); }
        }

        /// <summary>
        /// Milliseconds the started program is given before the process list is checked.
        /// </summary>
        public static int CheckWaitTime
        {
            get { return int.Parse(Profile.GetValue(Section, "CheckWaitTime", "30000")); }
        }

        /// <summary>
        /// The instrument program looked for in the process list.
        /// </summary>
        public static string AppName
        {
            get { return Profile.GetValue(Section, "AppName", "BRILERO.exe"); }
        }

        /// <summary>
        /// The bootloader looked for in the process list.
        /// </summary>
        public static string BootName
        {
            get { return Profile.GetValue(Section, "BootName", "Bootloader.exe"); }
        }

        /// <summary>
        /// The recovery program started when neither program runs.
        /// </summary>
        public static string RecoveryPath
        {
            get { return Profile.GetValue(Section, "RecoveryPath", "\\FlashDisk\\BRILERO\\boot_serialport_recovery.exe"); }
        }
        #endregion
    }
}
