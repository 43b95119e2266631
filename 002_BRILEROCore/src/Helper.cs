using System.Threading;
using SelreFen.Application.Core;

namespace BRILERO.Core
{
    /// <summary>
    /// Small helpers the modules share.
    /// </summary>
    public static class Helper
    {
        #region 常量
        /// <summary>
        /// Atmosphere in kPa between gauge and absolute pressure, as TPressureRange uses it.
        /// </summary>
        public const double ATMOSPHERE_KPA = 100.0;
        #endregion

        #region 方法
        /// <summary>
        /// Pins a thread to the device's measurement core. This machine's scheduler places threads
        /// itself, so nothing is changed.
        /// </summary>
        public static void SetThreadAffinity(Thread thread)
        {
        }

        /// <summary>
        /// A pressure in the unit converted from one pressure type to another (absolute = gauge +
        /// 100 kPa; other pairs are left as they are).
        /// </summary>
        public static double PTypeConvert(double value, PressureUnit unit, PressureType from, PressureType to)
        {
            double atm = PressureUnit.ConvertFromKPa(ATMOSPHERE_KPA, unit);
            if (from == PressureType.Absolute && to != PressureType.Absolute) return value - atm;
            if (from != PressureType.Absolute && to == PressureType.Absolute) return value + atm;
            return value;
        }
        #endregion
    }
}
