using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace BRILERO.Module.Common
{
    /// <summary>
    /// A process value with its unit and display resolution; changing the unit converts the value.
    /// </summary>
    public class TVar
    {
        #region Properties
        /// <summary>
        /// The value in Unit.
        /// </summary>
        public double Value { get; protected set; }

        /// <summary>
        /// The unit of Value.
        /// </summary>
        public Unit Unit { get; protected set; }

        /// <summary>
        /// Significant digits shown.
        /// </summary>
        public int Digits { get; protected set; }

        /// <summary>
        /// Decimals shown.
        /// </summary>
        public int Decimals { get; protected set; }

        /// <summary>
        /// The value formatted with Decimals.
        /// </summary>
        public string ValueText
        {
            get { return TextConverter.Format(Value, Decimals); }
        }

        /// <summary>
        /// The unit's name ("" without a unit).
        /// </summary>
        public virtual string UnitName
        {
            get { return Unit == null ? string.Empty : Unit.Name; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// A value 0 in the range's unit and resolution.
        /// </summary>
        public TVar(TRange range) : this(range.Unit, range.Digits, range.Decimals) { }

        /// <summary>
        /// A value 0 in the unit, 7 digits and 2 decimals.
        /// </summary>
        public TVar(Unit unit) : this(unit, TRange.DIGITS_LIMIT, 2) { }

        /// <summary>
        /// A value 0 in the unit and resolution.
        /// </summary>
        public TVar(Unit unit, int digits, int decimals)
        {
            Unit = unit;
            Digits = digits;
            Decimals = decimals;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the var to a value given in the unit 'from', converted into the var's unit.
        /// </summary>
        public static void SetValue(TVar var, double value, Unit from)
        {
            if (var != null) var.SetValue(value, from);
        }

        /// <summary>
        /// Gives the var a new unit (its value converted) and resolution.
        /// </summary>
        public static void SetUnit(TVar var, Unit unit, int digits, int decimals)
        {
            if (var != null) var.SetUnit(unit, digits, decimals);
        }

        /// <summary>
        /// Gives the var a new resolution.
        /// </summary>
        public static void SetDigits(TVar var, int digits, int decimals)
        {
            if (var == null) return;
            var.Digits = digits;
            var.Decimals = decimals;
        }

        /// <summary>
        /// Sets the value given in the unit 'from', converted into this var's unit.
        /// </summary>
        public void SetValue(double value, Unit from)
        {
            Value = Unit.Convert(value, from, Unit);
        }

        /// <summary>
        /// Takes a new unit (the value converted) and resolution.
        /// </summary>
        public void SetUnit(Unit unit, int digits, int decimals)
        {
            Value = Unit.Convert(Value, Unit, unit);
            Unit = unit;
            Digits = digits;
            Decimals = decimals;
        }
        #endregion
    }
}
