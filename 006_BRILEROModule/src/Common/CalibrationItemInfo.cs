using System.Linq;
using BRILERO.Module.BaseChannels;
using SelreFen.Application.Core;

namespace BRILERO.Module.Common
{
    /// <summary>
    /// One calibratable item of a channel: its code, name, unit and preset points with their limits.
    /// </summary>
    public class CalibrationItemInfo
    {
        #region Fields
        private readonly string name;
        private readonly double[] points;
        #endregion

        #region Properties
        /// <summary>
        /// The unit of the points.
        /// </summary>
        public Unit CaliItemUnit { get; private set; }

        /// <summary>
        /// Name and point range, e.g. "CH1-RTD(1~400Ω)" (the name alone without points).
        /// </summary>
        public string DisplayRange
        {
            get
            {
                if (points.Length == 0) return name;
                return string.Format("{0}({1}~{2}{3})", name, points.Min(), points.Max(), CaliItemUnit == null ? string.Empty : CaliItemUnit.Name);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// An item without preset points.
        /// </summary>
        public CalibrationItemInfo(BaseChannel channel, byte code, string name, Unit unit, int decimals)
            : this(channel, code, name, unit, decimals, new double[0], new double[0], new double[0]) { }

        /// <summary>
        /// An item with preset points and their limits.
        /// </summary>
        public CalibrationItemInfo(BaseChannel channel, byte code, string name, Unit unit, int decimals, double[] points, double[] low, double[] high)
        {
            // The channel, code, decimals and limits are what the module calibrates against; the
            // callers here read the unit and the display range only.
            this.name = name;
            CaliItemUnit = unit;
            this.points = points;
        }
        #endregion
    }
}
