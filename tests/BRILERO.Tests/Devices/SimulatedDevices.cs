using System;
using System.Collections.Generic;
using System.IO;
using DeviceSimulator;

namespace BRILERO.Tests.Devices
{
    /// <summary>
    /// Plugs simulated devices into serial ports: each role listens on a free loopback port and
    /// ports.config beside the tests maps a port name of its own to it.
    /// </summary>
    internal static class SimulatedDevices
    {
        private static readonly List<string> lines = new List<string>();

        /// <summary>
        /// Starts the role and returns the port name it is on (portName: a fixed one, replugged).
        /// </summary>
        public static string Plug(SerialRole role, string portName = null)
        {
            role.Start(0);
            lock (lines)
            {
                portName = portName ?? "COM" + (100 + lines.Count);
                lines.RemoveAll(line => line.StartsWith(portName + "="));
                lines.Add(portName + "=127.0.0.1:" + role.Port);
                File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ports.config"), lines);
                return portName;
            }
        }
    }
}
