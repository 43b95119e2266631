// Stands in for SelreFen.Protocols.SCPI.CommandError: SCPI command errors (-100 to -199).
namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// SCPI command errors; the listener queues them for lines it cannot parse.
    /// </summary>
    public enum CommandError
    {
        NoError = 0,
        Type_mismatch = -104,
        Parameter_not_allowed = -108,
        Missing_parameter = -109,
        Undefined_header = -113,
    }
}
