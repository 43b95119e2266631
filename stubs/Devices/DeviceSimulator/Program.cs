// DeviceSimulator.exe: plays the instrument's serial devices. Usage:
//   mono DeviceSimulator.exe [DeviceSimulator.config] [ports.config]
// (both default to the files beside the exe). Each device listens on the loopback address that
// ports.config gives its port name: DTM on DTM.Port (COM4), the external ports ExtA and ExtB on
// ExtA.Port / ExtB.Port (COM2 / COM3) with ExtA.Device / ExtB.Device = Pressure | Humidity | None.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace DeviceSimulator
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            SimulatorConfig config = new SimulatorConfig(args.Length > 0 ? args[0] : Path.Combine(dir, "DeviceSimulator.config"));
            Dictionary<string, IPEndPoint> ports = ReadPorts(args.Length > 1 ? args[1] : Path.Combine(dir, "ports.config"));

            List<SerialRole> roles = new List<SerialRole> { new DtmRole(config), new Bgm111Role(config) };
            foreach (string ext in new string[] { "ExtA", "ExtB" })
            {
                string device = config.Get(ext + ".Device", ext == "ExtA" ? "Pressure" : "Humidity");
                if (device.Equals("Pressure", StringComparison.OrdinalIgnoreCase)) roles.Add(new PressureRole(config, ext));
                else if (device.Equals("Humidity", StringComparison.OrdinalIgnoreCase)) roles.Add(new HumidityRole(config, ext));
            }

            int started = 0;
            foreach (SerialRole role in roles)
            {
                string portName = config.Get(role.Name + ".Port", role.Name == "DTM" ? "COM4" : role.Name == "ExtA" ? "COM2" : "COM3");
                IPEndPoint endPoint;
                if (!ports.TryGetValue(portName, out endPoint))
                {
                    Console.WriteLine("{0} ({1}): {2} is not in the ports config, not started", role.Name, role.GetType().Name, portName);
                    continue;
                }
                role.Start(endPoint.Port);
                Console.WriteLine("{0} ({1}) on {2} = {3}", role.Name, role.GetType().Name, portName, endPoint);
                started++;
            }
            if (started == 0) return 1;
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// "COM4=127.0.0.1:50004" lines; addresses other than loopback are left out.
        /// </summary>
        private static Dictionary<string, IPEndPoint> ReadPorts(string path)
        {
            Dictionary<string, IPEndPoint> ports = new Dictionary<string, IPEndPoint>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(path)) return ports;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('='), colon = line.LastIndexOf(':');
                IPAddress address;
                int port;
                if (eq > 0 && colon > eq && IPAddress.TryParse(line.Substring(eq + 1, colon - eq - 1).Trim(), out address) && IPAddress.IsLoopback(address)
                    && int.TryParse(line.Substring(colon + 1).Trim(), out port))
                    ports[line.Substring(0, eq).Trim()] = new IPEndPoint(address, port);
            }
            return ports;
        }
    }
}
