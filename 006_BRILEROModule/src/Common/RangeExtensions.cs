using SelreFen.Application.Core;

namespace BRILERO.Module.Common
{
    /// <summary>
    /// Instance forms of the static TRange/TPressureRange setters, as BMP calls them.
    /// </summary>
    public static class RangeExtensions
    {
        /// <summary>
        /// TRange.SetUnit on this range.
        /// </summary>
        public static bool SetUnit(this TRange range, Unit unit)
        {
            return TRange.SetUnit(range, unit);
        }

        /// <summary>
        /// TRange.SetDigits on this range.
        /// </summary>
        public static bool SetDigits(this TRange range, int digits)
        {
            return TRange.SetDigits(range, digits);
        }

        /// <summary>
        /// TPressureRange.SetPUnitAndPType on this range.
        /// </summary>
        public static void SetPUnitAndPType(this TPressureRange range, PressureUnit unit, PressureType pType, TPressureRange orgRange)
        {
            TPressureRange.SetPUnitAndPType(range, unit, pType, orgRange);
        }
    }
}
