// Stands in for SelreFen.Protocols.SCPI.SCommand: a command pattern and its handler.
using SelreFen.Protocols.SCPI.Framewroks;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// One entry of the command table: a pattern such as "MEASure:FILTer CH1|CH2,0|1,&lt;Numeric&gt;[,&lt;Numeric&gt;]" and its handler.
    /// </summary>
    public class SCommand
    {
        /// <summary>
        /// Compiles the pattern and keeps the handler.
        /// </summary>
        public SCommand(string pattern, CommandHandler handler)
        {
            Pattern = new CommandPattern(pattern);
            Handler = handler;
        }

        /// <summary>
        /// The compiled pattern.
        /// </summary>
        public CommandPattern Pattern { get; private set; }

        /// <summary>
        /// The handler the matching command is dispatched to.
        /// </summary>
        public CommandHandler Handler { get; private set; }
    }
}
