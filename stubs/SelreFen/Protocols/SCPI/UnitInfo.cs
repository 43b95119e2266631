// Stands in for SelreFen.Protocols.SCPI.UnitInfo: a unit a numeric parameter may carry.
namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// A unit a &lt;Numeric&gt; parameter may end with ("5mv"); the value reaches the handler in the base unit.
    /// </summary>
    public class UnitInfo
    {
        /// <summary>
        /// Defines a unit as a factor of its base unit.
        /// </summary>
        public UnitInfo(UnitType type, string name, string baseUnit, double factor)
        {
            Type = type;
            Name = name;
            BaseUnit = baseUnit;
            Factor = factor;
        }

        /// <summary>
        /// The quantity.
        /// </summary>
        public UnitType Type { get; private set; }

        /// <summary>
        /// The unit as sent after the number.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The unit the handler receives the value in.
        /// </summary>
        public string BaseUnit { get; private set; }

        /// <summary>
        /// Base units per unit.
        /// </summary>
        public double Factor { get; private set; }
    }
}
