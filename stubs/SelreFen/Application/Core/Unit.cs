// Stand-in for SelreFen.Application.Core.Unit (SelreFen framework): a measurement unit with an id
// and a display name. Units of one kind convert into each other; other pairs pass the value through.
namespace SelreFen.Application.Core
{
    /// <summary>
    /// A measurement unit: id, display name and conversion to the other units of its kind.
    /// </summary>
    public class Unit
    {
        #region Fields
        /// <summary>
        /// The unit of nothing (id -1, empty name).
        /// </summary>
        public static readonly Unit Empty = new Unit(-1, string.Empty);
        #endregion

        #region Properties
        /// <summary>
        /// Unit id, the number the profiles and the SCPI commands store.
        /// </summary>
        public int Id { get; protected set; }

        /// <summary>
        /// Display name ("°C", "kPa", ...).
        /// </summary>
        public string Name { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// A unit with its id and display name.
        /// </summary>
        public Unit(int id, string name)
        {
            Id = id;
            Name = name;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Converts a value from one unit to another of the same kind; a null unit, the same unit or
        /// units of different kinds leave the value as it is.
        /// </summary>
        public static double Convert(double value, Unit from, Unit to)
        {
            if (from == null || to == null || ReferenceEquals(from, to) || !from.IsSameKind(to)) return value;
            return to.FromBase(from.ToBase(value));
        }

        /// <summary>
        /// Whether a value of this unit can be converted into the other unit.
        /// </summary>
        protected virtual bool IsSameKind(Unit other)
        {
            return ReferenceEquals(this, other);
        }

        /// <summary>
        /// The value in the base unit of the kind.
        /// </summary>
        protected virtual double ToBase(double value)
        {
            return value;
        }

        /// <summary>
        /// The value in this unit of a value given in the base unit of the kind.
        /// </summary>
        protected virtual double FromBase(double value)
        {
            return value;
        }

        /// <summary>
        /// The display name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        #endregion
    }
}
