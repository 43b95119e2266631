// Stand-in for SelreFen.Application.Core.GeneralUnit (SelreFen framework): the general units the
// stability settings name (percent, and Celsius, the same unit as TemperatureUnit.C).
namespace SelreFen.Application.Core
{
    /// <summary>
    /// General units.
    /// </summary>
    public class GeneralUnit : Unit
    {
        #region Fields
        /// <summary>
        /// Percent.
        /// </summary>
        public static readonly GeneralUnit Percent = new GeneralUnit(4001, "%");
        #endregion

        #region Properties
        /// <summary>
        /// Degrees Celsius (TemperatureUnit.C).
        /// </summary>
        public static Unit Celsius
        {
            get { return TemperatureUnit.C; }
        }
        #endregion

        #region Constructors
        private GeneralUnit(int id, string name) : base(id, name)
        {
        }
        #endregion
    }
}
