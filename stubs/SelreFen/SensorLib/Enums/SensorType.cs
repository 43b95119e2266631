// Stand-in for SelreFen.SensorLib.Enums.SensorType of the SelreFen framework: the kinds of sensor-library
// entry (the values are the smart sensor's type codes).
namespace SelreFen.SensorLib.Enums
{
    /// <summary>
    /// Kind of a sensor-library entry.
    /// </summary>
    public enum SensorType
    {
        /// <summary>
        /// RTD by Callendar–Van Dusen coefficients.
        /// </summary>
        RTDCVD = 1,
        /// <summary>
        /// SPRT by ITS-90 deviation coefficients.
        /// </summary>
        RTDSPRT = 2,
    }
}
