// Stands in for SelreFen.Protocols.SCPI.ErrorType: the SCPI error class of a queued error.
namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// The class of a queued error; each sets its bit of the standard event status register.
    /// </summary>
    public enum ErrorType
    {
        Command_Error,
        Execution_Error,
        Device_Specific_Error,
    }
}
