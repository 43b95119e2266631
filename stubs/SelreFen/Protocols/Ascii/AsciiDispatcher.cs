// Stand-in for SelreFen.Protocols.Ascii.AsciiDispatcher: command/reply lines only; burst lines are dropped.
using SelreFen.Comm.Core;

namespace SelreFen.Protocols.Ascii
{
    public class AsciiDispatcher : AsciiDispatcherBase
    {
        public AsciiDispatcher(iSerialCommClient client)
            : base(client)
        {
        }

        protected override void OnBurstLine(string line)
        {
        }
    }
}
