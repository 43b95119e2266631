using BRILERO.Module.Common;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;

namespace BRILERO.Module.ChannelConfigs
{
    /// <summary>
    /// Configuration of a thermocouple channel: sensor, unit, decimals and the cold junction,
    /// compared by value through == and !=.
    /// </summary>
    public class TCConfig : SensorConfig
    {
        #region Properties
        /// <summary>
        /// How the cold junction is compensated.
        /// </summary>
        public CJCType CjcType { get; set; }

        /// <summary>
        /// The fixed cold-junction temperature in °C.
        /// </summary>
        public double FixedCJCValue_Celsius { get; set; }

        /// <summary>
        /// The resistance thermometer measuring an external cold junction.
        /// </summary>
        public TemperatureSensor ExtCJCSensor { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// An empty configuration (filled by object initializers).
        /// </summary>
        public TCConfig() { }

        /// <summary>
        /// A full thermocouple configuration.
        /// </summary>
        public TCConfig(TemperatureSensor sensor, TemperatureUnit unit, int decimals, CJCType cjcType, double fixedCjcCelsius, TemperatureSensor extCjcSensor)
            : base(sensor, unit, decimals)
        {
            CjcType = cjcType;
            FixedCJCValue_Celsius = fixedCjcCelsius;
            ExtCJCSensor = extCjcSensor;
        }
        #endregion

        #region Operators
        /// <summary>
        /// True when both sides are null or every setting matches.
        /// </summary>
        public static bool operator ==(TCConfig c1, TCConfig c2)
        {
            if (object.Equals(c1, null) || object.Equals(c2, null)) return object.Equals(c1, c2);
            return SameSensor(c1.Sensor, c2.Sensor) && c1.TUnit == c2.TUnit && c1.DecimalsForSensor == c2.DecimalsForSensor
                && c1.CjcType == c2.CjcType && c1.FixedCJCValue_Celsius == c2.FixedCJCValue_Celsius && SameSensor(c1.ExtCJCSensor, c2.ExtCJCSensor);
        }

        /// <summary>
        /// The negation of ==.
        /// </summary>
        public static bool operator !=(TCConfig c1, TCConfig c2)
        {
            return !(c1 == c2);
        }
        #endregion
    }
}
