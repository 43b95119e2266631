using SelreFen.IO.Profile;

namespace BRILERO.Core.Settings.Configs
{
    /// <summary>
    /// Bluetooth LE settings, kept in BLESettings.Config under the profiles config folder. A setter
    /// keeps the value only when the profile write succeeds.
    /// </summary>
    public class BLESettings
    {
        #region 常量
        private static readonly iProfile Profile = new iProfile(string.Format("{0}\\BLESettings.Config", FilePath.Profiles_Config));
        private static readonly string GeneralSection = "General";
        #endregion

        #region 静态属性
        private static bool _IsOpened = ReadIsOpened();
        /// <summary>
        /// Whether Bluetooth is switched on (off unless stored).
        /// </summary>
        public static bool IsOpened
        {
            get { return _IsOpened; }
            set { if (Profile.SetValue(GeneralSection, "IsOpened", value)) _IsOpened = value; }
        }

        private static string _Name = Profile.GetValue(GeneralSection, "Name");
        /// <summary>
        /// The advertised name ("" unless stored).
        /// </summary>
        public static string Name
        {
            get { return _Name; }
            set { if (Profile.SetValue(GeneralSection, "Name", value)) _Name = value; }
        }
        #endregion

        #region 方法
        private static bool ReadIsOpened()
        {
            bool b;
            return bool.TryParse(Profile.GetValue(GeneralSection, "IsOpened"), out b) && b;
        }
        #endregion
    }
}
