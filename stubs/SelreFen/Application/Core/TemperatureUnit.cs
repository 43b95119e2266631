// Stand-in for SelreFen.Application.Core.TemperatureUnit (SelreFen framework): °C, °F and K.
namespace SelreFen.Application.Core
{
    /// <summary>
    /// Temperature units; values convert through °C.
    /// </summary>
    public class TemperatureUnit : Unit
    {
        #region Fields
        /// <summary>
        /// Degrees Celsius (id 1001, the id the profiles default to).
        /// </summary>
        public static readonly TemperatureUnit C = new TemperatureUnit(1001, "°C", 1.0, 0.0);

        /// <summary>
        /// Degrees Fahrenheit.
        /// </summary>
        public static readonly TemperatureUnit F = new TemperatureUnit(1002, "°F", 1.8, 32.0);

        /// <summary>
        /// Kelvin.
        /// </summary>
        public static readonly TemperatureUnit K = new TemperatureUnit(1003, "K", 1.0, 273.15);

        private readonly double scale;
        private readonly double offset;
        #endregion

        #region Constructors
        private TemperatureUnit(int id, string name, double scale, double offset) : base(id, name)
        {
            this.scale = scale;
            this.offset = offset;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Converts a temperature difference in °C into the unit (no offset).
        /// </summary>
        public static double ConvertDiffFromCelsius(double value, TemperatureUnit unit)
        {
            return unit == null ? value : value * unit.scale;
        }

        /// <summary>
        /// Temperature units convert into each other.
        /// </summary>
        protected override bool IsSameKind(Unit other)
        {
            return other is TemperatureUnit;
        }

        /// <summary>
        /// The value in °C.
        /// </summary>
        protected override double ToBase(double value)
        {
            return (value - offset) / scale;
        }

        /// <summary>
        /// The value in this unit of a value in °C.
        /// </summary>
        protected override double FromBase(double value)
        {
            return value * scale + offset;
        }
        #endregion
    }
}
