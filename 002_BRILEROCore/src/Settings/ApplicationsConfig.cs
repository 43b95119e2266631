using SelreFen.IO.Profile;

namespace BRILERO.Core.Settings
{
    /// <summary>
    /// Which optional applications are offered, kept in Applications.Config under the profiles
    /// config folder. A setter keeps the value only when the profile write succeeds.
    /// </summary>
    public class ApplicationsConfig
    {
        #region 常量
        private static readonly iProfile Profile = new iProfile(string.Format("{0}\\Applications.Config", FilePath.Profiles_Config));
        private static readonly string GeneralSection = "General";
        #endregion

        #region 静态属性
        private static bool _AgingEnabled = ReadBool("AgingEnabled");
        /// <summary>
        /// Whether the aging (burn-in) application is offered; off unless stored.
        /// </summary>
        public static bool AgingEnabled
        {
            get { return _AgingEnabled; }
            set { if (Profile.SetValue(GeneralSection, "AgingEnabled", value)) _AgingEnabled = value; }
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
