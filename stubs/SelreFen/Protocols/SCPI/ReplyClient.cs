// Stands in for SelreFen.Protocols.SCPI: the client of an in-process command, keeping what is sent to it.
using System.Text;
using SelreFen.Comm.Core;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// Collects the replies the pre-dispatch hook sends for an in-process command.
    /// </summary>
    internal class ReplyClient : IClient
    {
        private StringBuilder text;

        /// <summary>
        /// Keeps a reply.
        /// </summary>
        public void Send(string reply)
        {
            if (text == null) text = new StringBuilder();
            else text.Append('\n');
            text.Append(reply);
        }

        /// <summary>
        /// The replies sent, or null when there were none.
        /// </summary>
        public string Text
        {
            get { return text == null ? null : text.ToString(); }
        }
    }
}
