// Stand-in for SelreFen.Application.Core.FactorialUnit (SelreFen framework): a unit that is a
// multiple of a reference unit (value in reference = value × Factor).
namespace SelreFen.Application.Core
{
    /// <summary>
    /// A unit that is a fixed multiple of its reference unit.
    /// </summary>
    public class FactorialUnit : Unit
    {
        #region Properties
        /// <summary>
        /// The unit this one is a multiple of (itself for a reference unit).
        /// </summary>
        public Unit Reference { get; private set; }

        /// <summary>
        /// Value in the reference unit per 1 of this unit.
        /// </summary>
        public double Factor { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// A multiple of a reference unit; a null reference makes the unit its own reference.
        /// </summary>
        public FactorialUnit(int id, string name, Unit reference, double factor) : base(id, name)
        {
            Reference = reference ?? this;
            Factor = factor;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Factorial units convert into the units that share their reference.
        /// </summary>
        protected override bool IsSameKind(Unit other)
        {
            FactorialUnit f = other as FactorialUnit;
            return f != null && ReferenceEquals(f.Reference, Reference);
        }

        /// <summary>
        /// The value in the reference unit.
        /// </summary>
        protected override double ToBase(double value)
        {
            return value * Factor;
        }

        /// <summary>
        /// The value in this unit of a value in the reference unit.
        /// </summary>
        protected override double FromBase(double value)
        {
            return value / Factor;
        }
        #endregion
    }
}
