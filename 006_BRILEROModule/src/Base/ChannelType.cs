/*
 * Classifies channels by measured quantity; TemperatureM shares value 3 with Temperature.
 */
namespace BRILERO.Module.Base
{
    public enum ChannelType
    {
        None = -1,
        Indication = 0,
        Electrical = 1,
        Pressure = 2,
        Temperature = 3,
        TemperatureM = 3,
        Humidity = 4,
    }
}
