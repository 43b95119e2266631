// Stand-in for the ASCII line protocol of SelreFen.Protocols.Ascii: what AsciiDispatcher and
// AsyncAsciiDispatcher share (sending a command line, cutting received text into lines).
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Ascii
{
    /// <summary>
    /// A command is a text line (the dispatcher ends it with CR); its reply is the next received
    /// line. Lines starting with '*' are burst lines the module sends on its own, never replies.
    /// </summary>
    public abstract class AsciiDispatcherBase : IDispatcher
    {
        public const int DefaultTimeout = 500;

        protected readonly object sync = new object();
        private readonly StringBuilder rx = new StringBuilder();

        protected AsciiDispatcherBase(iSerialCommClient client)
        {
            Client = client;
        }

        public iSerialCommClient Client { get; private set; }

        public object Execute(object command)
        {
            return Execute(command, null);
        }

        /// <summary>
        /// command is the line to send (a string); policy the reply timeout in ms (an int, default
        /// 500). Returns the reply line without its line end, or null when none came in time.
        /// </summary>
        public object Execute(object command, object policy)
        {
            string text = command as string;
            if (text == null) return null;
            int timeout = policy is int ? (int)policy : DefaultTimeout;

            lock (sync)
            {
                if (!Client.IsConnected && !Client.Connect()) return null;
                List<string> replies = new List<string>();
                Collect(replies);
                if (!Client.Send(Encoding.ASCII.GetBytes(text + "\r"))) return null;

                replies.Clear();
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout);
                do
                {
                    Thread.Sleep(2);
                    Collect(replies);
                    if (replies.Count > 0) return replies[0];
                }
                while (DateTime.UtcNow < deadline);
                return null;
            }
        }

        /// <summary>
        /// Takes received text; each complete line goes to OnBurstLine or into replies.
        /// </summary>
        protected void Collect(List<string> replies)
        {
            if (!Client.IsConnected) return;
            rx.Append(Encoding.ASCII.GetString(Client.Receive()));
            string all = rx.ToString();
            int end = all.LastIndexOfAny(new char[] { '\r', '\n' });
            if (end < 0) return;
            rx.Remove(0, end + 1);
            foreach (string line in all.Substring(0, end).Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.StartsWith("*")) OnBurstLine(line);
                else replies.Add(line);
            }
        }

        /// <summary>
        /// Drops every byte received and not yet cut into lines.
        /// </summary>
        protected void ClearInput()
        {
            Client.Client.DiscardInBuffer();
            rx.Length = 0;
        }

        protected abstract void OnBurstLine(string line);
    }
}
