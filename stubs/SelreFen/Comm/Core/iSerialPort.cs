// Stand-in for SelreFen.Comm.Core.iSerialPort, the coredll serial port wrapper: the port is a TCP
// link to the address ports.config gives its name (PortMap); the comm calls work on that link.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SelreFen.Comm.Core
{
    /// <summary>
    /// A serial port. Open succeeds when the name is mapped, whether or not a device listens: like a
    /// cable with nothing on its far end, writes then go nowhere and nothing is received. The link
    /// is (re)made, at the address the map gives then, on open and on each write, so a device that
    /// comes up later is reached.
    /// </summary>
    public class iSerialPort
    {
        #region Comm constants and types
        /// <summary>
        /// A character was received.
        /// </summary>
        public const uint EV_RXCHAR = 0x0001;
        private const uint PURGE_RXCLEAR = 0x0008;

        /// <summary>
        /// The line status ClearCommError fills in.
        /// </summary>
        public struct COMSTAT
        {
            public uint fFlags;
            public uint cbInQue;
            public uint cbOutQue;
        }
        #endregion

        private static readonly Dictionary<int, iSerialPort> handles = new Dictionary<int, iSerialPort>();
        private static int nextHandle = 1;

        private readonly object sync = new object();
        private readonly List<byte> received = new List<byte>();
        private IPEndPoint endPoint;
        private Socket socket;

        public iSerialPort(string portName, int baudRate, int parity, int dataBits, StopBits stopBits)
        {
            PortName = portName;
            BaudRate = baudRate;
            Parity = parity;
            DataBits = dataBits;
            StopBits = stopBits;
            Handle = -1;
        }

        #region Properties
        public string PortName { get; private set; }
        public int BaudRate { get; set; }
        public int Parity { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }

        /// <summary>
        /// -1 while the port is closed.
        /// </summary>
        public int Handle { get; private set; }

        public bool IsOpen
        {
            get { return Handle != -1; }
        }

        /// <summary>
        /// Bytes received and not yet read.
        /// </summary>
        public int BytesToRead
        {
            get
            {
                lock (sync)
                {
                    Pump();
                    return received.Count;
                }
            }
        }
        #endregion

        #region Open/Close
        public bool Open()
        {
            if (IsOpen) return true;
            endPoint = PortMap.Lookup(PortName);
            if (endPoint == null) return false;

            lock (handles)
            {
                Handle = nextHandle++;
                handles[Handle] = this;
            }
            lock (sync)
            {
                Link();
            }
            return true;
        }

        public void Close()
        {
            lock (handles)
            {
                handles.Remove(Handle);
            }
            Handle = -1;
            lock (sync)
            {
                Unlink();
                received.Clear();
            }
        }
        #endregion

        #region Read/Write
        public int Write(byte[] buffer, int count)
        {
            return Write(buffer, 0, count);
        }

        /// <summary>
        /// Returns the bytes sent: all of them, or 0 when the port is closed or nothing listens.
        /// </summary>
        public int Write(byte[] buffer, int offset, int count)
        {
            lock (sync)
            {
                if (!IsOpen || !Link()) return 0;
                try
                {
                    return socket.Send(buffer, offset, count, SocketFlags.None);
                }
                catch (SocketException)
                {
                    Unlink();
                    return 0;
                }
            }
        }

        /// <summary>
        /// Takes up to count received bytes without waiting.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            lock (sync)
            {
                Pump();
                int n = Math.Min(count, received.Count);
                received.CopyTo(0, buffer, offset, n);
                received.RemoveRange(0, n);
                return n;
            }
        }

        /// <summary>
        /// Drops every received byte not yet read.
        /// </summary>
        public void DiscardInBuffer()
        {
            lock (sync)
            {
                Pump();
                received.Clear();
            }
        }
        #endregion

        #region Comm calls
        public static bool SetCommMask(int handle, uint mask)
        {
            return Find(handle) != null;
        }

        /// <summary>
        /// Blocks until a byte waits (EV_RXCHAR); false when the port is closed.
        /// </summary>
        public static bool WaitCommEvent(int handle, out uint eventMask, IntPtr overlapped)
        {
            eventMask = 0;
            while (true)
            {
                iSerialPort port = Find(handle);
                if (port == null)
                {
                    Thread.Sleep(50);
                    return false;
                }
                if (port.BytesToRead > 0)
                {
                    eventMask = EV_RXCHAR;
                    return true;
                }
                Thread.Sleep(5);
            }
        }

        public static bool ClearCommError(IntPtr handle, ref uint errors, ref COMSTAT stat)
        {
            iSerialPort port = Find(handle.ToInt32());
            errors = 0;
            if (port == null) return false;
            stat.cbInQue = (uint)port.BytesToRead;
            stat.cbOutQue = 0;
            return true;
        }

        /// <summary>
        /// Only PURGE_RXCLEAR has an effect: writes are never queued here.
        /// </summary>
        public static bool PurgeComm(int handle, uint flags)
        {
            iSerialPort port = Find(handle);
            if (port == null) return false;
            if ((flags & PURGE_RXCLEAR) != 0) port.DiscardInBuffer();
            return true;
        }

        private static iSerialPort Find(int handle)
        {
            lock (handles)
            {
                iSerialPort port;
                return handles.TryGetValue(handle, out port) ? port : null;
            }
        }
        #endregion

        #region Link (under sync)
        private bool Link()
        {
            if (socket != null) return true;
            endPoint = PortMap.Lookup(PortName) ?? endPoint;
            // A loopback connect is accepted or refused at once.
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                s.Connect(endPoint);
                // With nothing listening, a loopback connect can meet itself; that is no device.
                if (s.LocalEndPoint.Equals(s.RemoteEndPoint)) throw new SocketException((int)SocketError.ConnectionRefused);
                s.NoDelay = true;
                socket = s;
                return true;
            }
            catch (SocketException)
            {
                s.Close();
                return false;
            }
        }

        private void Unlink()
        {
            if (socket != null) socket.Close();
            socket = null;
        }

        /// <summary>
        /// Moves what the link holds into the receive buffer; a link the far end closed is dropped.
        /// </summary>
        private void Pump()
        {
            if (socket == null) return;
            try
            {
                while (socket.Poll(0, SelectMode.SelectRead))
                {
                    int available = socket.Available;
                    if (available == 0)
                    {
                        Unlink();
                        return;
                    }
                    byte[] chunk = new byte[available];
                    int n = socket.Receive(chunk);
                    for (int i = 0; i < n; i++) received.Add(chunk[i]);
                }
            }
            catch (SocketException)
            {
                Unlink();
            }
        }
        #endregion
    }
}
