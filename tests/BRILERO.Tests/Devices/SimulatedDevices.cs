using System;
using System.Collections.Generic;
using System.IO;
using DeviceSimulator;

namespace BRILERO.Tests.Devices
{
    /// <summary>
    /// Plugs simulated devices into serial ports: each role listens on a free loopback port and
    /// ports.config beside the tests maps the port name to it.
    /// </summary>
    internal static class SimulatedDevices
    {
        private static readonly SortedDictionary<string, int> ports = new SortedDictionary<string, int>();

        /// <summary>
        /// Starts the role on the named port (or one of its own) and returns the port name.
        /// </summary>
        public static string Plug(SerialRole role, string portName = null)
        {
            role.Start(0);
            lock (ports)
            {
                portName = portName ?? "COM" + (100 + ports.Count);
                ports[portName] = role.Port;
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, int> p in ports) lines.Add(p.Key + "=127.0.0.1:" + p.Value);
                // Replaced in one step: ports are opened while other tests plug theirs.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ports.config");
                File.WriteAllLines(path + ".new", lines);
                if (File.Exists(path)) File.Replace(path + ".new", path, null);
                else File.Move(path + ".new", path);
                return portName;
            }
        }
    }
}
