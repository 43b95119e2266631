// Stand-in for SelreFen.Protocols.Universal.iUniversalDispatcher: sends a command's bytes and reads
// the reply up to one of the command's terminators.
using System;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Universal
{
    public class iUniversalDispatcher : IDispatcher
    {
        public const int DefaultTimeout = 500;

        private readonly object sync = new object();

        public iUniversalDispatcher(iSerialCommClient client)
        {
            Client = client;
        }

        public iSerialCommClient Client { get; private set; }

        public object Execute(object command)
        {
            return Execute(command, null);
        }

        /// <summary>
        /// Returns an iUniversalResponse, or null when no terminated reply came in time. Line ends
        /// left before the reply text are skipped.
        /// </summary>
        public object Execute(object command, object policy)
        {
            iUniversalCommand cmd = command as iUniversalCommand;
            if (cmd == null) return null;
            iUniversalPolicy p = policy as iUniversalPolicy;
            int timeout = p != null ? p.Timeout : DefaultTimeout;

            lock (sync)
            {
                if (!Client.IsConnected && !Client.Connect()) return null;
                Client.Client.DiscardInBuffer();
                if (!Client.Send(cmd.Data)) return null;

                StringBuilder text = new StringBuilder();
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout);
                do
                {
                    Thread.Sleep(2);
                    text.Append(Encoding.ASCII.GetString(Client.Receive()));
                    string reply = text.ToString().TrimStart('\r', '\n');
                    int end = reply.IndexOfAny(cmd.Terminators);
                    if (end >= 0) return new iUniversalResponse(reply.Substring(0, end));
                }
                while (DateTime.UtcNow < deadline);
                return null;
            }
        }
    }
}
