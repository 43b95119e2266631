// Stand-in for Bots.TestBench.Device.Base.Comm.SerialPortConfig; the port is reached through the loopback
// port map (ports.config), as the project's serial stand-ins are.
using System;
using System.Net.Sockets;

namespace Bots.TestBench.Device.Base.Comm
{
    /// <summary>
    /// A serial port and its baud rate.
    /// </summary>
    [Serializable]
    public class SerialPortConfig : CommConfig
    {
        /// <summary>
        /// Port name, e.g. COM1.
        /// </summary>
        public string SPName { get; set; }

        /// <summary>
        /// Baud rate.
        /// </summary>
        public int Bauds { get; set; }

        /// <summary>
        /// The port name in capitals.
        /// </summary>
        public override string ToCommConfigKey()
        {
            return SPName.ToUpper();
        }

        /// <summary>
        /// True for a serial config at the same baud rate.
        /// </summary>
        public override bool IsMatch(CommConfig config)
        {
            SerialPortConfig serial = config as SerialPortConfig;
            return serial != null && serial.Bauds == Bauds;
        }

        /// <summary>
        /// Link to the device on this port (through ports.config).
        /// </summary>
        public override TcpClient Connect()
        {
            return ConnectMapped(SPName);
        }
    }
}
