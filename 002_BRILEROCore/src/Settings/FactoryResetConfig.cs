using SelreFen.IO.Profile;

namespace BRILERO.Core.Settings
{
    /// <summary>
    /// Reset requests that the next start carries out (factory reset, and whether it includes the
    /// manufacturer data), kept in FactoryReset.Config under the profiles config folder. A setter
    /// keeps the value only when the profile write succeeds.
    /// </summary>
    public class FactoryResetConfig
    {
        #region 常量
        private static readonly iProfile Profile = new iProfile(string.Format("{0}\\FactoryReset.Config", FilePath.Profiles_Config));
        private static readonly string GeneralSection = "General";
        #endregion

        #region 静态属性
        private static bool _FactoryReset = ReadBool("FactoryReset");
        /// <summary>
        /// A factory reset is requested.
        /// </summary>
        public static bool FactoryReset
        {
            get { return _FactoryReset; }
            set { if (Profile.SetValue(GeneralSection, "FactoryReset", value)) _FactoryReset = value; }
        }

        private static bool _ManufactureReset = ReadBool("ManufactureReset");
        /// <summary>
        /// The reset also clears the manufacturer data.
        /// </summary>
        public static bool ManufactureReset
        {
            get { return _ManufactureReset; }
            set { if (Profile.SetValue(GeneralSection, "ManufactureReset", value)) _ManufactureReset = value; }
        }
        #endregion

        #region 方法
        private static bool ReadBool(string key)
        {
            bool b;
            return bool.TryParse(Profile.GetValue(GeneralSection, key), out b) && b;
        }
        #endregion
    }
}
