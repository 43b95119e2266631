using SelreFen.Application.Core;

namespace BRILERO.Module.Common
{
    /// <summary>
    /// A pressure value that also carries its type; gauge and absolute differ by the atmosphere.
    /// </summary>
    public class TPressureVar : TVar
    {
        #region Properties
        /// <summary>
        /// Gauge or absolute.
        /// </summary>
        public PressureType PType { get; protected set; }
        #endregion

        #region Constructors
        /// <summary>
        /// A value 0 in the range's unit, resolution and type.
        /// </summary>
        public TPressureVar(TPressureRange range) : base(range)
        {
            PType = range.PType;
        }

        /// <summary>
        /// A value 0 of the type, unit and resolution.
        /// </summary>
        public TPressureVar(PressureType pType, Unit unit, int digits, int decimals) : base(unit, digits, decimals)
        {
            PType = pType;
        }
        #endregion

        #region Methods
        /// <summary>
        /// A pressure in kPa of type 'from' as type 'to', atm being the atmosphere in kPa (only a
        /// change between absolute and another type moves the value).
        /// </summary>
        public static double ConvertPType(double kPa, PressureType from, PressureType to, double atm)
        {
            if (from == PressureType.Absolute && to != PressureType.Absolute) return kPa - atm;
            if (from != PressureType.Absolute && to == PressureType.Absolute) return kPa + atm;
            return kPa;
        }

        /// <summary>
        /// Changes the var's type, converting its value through the atmosphere (kPa).
        /// </summary>
        public static void SetPType(TPressureVar var, PressureType pType, float atm)
        {
            if (var != null) var.SetPType(pType, atm);
        }

        /// <summary>
        /// Sets a value given in a unit and type, converted into the var's type and unit.
        /// </summary>
        public static void SetTypeAndValue(TPressureVar var, double value, Unit unit, PressureType pType, float atm)
        {
            if (var == null) return;
            double kPa = ConvertPType(Unit.Convert(value, unit, PressureUnit.kPa), pType, var.PType, atm);
            var.SetValue(kPa, PressureUnit.kPa);
        }

        /// <summary>
        /// Changes the type, converting the value through the atmosphere (kPa).
        /// </summary>
        public void SetPType(PressureType pType, float atm)
        {
            double kPa = ConvertPType(Unit.Convert(Value, Unit, PressureUnit.kPa), PType, pType, atm);
            PType = pType;
            SetValue(kPa, PressureUnit.kPa);
        }
        #endregion
    }
}
