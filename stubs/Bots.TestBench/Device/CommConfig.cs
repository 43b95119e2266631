// Stand-in for Bots.TestBench.Device.Base.Comm.CommConfig: a device's address, the TCP link to it, and the scan
// probe that asks whatever answers there for its identity ("*IDN?").
using System;
using System.IO;
using System.Net.Sockets;
using System.Xml.Serialization;

namespace Bots.TestBench.Device.Base.Comm
{
    /// <summary>
    /// Address of a device: serial port, Ethernet or USB.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(SerialPortConfig))]
    [XmlInclude(typeof(EthernetConfig))]
    [XmlInclude(typeof(USBConfig))]
    public abstract class CommConfig
    {
        /// <summary>
        /// The key naming this address; equal keys are the same device.
        /// </summary>
        public abstract string ToCommConfigKey();

        /// <summary>
        /// The key, as shown in the module list.
        /// </summary>
        public override string ToString()
        {
            return ToCommConfigKey();
        }

        /// <summary>
        /// True when config is a connection this one describes (a module's configs against a scanned one).
        /// </summary>
        public abstract bool IsMatch(CommConfig config);

        /// <summary>
        /// Opens a link to the device at this address; null when nothing answers.
        /// </summary>
        public abstract TcpClient Connect();

        /// <summary>
        /// Sends "*IDN?" to the device and returns the reply line, or empty when nothing answers in time (2 s to answer).
        /// </summary>
        public string GetScanResult()
        {
            try
            {
                using (TcpClient client = Connect())
                {
                    if (client == null)
                    {
                        return string.Empty;
                    }
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 2000;
                    StreamWriter writer = new StreamWriter(stream) { NewLine = "\n" };
                    writer.WriteLine("*IDN?");
                    writer.Flush();
                    return (new StreamReader(stream).ReadLine() ?? string.Empty).Trim();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Connects to host:port; null when nothing answers in 5 s.
        /// </summary>
        protected static TcpClient Connect(string host, int port)
        {
            TcpClient client = new TcpClient();
            try
            {
                if (client.ConnectAsync(host, port).Wait(5000))
                {
                    return client;
                }
            }
            catch (Exception)
            {
            }
            client.Close();
            return null;
        }

        /// <summary>
        /// Connects to the loopback address that ports.config beside the program maps name to ("COM1=127.0.0.1:50001");
        /// null when the name is not mapped.
        /// </summary>
        protected static TcpClient ConnectMapped(string name)
        {
            string map = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ports.config");
            if (File.Exists(map))
            {
                foreach (string line in File.ReadAllLines(map))
                {
                    string[] pair = line.Split('=');
                    if (pair.Length == 2 && string.Equals(pair[0].Trim(), name, StringComparison.OrdinalIgnoreCase))
                    {
                        string[] address = pair[1].Trim().Split(':');
                        return Connect(address[0], int.Parse(address[1]));
                    }
                }
            }
            return null;
        }
    }
}
