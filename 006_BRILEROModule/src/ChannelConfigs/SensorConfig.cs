using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;

namespace BRILERO.Module.ChannelConfigs
{
    /// <summary>
    /// Configuration of a temperature channel: the sensor, the temperature unit and the decimals.
    /// </summary>
    public class SensorConfig : ChannelConfig
    {
        #region Properties
        /// <summary>
        /// The sensor measured.
        /// </summary>
        public TemperatureSensor Sensor { get; set; }

        /// <summary>
        /// The temperature unit shown.
        /// </summary>
        public TemperatureUnit TUnit { get; set; }

        /// <summary>
        /// Decimals shown for the sensor.
        /// </summary>
        public int DecimalsForSensor { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// An empty configuration (filled by object initializers).
        /// </summary>
        public SensorConfig() { }

        /// <summary>
        /// A configuration of sensor, unit and decimals.
        /// </summary>
        public SensorConfig(TemperatureSensor sensor, TemperatureUnit unit, int decimals)
        {
            Sensor = sensor;
            TUnit = unit;
            DecimalsForSensor = decimals;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Whether two sensors are the same one (same object or same name).
        /// </summary>
        protected static bool SameSensor(TemperatureSensor s1, TemperatureSensor s2)
        {
            if (ReferenceEquals(s1, s2)) return true;
            return s1 != null && s2 != null && s1.Name == s2.Name;
        }
        #endregion
    }
}
