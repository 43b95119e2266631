// DeviceSimulator: an external pressure module (ASCII lines, CR-ended; replies CR LF). Its values
// come from DeviceSimulator.config under its port's name (ExtA or ExtB):
//   .Firmware ("DPS-EX V2.1.0": category and version), .SN, .MFRDate, .LRV, .URV, .Unit (kPa …),
//   .Type (G gauge / A absolute), .Accuracy, .Pressure (the pressure it senses, in its unit and
//   type), .ZeroLimit (the largest reading zero takes, as a fraction of URV).
// Commands: VER?  SN?  MFR?  RANGE? ("lrv,urv,unit,G|A,accuracy")  PV? ("value unit")
//   BURST ON|OFF (burst lines "*P value unit" at the reading rate)  ZERO  ZERO OFF  BAUD n
//   SPEED? ("mode,interval s,readings")  SPEED n (readings per second, 1-10)  MODE?  MODE A|G.
// A done command answers OK, a refused one "ERR reason"; a line in braces (another protocol) gets
// no answer.
using System;
using System.Globalization;

namespace DeviceSimulator
{
    public class PressureRole : LineRole
    {
        private bool burst;
        private DateTime nextBurst;
        private double zeroOffset;
        private int readingsPerSecond = 3;
        private string type;

        public PressureRole(SimulatorConfig config, string name)
            : base(config, name)
        {
        }

        private string Key(string key, string fallback)
        {
            return Config.Get(Name + "." + key, fallback);
        }

        private string Type
        {
            get { return type ?? Key("Type", "G"); }
        }

        /// <summary>
        /// The sensed pressure less the zero offset, as text with the unit.
        /// </summary>
        private string Reading
        {
            get
            {
                double value = Config.GetDouble(Name + ".Pressure", 0) - zeroOffset;
                return value.ToString("0.#####", CultureInfo.InvariantCulture) + " " + Key("Unit", "kPa");
            }
        }

        protected override string OnLine(string line)
        {
            if (line.StartsWith("{")) return null;
            string[] words = line.ToUpperInvariant().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1] : null;
            int n;
            switch (words.Length > 0 ? words[0] : "")
            {
                case "VER?": return Key("Firmware", "DPS-EX V2.1.0");
                case "SN?": return Key("SN", "PM24000001");
                case "MFR?": return Key("MFRDate", "2024-03-15");
                case "RANGE?":
                    return string.Join(",", Key("LRV", "-100"), Key("URV", "700"), Key("Unit", "kPa"), Type, Key("Accuracy", "0.02%FS"));
                case "PV?": return Reading;
                case "BURST":
                    if (arg != "ON" && arg != "OFF") break;
                    burst = arg == "ON";
                    nextBurst = DateTime.UtcNow;
                    return "OK";
                case "ZERO":
                    if (arg == "OFF")
                    {
                        zeroOffset = 0;
                        return "OK";
                    }
                    double sensed = Config.GetDouble(Name + ".Pressure", 0);
                    if (Math.Abs(sensed) > Config.GetDouble(Name + ".ZeroLimit", 0.05) * Config.GetDouble(Name + ".URV", 700)) return "ERR ZERO LIMIT";
                    zeroOffset = sensed;
                    return "OK";
                case "BAUD":
                    if (!int.TryParse(arg, out n) || n <= 0) break;
                    return "OK";
                case "SPEED?": return "2,1," + readingsPerSecond;
                case "SPEED":
                    if (!int.TryParse(arg, out n) || n < 1 || n > 10) break;
                    readingsPerSecond = n;
                    return "OK";
                case "MODE?": return Type;
                case "MODE":
                    if (arg != "A" && arg != "G") break;
                    type = arg;
                    return "OK";
                default: return "ERR UNKNOWN";
            }
            return "ERR PARAMETER";
        }

        protected override void OnTick()
        {
            if (!burst || DateTime.UtcNow < nextBurst) return;
            nextBurst = DateTime.UtcNow.AddMilliseconds(1000 / readingsPerSecond);
            SendLine("*P " + Reading);
        }
    }
}
