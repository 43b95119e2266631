using System.Globalization;
using SelreFen.IO.Profile;

namespace BRILERO.Core.Settings
{
    /// <summary>
    /// Electrical limits of the temperature channels (mV for thermocouples, Ω for resistance
    /// thermometers), read from ChannelOverRangeLimit.Config under the profiles config folder, with
    /// the defaults below where the file has no value.
    /// </summary>
    public class ChannelOverRangeLimitConfig
    {
        #region 常量
        private static readonly string TMSection = "TM";
        #endregion

        #region 静态属性
        /// <summary>
        /// Lowest thermocouple input, mV.
        /// </summary>
        public static double TM_TC_LRV { get; private set; }

        /// <summary>
        /// Highest thermocouple input, mV.
        /// </summary>
        public static double TM_TC_URV { get; private set; }

        /// <summary>
        /// Lowest resistance input, Ω.
        /// </summary>
        public static double TM_RTD_LRV { get; private set; }

        /// <summary>
        /// Highest resistance input of the 400 Ω range.
        /// </summary>
        public static double TM_RTD400_URV { get; private set; }

        /// <summary>
        /// Highest resistance input of the 4 kΩ range.
        /// </summary>
        public static double TM_RTD4K_URV { get; private set; }
        #endregion

        #region 构造
        static ChannelOverRangeLimitConfig()
        {
            iProfile profile = new iProfile(string.Format("{0}\\ChannelOverRangeLimit.Config", FilePath.Profiles_Config));
            TM_TC_LRV = Read(profile, "TM_TC_LRV", -12);
            TM_TC_URV = Read(profile, "TM_TC_URV", 80);
            TM_RTD_LRV = Read(profile, "TM_RTD_LRV", 0);
            TM_RTD400_URV = Read(profile, "TM_RTD400_URV", 410);
            TM_RTD4K_URV = Read(profile, "TM_RTD4K_URV", 4100);
        }

        private static double Read(iProfile profile, string key, double defaultValue)
        {
            double v;
            return double.TryParse(profile.GetValue(TMSection, key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
        #endregion
    }
}
