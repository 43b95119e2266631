// DeviceSimulator: the simulated physical values, "Key=Value" lines of DeviceSimulator.config,
// read again whenever the file changes so a value can be changed (or a line taken out) while the
// simulator runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace DeviceSimulator
{
    public class SimulatorConfig
    {
        private readonly string path;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private DateTime loaded = DateTime.MinValue;

        /// <summary>
        /// path null: values only from Set.
        /// </summary>
        public SimulatorConfig(string path)
        {
            this.path = path;
        }

        public string Get(string key, string fallback)
        {
            lock (values)
            {
                if (path != null && File.Exists(path) && File.GetLastWriteTimeUtc(path) != loaded)
                {
                    loaded = File.GetLastWriteTimeUtc(path);
                    values.Clear(); // a line taken out of the file no longer holds its value
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0 && !line.TrimStart().StartsWith("#")) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
                string value;
                return values.TryGetValue(key, out value) && value.Length > 0 ? value : fallback;
            }
        }

        public double GetDouble(string key, double fallback)
        {
            double value;
            return double.TryParse(Get(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        public void Set(string key, object value)
        {
            lock (values) values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
