// Stand-in for SelreFen.Application.Core.ElectricUnit (SelreFen framework): the electrical units the
// instrument measures, mV (thermocouples) and Ω (resistance thermometers).
namespace SelreFen.Application.Core
{
    /// <summary>
    /// Electrical units, each a multiple of its reference unit.
    /// </summary>
    public class ElectricUnit : FactorialUnit
    {
        #region Fields
        /// <summary>
        /// Millivolt.
        /// </summary>
        public static readonly ElectricUnit mV = new ElectricUnit(1201, "mV", null, 1.0);

        /// <summary>
        /// Ohm (id 1281, the id the sensor library stores for resistance sensors).
        /// </summary>
        public static readonly ElectricUnit ohm = new ElectricUnit(1281, "Ω", null, 1.0);
        #endregion

        #region Constructors
        private ElectricUnit(int id, string name, Unit reference, double factor) : base(id, name, reference, factor)
        {
        }
        #endregion
    }
}
