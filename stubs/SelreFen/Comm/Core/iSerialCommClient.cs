// Stand-in for SelreFen.Comm.Core.iSerialCommClient, the serial client the protocol dispatchers
// talk through: an iSerialPort (over the port map of ports.config) with connect, send and receive.
using System.IO.Ports;

namespace SelreFen.Comm.Core
{
    /// <summary>
    /// Connect fails only for a port name ports.config does not map; a device that does not answer
    /// shows as replies that never come.
    /// </summary>
    public class iSerialCommClient
    {
        public iSerialCommClient(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            Client = new iSerialPort(portName, baudRate, (int)parity, dataBits, stopBits);
        }

        /// <summary>
        /// The port itself; its BaudRate and StopBits may be changed while connected.
        /// </summary>
        public iSerialPort Client { get; private set; }

        public bool IsConnected
        {
            get { return Client.IsOpen; }
        }

        public bool Connect()
        {
            return Client.Open();
        }

        public void Close()
        {
            Client.Close();
        }

        /// <summary>
        /// True when every byte went out.
        /// </summary>
        public bool Send(byte[] data)
        {
            return Client.Write(data, data.Length) == data.Length;
        }

        /// <summary>
        /// The bytes received so far (possibly none), without waiting.
        /// </summary>
        public byte[] Receive()
        {
            byte[] buffer = new byte[Client.BytesToRead];
            int n = Client.Read(buffer, 0, buffer.Length);
            if (n == buffer.Length) return buffer;
            byte[] part = new byte[n];
            System.Array.Copy(buffer, part, n);
            return part;
        }
    }
}
