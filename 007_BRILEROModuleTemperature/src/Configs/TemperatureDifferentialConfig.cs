using BRILERO.Module.ChannelConfigs;
using SelreFen.Application.Core;

namespace BRILERO.Module.Temperature.Configs
{
    /// <summary>
    /// Configuration of the differential channel (CH1 − CH2): display unit and decimals only.
    /// </summary>
    public class TemperatureDifferentialConfig : SensorConfig
    {
        public TemperatureDifferentialConfig(TemperatureUnit unit, int decimals)
            : base(null, unit, decimals)
        {
        }
    }
}
