// Stand-in for the Bots.TestBench USB device list: serial ports are reached through the loopback port map
// (ports.config), so a mapped port's location is its loopback address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Bots.TestBench.Util
{
    /// <summary>
    /// USB serial devices.
    /// </summary>
    public static class USBHelper
    {
        /// <summary>
        /// Location and port name of each serial device.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> GatherUsbInformation()
        {
            string map = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ports.config");
            if (!File.Exists(map))
            {
                return Enumerable.Empty<KeyValuePair<string, string>>();
            }
            return File.ReadAllLines(map).Select(l => l.Split('=')).Where(p => p.Length == 2)
                .Select(p => new KeyValuePair<string, string>(p[1].Trim(), p[0].Trim())).ToList();
        }
    }
}
