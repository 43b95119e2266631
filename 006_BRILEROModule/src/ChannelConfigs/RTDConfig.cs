using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;

namespace BRILERO.Module.ChannelConfigs
{
    /// <summary>
    /// Configuration of a resistance thermometer channel.
    /// </summary>
    public class RTDConfig : SensorConfig
    {
        #region Constructors
        /// <summary>
        /// An empty configuration (filled by object initializers).
        /// </summary>
        public RTDConfig() { }

        /// <summary>
        /// A configuration of sensor, unit and decimals.
        /// </summary>
        public RTDConfig(TemperatureSensor sensor, TemperatureUnit unit, int decimals) : base(sensor, unit, decimals) { }
        #endregion
    }
}
