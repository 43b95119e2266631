// Stands in for SelreFen.Protocols.SCPI: one parameter of a parsed command.
namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// One declared parameter of a command; an omitted optional parameter has an empty Value.
    /// </summary>
    public class ParamInfo
    {
        /// <summary>
        /// Keeps the parameter text.
        /// </summary>
        public ParamInfo(string value)
        {
            Value = value;
        }

        /// <summary>
        /// The parameter as sent (quoted strings keep their quotes), choices in the pattern's spelling.
        /// </summary>
        public string Value { get; private set; }
    }
}
