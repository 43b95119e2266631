// Stand-in for SelreFen.Application.Core.PressureUnit (SelreFen framework): pressure units, all
// converted through kPa with the conventional factors.
namespace SelreFen.Application.Core
{
    /// <summary>
    /// Pressure units; kPa is the reference of every one.
    /// </summary>
    public class PressureUnit : FactorialUnit
    {
        #region Fields
        /// <summary>
        /// Kilopascal, the reference unit.
        /// </summary>
        public static readonly PressureUnit kPa = new PressureUnit(2001, "kPa", null, 1.0);

        /// <summary>
        /// Pascal.
        /// </summary>
        public static readonly PressureUnit Pa = new PressureUnit(2002, "Pa", kPa, 0.001);

        /// <summary>
        /// Megapascal.
        /// </summary>
        public static readonly PressureUnit MPa = new PressureUnit(2003, "MPa", kPa, 1000.0);

        /// <summary>
        /// Hectopascal.
        /// </summary>
        public static readonly PressureUnit hPa = new PressureUnit(2004, "hPa", kPa, 0.1);

        /// <summary>
        /// Millibar.
        /// </summary>
        public static readonly PressureUnit mbar = new PressureUnit(2005, "mbar", kPa, 0.1);

        /// <summary>
        /// Bar.
        /// </summary>
        public static readonly PressureUnit bar = new PressureUnit(2006, "bar", kPa, 100.0);

        /// <summary>
        /// Pound-force per square inch.
        /// </summary>
        public static readonly PressureUnit psi = new PressureUnit(2007, "psi", kPa, 6.894757293168);

        /// <summary>
        /// Millimetre of mercury (0 °C).
        /// </summary>
        public static readonly PressureUnit mmHg = new PressureUnit(2008, "mmHg", kPa, 0.133322387415);

        /// <summary>
        /// Inch of mercury (0 °C).
        /// </summary>
        public static readonly PressureUnit inHg = new PressureUnit(2009, "inHg", kPa, 3.386388640341);

        /// <summary>
        /// Millimetre of water (conventional, 9.80665 Pa).
        /// </summary>
        public static readonly PressureUnit mmH2O = new PressureUnit(2010, "mmH2O", kPa, 0.00980665);

        /// <summary>
        /// Inch of water (conventional).
        /// </summary>
        public static readonly PressureUnit inH2O = new PressureUnit(2011, "inH2O", kPa, 0.24908891);

        /// <summary>
        /// Kilogram-force per square centimetre.
        /// </summary>
        public static readonly PressureUnit kgfcm2 = new PressureUnit(2012, "kgf/cm2", kPa, 98.0665);

        /// <summary>
        /// Every pressure unit, kPa first.
        /// </summary>
        public static readonly PressureUnit[] All = { kPa, Pa, MPa, hPa, mbar, bar, psi, mmHg, inHg, mmH2O, inH2O, kgfcm2 };
        #endregion

        #region Constructors
        private PressureUnit(int id, string name, Unit reference, double factor) : base(id, name, reference, factor)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// A float pressure converted between pressure units.
        /// </summary>
        public static float Convert(float value, PressureUnit from, PressureUnit to)
        {
            return (float)Convert((double)value, from, to);
        }

        /// <summary>
        /// A pressure in the unit converted to kPa (a null unit is taken as kPa).
        /// </summary>
        public static double ConverttoKPa(double value, PressureUnit unit)
        {
            return Convert(value, unit, kPa);
        }

        /// <summary>
        /// A pressure in kPa converted to the unit (a null unit is taken as kPa).
        /// </summary>
        public static double ConvertFromKPa(double value, PressureUnit unit)
        {
            return Convert(value, kPa, unit);
        }
        #endregion
    }
}
