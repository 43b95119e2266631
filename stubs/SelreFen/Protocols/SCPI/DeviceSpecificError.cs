// Stands in for SelreFen.Protocols.SCPI.DeviceSpecificError: SCPI device-specific errors (-300 to -399).
namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// SCPI device-specific errors; the instrument defines its own (CustomError) and names none here.
    /// </summary>
    public enum DeviceSpecificError
    {
    }
}
