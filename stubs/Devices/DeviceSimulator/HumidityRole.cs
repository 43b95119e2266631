// DeviceSimulator: a humidity probe on the universal protocol. "{F<address>RDD}" gets the reading
// "{F<address>rdd 001;<%RH>;%rH;<alarm>;=;<°C>;C;<alarm>;…;<firmware>;<serial number>;}" (fields
// 1 and 5 the values, 3 and 7 "1" when a value is beyond the probe's range, 15 firmware, 16
// serial number), CR-ended. Values from DeviceSimulator.config under the port's name (ExtA or
// ExtB): .Humidity (%RH), .Temperature (°C), .Firmware, .SN. Another braced command gets
// "{F<address>ERR}"; a line without braces (another protocol) gets no answer.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace DeviceSimulator
{
    public class HumidityRole : LineRole
    {
        public HumidityRole(SimulatorConfig config, string name)
            : base(config, name)
        {
        }

        protected override string OnLine(string line)
        {
            Match m = Regex.Match(line, @"^\{F(\d+)(\w{3})");
            if (!m.Success) return null;
            string address = m.Groups[1].Value;
            if (m.Groups[2].Value != "RDD") return "{F" + address + "ERR}";

            double rh = Config.GetDouble(Name + ".Humidity", 45);
            double t = Config.GetDouble(Name + ".Temperature", 23);
            StringBuilder reply = new StringBuilder("{F" + address + "rdd 001;");
            reply.Append(Number(rh)).Append(";%rH;").Append(rh < 0 || rh > 100 ? "1" : "0").Append(";=;");
            reply.Append(Number(t)).Append(";C;").Append(t < -50 || t > 100 ? "1" : "0").Append(";---;0;0;0;0;HC2-S;0;");
            reply.Append(Config.Get(Name + ".Firmware", "V1.7-1")).Append(';').Append(Config.Get(Name + ".SN", "61234567")).Append(";}");
            return reply.ToString();
        }

        private static string Number(double value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
