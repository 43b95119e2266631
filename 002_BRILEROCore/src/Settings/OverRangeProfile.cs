using System.Globalization;
using SelreFen.IO.Profile;

namespace BRILERO.Core.Settings
{
    /// <summary>
    /// Over-range limits of the external pressure modules, as fractions of the range span, and the
    /// zero limit as a fraction of the upper range value; read from OverRangeProfile.Config under
    /// the profiles config folder, with the defaults below where the file has no value.
    /// </summary>
    public class OverRangeProfile
    {
        #region 常量
        private static readonly string PressureSection = "Pressure";
        #endregion

        #region 静态属性
        /// <summary>
        /// Over-range below LRV, fraction of the span.
        /// </summary>
        public static double PLowLimit { get; private set; }

        /// <summary>
        /// Over-range alarm below LRV, fraction of the span.
        /// </summary>
        public static double PLowLowLimit { get; private set; }

        /// <summary>
        /// Over-range above URV, fraction of the span.
        /// </summary>
        public static double PHighLimit { get; private set; }

        /// <summary>
        /// Over-range alarm above URV, fraction of the span.
        /// </summary>
        public static double PHighHighLimit { get; private set; }

        /// <summary>
        /// Largest reading a zero accepts, fraction of URV.
        /// </summary>
        public static double ModuleZeroLimit { get; private set; }
        #endregion

        #region 构造
        static OverRangeProfile()
        {
            iProfile profile = new iProfile(string.Format("{0}\\OverRangeProfile.Config", FilePath.Profiles_Config));
            PLowLimit = Read(profile, "PLowLimit", 0.05);
            PLowLowLimit = Read(profile, "PLowLowLimit", 0.1);
            PHighLimit = Read(profile, "PHighLimit", 0.05);
            PHighHighLimit = Read(profile, "PHighHighLimit", 0.1);
            ModuleZeroLimit = Read(profile, "ModuleZeroLimit", 0.05);
        }

        private static double Read(iProfile profile, string key, double defaultValue)
        {
            double v;
            return double.TryParse(profile.GetValue(PressureSection, key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
        #endregion
    }
}
