/*
 * Turns one semicolon-separated probe record into humidity and temperature readings, each with an
 * alarm flag. The setters are private, so TryParse is the only way to fill an instance. It splits
 * the text, checks the field count and reads fixed positions 1, 3, 5 and 7. Any exception during
 * parsing, including a null string, gives false.
 */
using System;
using System.Globalization;

namespace BRILERO.Module.ExternalModules
{
    public class HMLiveData
    {
        // ****************************************************************************
        // Properties
        private bool humidityAlarm;
        /// <summary>
        /// the humidity alarm status
        /// </summary>
        public bool HumidityAlarm
        {
            get { return humidityAlarm; }
            private set {humidityAlarm = value;}

        }

        private float humidity;
        /// <summary>
        /// the humidity
        /// </summary>
        public float Humidity
        {
            get { return humidity; }
            private set { humidity = value; }

        }


        private bool temperatureAlarm;
        /// <summary>
        /// the temperature alarm status
        /// </summary>
        public bool TemperatureAlarm
        {
            get { return temperatureAlarm; }
            private set {temperatureAlarm = value;}

        }

        private float temperature;
        /// <summary>
        /// the temperature
        /// </summary>
        public float Temperature
        {
            get { return temperature; }
            private set { temperature = value; }

        }

        // ****************************************************************************
        /// <summary>
        /// empty construction
        /// </summary>
        public HMLiveData() { }


        /// <summary>
        /// Never throws. On failure livedata is still a fresh default instance with zero values and
        /// cleared alarms, so callers must check the result before using it.
        /// </summary>
        public static bool TryParse(string dataStr, out HMLiveData livedata)
        {
            livedata = new HMLiveData();
            try
            {

                string[] tokens = dataStr.Split(new char[]{';'});
                // More than nine fields are required even though only indices 1 to 7 are read. For
                // example, "a;45.2;b;0;c;21.5;d;1;e;f" has ten fields and yields humidity 45.2, no
                // humidity alarm, temperature 21.5 and the temperature alarm set.
                if (tokens.Length > 9)
                {
                    // The probe always sends '.' as decimal separator, whatever the culture.
                    livedata.humidity = Single.Parse(tokens[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                    // Only the exact text "1" sets an alarm. Values such as " 1" or "true" leave
                    // it false.
                    livedata.humidityAlarm = tokens[3].Equals("1")?true:false;
                    livedata.temperature = Single.Parse(tokens[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                    livedata.temperatureAlarm = tokens[7].Equals("1")?true:false;

                    return true;
                }
                else
                    return false;
            }
            catch
            { return false; }
        }

        
    }
}
