/*
 * Saves calibration records through CalibrationRecordManager and then reads the written files back
 * to check their names and their text. Take requires the file to exist, deletes it, checks the
 * UTF-8 byte order mark and returns the rest as text. A record is a two-column table in which
 * every cell starts with five spaces: a header row, a unit row, then one row per point, each line
 * ending in CRLF. In the file name each part is prefixed by its length in two digits, and the
 * extension is .ucal for user records and .fcal for factory ones.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using BRILERO.Core;
using BRILERO.Module.Base;
using BRILERO.Module.Common;
using BRILERO.Module.ExternalModules;
using BRILERO.Module.Temperature;
using BRILERO.Tests.Devices;
using BRILERO.UI.Setup.Calibration;
using DeviceSimulator;
using Xunit;

namespace BRILERO.Tests.Setup
{
    /// <summary>
    /// Calibration history files on the memory card (\SD Card\Maintenance\CalibrationHistory).
    /// </summary>
    public class CalibrationRecordTests
    {
        /// <summary>
        /// A fixed timestamp makes the timestamp part of each record's file name known in advance.
        /// </summary>
        private static readonly DateTime Date = new DateTime(2026, 3, 4, 5, 6, 7);
        /// <summary>
        /// The five spaces written before every cell of a record.
        /// </summary>
        private const string P = "     ";

        /// <summary>
        /// The static constructor runs once before the first test, so header texts come out in
        /// English and the card folder exists for every save.
        /// </summary>
        static CalibrationRecordTests()
        {
            global::Resources.StringsManager.SetCurrentLanguage("en-US");
            Directory.CreateDirectory("/SD Card"); // the memory card is in
        }

        /// <summary>
        /// The record's text, which must start with the UTF-8 byte order mark; the file is removed.
        /// </summary>
        private static string Take(string path)
        {
            Assert.True(File.Exists(path), path);
            byte[] bytes = File.ReadAllBytes(path);
            // The file is deleted before its bytes are checked, so a failing assertion does not
            // leave it behind for the next run.
            File.Delete(path);
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, new ArraySegment<byte>(bytes, 0, 3));
            // The decoding skips the three byte-order-mark bytes.
            return Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
        }

        [Fact]
        public void TemperatureRecordHoldsHeaderUnitRowAndPoints()
        {
            CalibrationItemInfo item = Temperature.GetCalItemInfo(FunctionType.TMChannel1_External, false);
            // The values are written with four decimals, so 1.00123 becomes 1.0012 and 399.98771
            // becomes 399.9877.
            CalibrationData data = new CalibrationData(2, 85, 2, new float[] { 1f, 400f }, new float[] { 1.00123f, 399.98771f }, Date);

            Assert.True(CalibrationRecordManager.SaveTempetureCaliRecord(CalibrationRole.User, item, data));

            // "CH1-RTD(1~400Ω)" has 15 characters, giving the 15 prefix, and the timestamp has 19,
            // giving the 19 prefix.
            Assert.Equal(P + "Calibration point" + P + "Actual value\r\n" + P + "Ω" + P + "Ω\r\n" +
                P + "1.0000" + P + "1.0012\r\n" + P + "400.0000" + P + "399.9877\r\n",
                Take("/SD Card/Maintenance/CalibrationHistory/DTM/15CH1-RTD(1~400Ω)192026-03-04 05_06_07.ucal"));
        }

        [Fact]
        public void ModuleRecordsTakeTheirOwnHeaderUnitAndDecimals()
        {
            SimulatorConfig config = new SimulatorConfig(null);
            // Hex ticks give each run new serial numbers, and with them new file names.
            string run = DateTime.UtcNow.Ticks.ToString("x");
            config.Set("ExtA.SN", "PM" + run);
            config.Set("ExtB.SN", "HM" + run);
            PressureRole pressure = new PressureRole(config, "ExtA");
            HumidityRole probe = new HumidityRole(config, "ExtB");
            SimulatedDevices.Plug(pressure, ExternalModules.PortAName);
            SimulatedDevices.Plug(probe, ExternalModules.PortBName);
            ExternalModules.Entity.Start();
            try
            {
                // The loop waits up to a minute for both modules to come online; if they never do,
                // the later uses of pm and hm fail.
                Stopwatch watch = Stopwatch.StartNew();
                while (!(ExternalModules.Entity.ExtPA != null && ExternalModules.Entity.ExtPA.IsOnline
                    && ExternalModules.Entity.ExtHB != null && ExternalModules.Entity.ExtHB.IsOnline) && watch.Elapsed.TotalSeconds < 60)
                    Thread.Sleep(100);
                PressureModule pm = ExternalModules.Entity.ExtPA;
                HumidityModule hm = ExternalModules.Entity.ExtHB;
                // The expected format follows each module's own Decimals: for example, 2 gives
                // "F2", and 100.25 prints as "100.25".
                string f = "F" + pm.Decimals;
                string h = "F" + hm.Decimals;

                // A factory-role save gives a .fcal file and a user-role save gives .ucal, as the
                // two expected names show.
                Assert.True(CalibrationRecordManager.SaveExtPMCaliRecord(CalibrationRole.Factory, pm, new float[] { 100f }, new float[] { 100.25f }, Date));
                Assert.True(CalibrationRecordManager.SaveExtHMCaliRecord(CalibrationRole.User, hm, new float[] { 50f }, new float[] { 49.5f }, Date));

                Assert.Equal(P + "Reference" + P + "Pressure\r\n" + P + "kPa" + P + "kPa\r\n" + P + 100.0.ToString(f) + P + 100.25.ToString(f) + "\r\n",
                    Take(string.Format("/SD Card/Maintenance/CalibrationHistory/ExtPM/{0:D2}PM{1}192026-03-04 05_06_07.fcal", run.Length + 2, run)));
                Assert.Equal(P + "Reference" + P + "Humidity\r\n" + P + "%" + P + "%\r\n" + P + 50.0.ToString(h) + P + 49.5.ToString(h) + "\r\n",
                    Take(string.Format("/SD Card/Maintenance/CalibrationHistory/ExtHM/{0:D2}HM{1}192026-03-04 05_06_07.ucal", run.Length + 2, run)));
            }
            finally
            {
                // The module manager stops before the simulated devices it polls.
                ExternalModules.Entity.Stop();
                pressure.Stop();
                probe.Stop();
            }
        }

        [Fact]
        public void WithoutTheMemoryCardNoRecordIsWritten()
        {
            // The card's folder is shared by every run on this machine, so its name is moved, not
            // the folder.
            FieldInfo card = typeof(FilePath).GetField("SDCard");
            string mounted = (string)card.GetValue(null);
            // The field now names a folder that does not exist, so the save finds no card and
            // returns false; the finally block restores the real path so other tests still see the
            // card.
            card.SetValue(null, "\\SD Card " + Guid.NewGuid().ToString("N"));
            try
            {
                Assert.False(CalibrationRecordManager.SaveBMPCaliRecord(CalibrationRole.User, true,
                    new BRILERO.Core.Platform.BMP.BMPCalibrationPointData(true, 100f, 100.1f, 110f, 110.2f, Date), Date));
            }
            finally
            {
                card.SetValue(null, mounted);
            }
            // The real card path is checked as well; its 10 prefix is the length of "Two points".
            Assert.False(File.Exists("/SD Card/Maintenance/CalibrationHistory/BMP/10Two points192026-03-04 05_06_07.ucal"));
        }
    }
}
