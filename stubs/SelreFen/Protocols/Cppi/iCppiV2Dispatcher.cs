// Stand-in for the CPPI-V2 dispatcher of SelreFen.Protocols.Cppi: frames telegrams onto a serial
// client, matches replies and keeps the module's burst (auto-upload) telegrams.
using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// Frame (all multi-byte fields big-endian):
    /// SOF, destination address, source address, command (2 bytes), length N (2 bytes), N data
    /// bytes, checksum (low byte of the sum of every byte after SOF).
    /// SOF is 0xA5 for a command and its reply, 0xA6 for a burst telegram the module sends on its
    /// own. In a reply or burst the first data byte is the status and the block follows.
    /// A version-1 telegram (iCppiTelegram) goes out as SOF 0xA4 with a one-byte command and a
    /// one-byte length; a V2 module ignores it and no reply comes.
    /// </summary>
    public class iCppiV2Dispatcher : IDispatcher
    {
        public const byte SOF_V1 = 0xA4;
        public const byte SOF = 0xA5;
        public const byte SOF_BURST = 0xA6;
        public const int DefaultTimeout = 300;

        private readonly object sync = new object();
        private readonly List<byte> rx = new List<byte>();
        private readonly List<iCppiV2Telegram> replies = new List<iCppiV2Telegram>();
        private iCppiV2Telegram lastBurst;

        public iCppiV2Dispatcher(iSerialCommClient client, byte localAddress)
        {
            Client = client;
            LocalAddress = localAddress;
        }

        public iSerialCommClient Client { get; private set; }

        /// <summary>
        /// This side's address, the source of every command.
        /// </summary>
        public byte LocalAddress { get; private set; }

        public object Execute(object command)
        {
            return Execute(command, null);
        }

        /// <summary>
        /// Returns the module's reply (an iCppiV2Telegram), or null when none came within the
        /// policy's timeout.
        /// </summary>
        public object Execute(object command, object policy)
        {
            iCppiTelegram telegram = command as iCppiTelegram;
            if (telegram == null) return null;
            iCppiV2Policy p = policy as iCppiV2Policy;
            int timeout = p != null ? p.Timeout : DefaultTimeout;

            lock (sync)
            {
                if (!Client.IsConnected && !Client.Connect()) return null;
                Collect();
                replies.Clear();
                if (!Client.Send(Encode(telegram))) return null;

                DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout);
                do
                {
                    Thread.Sleep(2);
                    Collect();
                    iCppiV2Telegram reply = replies.Find(r => r.Address == telegram.Address && r.Command == telegram.Command);
                    if (reply != null) return reply;
                }
                while (DateTime.UtcNow < deadline);
                return null;
            }
        }

        /// <summary>
        /// The newest burst telegram received, or null. With clear, it is taken, so the next call
        /// gives null until the module sends another.
        /// </summary>
        public iCppiV2Telegram ReadLastBurstData(bool clear)
        {
            lock (sync)
            {
                if (!Client.IsConnected) return null;
                Collect();
                iCppiV2Telegram burst = lastBurst;
                if (clear) lastBurst = null;
                return burst;
            }
        }

        #region Framing
        private byte[] Encode(iCppiTelegram telegram)
        {
            List<byte> frame = new List<byte>();
            int n = telegram.Block.Length;
            if (telegram is iCppiV2Telegram)
            {
                frame.AddRange(new byte[] { SOF, telegram.Address, LocalAddress, (byte)(telegram.Command >> 8), (byte)telegram.Command, (byte)(n >> 8), (byte)n });
            }
            else
            {
                frame.AddRange(new byte[] { SOF_V1, telegram.Address, LocalAddress, (byte)telegram.Command, (byte)n });
            }
            frame.AddRange(telegram.Block);
            frame.Add(Checksum(frame, 1, frame.Count - 1));
            return frame.ToArray();
        }

        private static byte Checksum(List<byte> bytes, int start, int count)
        {
            int sum = 0;
            for (int i = start; i < start + count; i++) sum += bytes[i];
            return (byte)sum;
        }

        /// <summary>
        /// Takes received bytes and cuts them into telegrams addressed to this side; bytes that do
        /// not make a valid frame are skipped one at a time.
        /// </summary>
        private void Collect()
        {
            rx.AddRange(Client.Receive());
            while (rx.Count > 0)
            {
                if (rx[0] != SOF && rx[0] != SOF_BURST)
                {
                    rx.RemoveAt(0);
                    continue;
                }
                if (rx.Count < 8) return;
                int n = (rx[5] << 8) | rx[6];
                if (rx.Count < 8 + n) return;
                if (n < 1 || rx[7 + n] != Checksum(rx, 1, 6 + n) || rx[1] != LocalAddress)
                {
                    rx.RemoveAt(0);
                    continue;
                }
                byte[] block = rx.GetRange(8, n - 1).ToArray();
                iCppiV2Telegram telegram = new iCppiV2Telegram(rx[2], (ushort)((rx[3] << 8) | rx[4]), rx[7], block);
                if (rx[0] == SOF_BURST) lastBurst = telegram;
                else replies.Add(telegram);
                rx.RemoveRange(0, 8 + n);
            }
        }
        #endregion
    }
}
