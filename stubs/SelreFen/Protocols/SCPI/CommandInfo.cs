// Stands in for SelreFen.Protocols.SCPI.CommandInfo: a parsed command handed to its handler.
namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// A parsed command: its header and parameter text, parameters and numeric suffixes.
    /// </summary>
    public class CommandInfo
    {
        /// <summary>
        /// The header as sent, e.g. "MEAS:FILT:ENAB".
        /// </summary>
        public string HeaderPart { get; set; }

        /// <summary>
        /// The parameter text as sent, after the header.
        /// </summary>
        public string ParamPart { get; set; }

        /// <summary>
        /// One entry per parameter the pattern declares, in order.
        /// </summary>
        public ParamInfo[] ParamInfo { get; set; }

        /// <summary>
        /// The numeric suffix of each header node that takes one (1 when omitted).
        /// </summary>
        public int[] NumericSuffix { get; set; }

        /// <summary>
        /// The parse result.
        /// </summary>
        public CommandError ErrorMessage { get; set; }
    }
}
