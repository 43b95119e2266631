// Stand-in for SelreFen.SensorLib.DataAccess.TableUUTSensor of the SelreFen framework: the sensor
// library's table, kept as a plain text file (one entry a line, tab-separated, invariant numbers) under
// the instrument's user data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SelreFen.Application.Core;
using SelreFen.SensorLib.Enums;
using SelreFen.SensorLib.Sensors;

namespace SelreFen.SensorLib.DataAccess
{
    /// <summary>
    /// Reads and adds sensor-library entries.
    /// </summary>
    public static class TableUUTSensor
    {
        /// <summary>
        /// The table's file.
        /// </summary>
        public static string FileName = Path.Combine(Path.Combine(Path.Combine("FlashDisk", "BRILERO"), "userdata"), "SensorLib.txt");

        static readonly object _lock = new object();

        #region Queries
        /// <summary>
        /// The entries the condition selects; an unreadable table gives none.
        /// </summary>
        public static List<TemperatureSensorInfo> GetSensorInfo(SearchCondition condition)
        {
            return ReadAll().Where(s => condition.SearchAll
                || ((!condition.IsReadOnlyEnable || s.IsReadOnly == condition.IsReadOnly)
                    && (string.IsNullOrEmpty(condition.SensorString)
                        || s.Name.IndexOf(condition.SensorString, StringComparison.OrdinalIgnoreCase) >= 0
                        || s.SN.IndexOf(condition.SensorString, StringComparison.OrdinalIgnoreCase) >= 0))).ToList();
        }

        /// <summary>
        /// The entry with that id, or null.
        /// </summary>
        public static TemperatureSensorInfo GetSensor(Guid id)
        {
            return ReadAll().FirstOrDefault(s => s.Id == id);
        }

        /// <summary>
        /// The entry of that name and serial number (case ignored), kind and read-only flag, or null.
        /// </summary>
        public static TemperatureSensorInfo GetSensor(string name, string sn, SensorType type, bool isReadOnly)
        {
            return ReadAll().FirstOrDefault(s => s.Type == type && s.IsReadOnly == isReadOnly
                && string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)
                && string.Equals(s.SN, sn, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Appends an entry; false when it cannot be written.
        /// </summary>
        public static bool AddSensor(TemperatureSensorInfo sensor)
        {
            var f = new List<object> { sensor.Type, sensor.Id, sensor.Name, sensor.SN, sensor.Note,
                sensor.CalibrateDate.Year, sensor.CalibrateDate.Month, sensor.CalibrateDate.Day, sensor.IndateDays,
                sensor.ElectricalUnitId, sensor.TemperatureUnitId, sensor.TMin, sensor.TMax, sensor.IsReadOnly };
            RTDCVDSensor cvd = sensor as RTDCVDSensor;
            SPRTSensor sprt = sensor as SPRTSensor;
            if (cvd != null) f.AddRange(new object[] { cvd.R0, cvd.EMin, cvd.EMax, cvd.A, cvd.B, cvd.C });
            if (sprt != null) f.AddRange(new object[] { sprt.Rtp, sprt.W660_323, sprt.a, sprt.b, sprt.c, sprt.d, sprt.a4, sprt.b4, sprt.LRType, sprt.HRType });
            string line = string.Join("\t", f.Select(v => v is double ? ((double)v).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture)));
            try
            {
                lock (_lock)
                {
                    string dir = Path.GetDirectoryName(FileName);
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    File.AppendAllText(FileName, line + Environment.NewLine);
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
        #endregion

        #region File
        /// <summary>
        /// Every entry of the table; lines that do not parse are skipped.
        /// </summary>
        static List<TemperatureSensorInfo> ReadAll()
        {
            var list = new List<TemperatureSensorInfo>();
            string[] lines;
            try
            {
                lock (_lock)
                {
                    if (!File.Exists(FileName)) return list;
                    lines = File.ReadAllLines(FileName);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return list;
            }
            foreach (string line in lines)
            {
                string[] f = line.Split('\t');
                try
                {
                    Func<int, double> n = i => double.Parse(f[i], CultureInfo.InvariantCulture);
                    Func<int, int> k = i => int.Parse(f[i], CultureInfo.InvariantCulture);
                    SensorType type = (SensorType)Enum.Parse(typeof(SensorType), f[0]);
                    Guid id = new Guid(f[1]);
                    DateTimeEx date = new DateTimeEx(k(5), k(6), k(7));
                    bool readOnly = bool.Parse(f[13]);
                    if (type == SensorType.RTDCVD)
                        list.Add(new RTDCVDSensor(id, f[2], k(9), k(10), n(11), n(12), date, k(8), f[3], f[4], n(14), n(15), n(16), n(17), n(18), n(19), readOnly));
                    else if (type == SensorType.RTDSPRT)
                        list.Add(new SPRTSensor(id, f[2], k(9), k(10), n(11), n(12), date, k(8), f[3], f[4], n(14), n(15), n(16), n(17), n(18), n(19), n(20), n(21), readOnly, (byte)k(22), (byte)k(23)));
                }
                catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException || ex is OverflowException)
                {
                }
            }
            return list;
        }
        #endregion
    }
}
