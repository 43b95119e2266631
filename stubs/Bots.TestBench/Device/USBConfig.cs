// Stand-in for Bots.TestBench.Device.Base.Comm.USBConfig; the device is reached through the loopback port map
// (ports.config) under its key.
using System;
using System.Net.Sockets;

namespace Bots.TestBench.Device.Base.Comm
{
    /// <summary>
    /// A USB device by vendor and product id.
    /// </summary>
    [Serializable]
    public class USBConfig : CommConfig
    {
        /// <summary>
        /// Vendor id.
        /// </summary>
        public int Vid { get; set; }

        /// <summary>
        /// Product id.
        /// </summary>
        public int Pid { get; set; }

        /// <summary>
        /// "VID_xxxx&amp;PID_xxxx".
        /// </summary>
        public override string ToCommConfigKey()
        {
            return string.Format("VID_{0:X4}&PID_{1:X4}", Vid, Pid);
        }

        /// <summary>
        /// True for a USB config with the same ids.
        /// </summary>
        public override bool IsMatch(CommConfig config)
        {
            USBConfig usb = config as USBConfig;
            return usb != null && usb.Vid == Vid && usb.Pid == Pid;
        }

        /// <summary>
        /// Link to the device with these ids (through ports.config).
        /// </summary>
        public override TcpClient Connect()
        {
            return ConnectMapped(ToCommConfigKey());
        }
    }
}
