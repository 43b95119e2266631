// Stand-in for Bots.TestBench.Device.Base.Comm.EthernetConfig.
using System;
using System.Net.Sockets;

namespace Bots.TestBench.Device.Base.Comm
{
    /// <summary>
    /// An IP address and TCP port.
    /// </summary>
    [Serializable]
    public class EthernetConfig : CommConfig
    {
        /// <summary>
        /// IP address.
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// TCP port.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// "IP:Port".
        /// </summary>
        public override string ToCommConfigKey()
        {
            return IP + ":" + Port;
        }

        /// <summary>
        /// True for any Ethernet config.
        /// </summary>
        public override bool IsMatch(CommConfig config)
        {
            return config is EthernetConfig;
        }

        /// <summary>
        /// Link to the device at this address.
        /// </summary>
        public override TcpClient Connect()
        {
            return Connect(IP, Port);
        }
    }
}
