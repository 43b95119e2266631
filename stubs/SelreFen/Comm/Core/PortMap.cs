// Stand-in for the serial port lookup of SelreFen.Comm: a port name (COM4) is found in
// ports.config beside the exe ("COM4=127.0.0.1:50004", one a line) and reached over TCP.
using System;
using System.IO;
using System.Net;

namespace SelreFen.Comm.Core
{
    /// <summary>
    /// Reads ports.config on every lookup, so a changed map applies to the next open. Only loopback
    /// addresses are taken; an unmapped name is a port that does not exist.
    /// </summary>
    internal static class PortMap
    {
        public const string FileName = "ports.config";

        public static IPEndPoint Lookup(string portName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
            if (string.IsNullOrEmpty(portName) || !File.Exists(path)) return null;

            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0 || line.TrimStart().StartsWith("#")) continue;
                if (!string.Equals(line.Substring(0, eq).Trim(), portName, StringComparison.OrdinalIgnoreCase)) continue;

                string target = line.Substring(eq + 1).Trim();
                int colon = target.LastIndexOf(':');
                IPAddress address;
                int port;
                if (colon > 0 && IPAddress.TryParse(target.Substring(0, colon), out address) && IPAddress.IsLoopback(address)
                    && int.TryParse(target.Substring(colon + 1), out port) && port > 0 && port < 65536)
                    return new IPEndPoint(address, port);
                return null;
            }
            return null;
        }
    }
}
