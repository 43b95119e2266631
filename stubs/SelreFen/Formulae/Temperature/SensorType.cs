// Stand-in for SelreFen.Formulae.Temperature.SensorType of the SelreFen framework: the sensor groups the
// thermal calculator offers.
namespace SelreFen.Formulae.Temperature
{
    /// <summary>
    /// Sensor group: a built-in thermocouple, a built-in RTD, or a sensor of the sensor library.
    /// </summary>
    public enum SensorType
    {
        TC = 0,
        RTD = 1,
        Calibration_Sensor = 2,
    }
}
