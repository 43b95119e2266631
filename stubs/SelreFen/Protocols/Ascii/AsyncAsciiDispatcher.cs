// Stand-in for SelreFen.Protocols.Ascii.AsyncAsciiDispatcher: command/reply lines plus the burst
// lines ('*' first) a module sends on its own, kept for ReadLastBurstData/ReadBurstDataList.
using System.Collections.Generic;
using SelreFen.Comm.Core;

namespace SelreFen.Protocols.Ascii
{
    public class AsyncAsciiDispatcher : AsciiDispatcherBase
    {
        private readonly List<string> bursts = new List<string>();
        private string lastBurst;

        public AsyncAsciiDispatcher(iSerialCommClient client)
            : base(client)
        {
        }

        /// <summary>
        /// Drops received text and every burst line kept (e.g. before a baud-rate change).
        /// </summary>
        public void ClearReceived()
        {
            lock (sync)
            {
                if (Client.IsConnected) ClearInput();
                bursts.Clear();
                lastBurst = null;
            }
        }

        /// <summary>
        /// The newest burst line, or null. With clear it is taken, so the next call gives null until
        /// the module sends another.
        /// </summary>
        public string ReadLastBurstData(bool clear)
        {
            lock (sync)
            {
                Collect(new List<string>());
                string line = lastBurst;
                if (clear) lastBurst = null;
                return line;
            }
        }

        /// <summary>
        /// Every burst line received since the last call, oldest first.
        /// </summary>
        public List<string> ReadBurstDataList()
        {
            lock (sync)
            {
                Collect(new List<string>());
                List<string> list = new List<string>(bursts);
                bursts.Clear();
                return list;
            }
        }

        protected override void OnBurstLine(string line)
        {
            lastBurst = line;
            bursts.Add(line);
        }
    }
}
