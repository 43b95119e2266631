/*
 * Starts the temperature module once for the class against a simulated DTM module. It then checks
 * the channels, the differential channel, channel switching, over-range, an offline start,
 * calibration storage, the smart probe and fault listing. All tests share one started module and
 * one simulator config, so a test that changes a config key restores it in finally. Readings
 * arrive in the background, so the tests poll in sleep loops rather than reading once.
 */
using System;
using System.IO;
using System.Linq;
using BRILERO.Core.Settings;
using System.Threading;
using BRILERO.Module.Base;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using BRILERO.Module.Temperature;
using BRILERO.Module.Temperature.Channels;
using DeviceSimulator;
using SelreFen.Application.ExceptionV2;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib.Enums;
using Xunit;

namespace BRILERO.Tests.Devices
{
    /// <summary>
    /// The temperature module started as the instrument starts it, against a simulated DTM module
    /// on COM4: channel 1 a Pt100 at 25 °C, channel 2 a type K at 100 °C, terminals at 23 °C.
    /// </summary>
    [Collection("Board")]
    public class TemperatureModuleTests : IClassFixture<TemperatureModuleTests.OnlineModule>
    {
        /// <summary>
        /// Class fixture built once for the test class. It sets the language, configures both
        /// channels and the cold junction, plugs the simulator, runs the start and loads both
        /// channels. The offline test reuses Plug and Start to rebuild the link.
        /// </summary>
        public class OnlineModule : IDisposable
        {
            /// <summary>
            /// Passed to each DtmRole; tests change its keys while the role runs to alter what the
            /// simulated module reports.
            /// </summary>
            public readonly SimulatorConfig Config = new SimulatorConfig(null);
            /// <summary>
            /// Plug replaces this on every call, and Dispose stops whichever role is current.
            /// </summary>
            public DtmRole Dtm;

            public OnlineModule()
            {
                // As the start: texts in the instrument's language (the module checks' fault texts).
                Resources.StringsManager.SetCurrentLanguage("en-US");
                Config.Set("DTM.CH1.Sensor", "Pt100");
                Config.Set("DTM.CH1.Value", 25);
                Config.Set("DTM.CH2.Sensor", "K");
                Config.Set("DTM.CH2.Value", 100);
                Config.Set("DTM.CJC", 23);
                // Plug must come before Start, since the start talks to the module on COM4.
                Plug();
                Assert.True(Start());
                // Channel 1 is loaded in its External function, which gives the RTD channel. The
                // plain TMChannel1 gives a thermocouple channel, as ChannelSwitchTakesEffect
                // shows.
                Assert.True(Temperature.Entity.LoadMChannel(FunctionType.TMChannel1_External));
                Assert.True(Temperature.Entity.LoadMChannel(FunctionType.TMChannel2));
            }

            public void Plug()
            {
                // A new role each time lets Plug follow a Stop. SimulatedDevices then remaps COM4
                // to the new role's listening port.
                Dtm = new DtmRole(Config);
                SimulatedDevices.Plug(Dtm, "COM4");
            }

            /// <summary>
            /// Runs the module's start and waits for its result.
            /// </summary>
            public bool Start()
            {
                // Both flags are cleared first, so the wait below sees this start's result and not
                // an earlier one.
                Temperature.IsTemperatureInitializedFinish = Temperature.IsTemperatureInitializedOk = false;
                Temperature.Initializer();
                // Waits at most 1200 × 50 ms, about a minute. On time-out it returns the Ok flag
                // as it stands, which is false unless the start has set it.
                for (int i = 0; i < 1200 && !Temperature.IsTemperatureInitializedFinish; i++) Thread.Sleep(50);
                return Temperature.IsTemperatureInitializedOk;
            }

            public void Dispose()
            {
                Dtm.Stop();
            }
        }

        private readonly OnlineModule module;

        public TemperatureModuleTests(OnlineModule module)
        {
            this.module = module;
        }

        /// <summary>
        /// Polls up to 40 times at 100 ms, about 4 s, until the reading is within 0.05 of expected.
        /// It returns the last value either way, so the caller's assertion reports the value
        /// actually seen.
        /// </summary>
        private static double Settled(Func<double> reading, double expected)
        {
            double value = double.NaN;
            for (int i = 0; i < 40; i++)
            {
                value = reading();
                // A NaN reading makes this comparison false, so polling goes on.
                if (Math.Abs(value - expected) < 0.05) break;
                Thread.Sleep(100);
            }
            return value;
        }

        [Fact]
        public void OnlineModuleShowsBothChannelsTemperatures()
        {
            Temperature tm = Temperature.Entity;
            Assert.Equal(ModuleStatus.Online, tm.ModuleStatus);
            Assert.Equal("DTM24000001", tm.SN);
            Assert.IsType<RTD_MChannel>(tm.CurrentMChannel1);
            Assert.IsType<TC_MChannel>(tm.CurrentMChannel2);
            Assert.Equal(25.0, Settled(() => tm.CurrentMChannel1.PV.Value, 25.0), 2);
            Assert.Equal(100.0, Settled(() => tm.CurrentMChannel2.PV.Value, 100.0), 2);
        }

        [Fact]
        public void DifferentialChannelShowsTheDifferenceWhileEnabled()
        {
            Temperature tm = Temperature.Entity;
            bool enabled = TemperatureDifferentialModuleConfig.Enable;
            TemperatureDifferentialModuleConfig.Enable = true;
            try
            {
                // The direction comes from IsCH1TOCH2: CH1 minus CH2 is 25 − 100 = −75, otherwise
                // +75.
                double expected = TemperatureDifferentialModuleConfig.IsCH1TOCH2 ? 25.0 - 100.0 : 100.0 - 25.0;
                double value = double.NaN;
                // value starts as NaN and NaN compares false, so the loop always sleeps and reads
                // at least once.
                for (int i = 0; i < 100 && !(Math.Abs(value - expected) < 0.05); i++)
                {
                    Thread.Sleep(100);
                    value = tm.CurrentTMDiffChannel.PV.Value;
                }
                Assert.Equal(expected, value, 1);
            }
            finally
            {
                TemperatureDifferentialModuleConfig.Enable = enabled;
            }
        }

        [Fact]
        public void ChannelSwitchTakesEffect()
        {
            Temperature tm = Temperature.Entity;
            // Switching to plain TMChannel1 gives a thermocouple channel. Switching back restores
            // the RTD channel, which must settle at 25 again, so the test ends in the fixture's
            // state.
            Assert.True(tm.LoadMChannel(FunctionType.TMChannel1));
            Assert.IsType<TC_MChannel>(tm.CurrentMChannel1);
            Assert.True(tm.LoadMChannel(FunctionType.TMChannel1_External));
            Assert.IsType<RTD_MChannel>(tm.CurrentMChannel1);
            Assert.Equal(25.0, Settled(() => tm.CurrentMChannel1.PV.Value, 25.0), 2);
        }

        [Fact]
        public void ThermocoupleBeyondItsInputRangeIsOverRange()
        {
            TemperatureMChannel ch2 = Temperature.Entity.CurrentMChannel2;
            // Channel 2 is switched to an mV input at 95. The test then expects over-range and a
            // NaN value rather than a number.
            module.Config.Set("DTM.CH2.Sensor", "mV");
            module.Config.Set("DTM.CH2.Value", 95);
            try
            {
                for (int i = 0; i < 40 && !ch2.IsOverRange; i++) Thread.Sleep(100);
                Assert.True(ch2.IsOverRange);
                Assert.True(double.IsNaN(ch2.PV.Value));
            }
            finally
            {
                module.Config.Set("DTM.CH2.Sensor", "K");
                module.Config.Set("DTM.CH2.Value", 100);
            }
            // Channel 2 returns to 100 and clears the flag only after the sensor and value are
            // restored.
            Assert.Equal(100.0, Settled(() => ch2.PV.Value, 100.0), 2);
            Assert.False(ch2.IsOverRange);
        }

        [Fact]
        public void WithoutTheModuleTheStartEndsOffline()
        {
            // Stops the simulator so the start below finds no module. Plug in finally creates the
            // role that Dispose later stops.
            module.Dtm.Stop();
            try
            {
                Assert.False(module.Start());
                // The status may change after the start has returned its result, so it is polled
                // for up to 5 s.
                for (int i = 0; i < 50 && Temperature.Entity.ModuleStatus != ModuleStatus.Offline; i++) Thread.Sleep(100);
                Assert.Equal(ModuleStatus.Offline, Temperature.Entity.ModuleStatus);
            }
            finally
            {
                // Plugged back in finally, so later tests have a module even if an assertion
                // fails.
                module.Plug();
            }
            Assert.True(module.Start());
            Assert.Equal(ModuleStatus.Online, Temperature.Entity.ModuleStatus);
        }

        [Fact]
        public void CalibrationDataRoundTripsThroughTheModule()
        {
            TMCommands commands = Temperature.Commands;
            CalibrationData data = new CalibrationData(2, 0, 2, new float[] { 100f, 300f }, new float[] { 100.02f, 299.97f }, new DateTime(2026, 12, 14));
            // The record goes to the User role only. The Factory role must stay empty, and
            // RestoreCalibrationData in finally removes the User record, so the last read fails.
            Assert.True(commands.SetCalibrationData(CalibrationRole.User, data));
            try
            {
                Assert.True(commands.GetCalibrationData(CalibrationRole.User, 2, out CalibrationData read));
                Assert.Equal(0x46, read.DataType);
                Assert.Equal(data.ActualsPoints, read.ActualsPoints);
                Assert.Equal(data.CalibrationDate, read.CalibrationDate);
                Assert.False(commands.GetCalibrationData(CalibrationRole.Factory, 2, out read));
            }
            finally
            {
                Assert.True(commands.RestoreCalibrationData(CalibrationRole.User, 2));
            }
            Assert.False(commands.GetCalibrationData(CalibrationRole.User, 2, out _));
        }

        [Fact]
        public void SmartProbeIsAddedToTheLibraryAndMeasuredWith()
        {
            // R0 100.5 Ω: read as a Pt100, the probe's resistance at 25 °C would show 26.3 °C.
            TemperatureMChannel ch1 = Temperature.Entity.CurrentMChannel1;
            // The smart probe is an RTD, so channel 1 must be the RTD channel when the test
            // starts.
            Assert.IsType<RTD_MChannel>(ch1);
            ChannelConfig config = ch1.CurrentConfig;
            // Points the sensor library at a new temp file, so the probe's entry goes there and
            // not into the real library. finally deletes the file and restores the name.
            string library = TableUUTSensor.FileName;
            TableUUTSensor.FileName = Path.Combine(Path.GetTempPath(), "BRILERO.Tests.SensorLib." + Guid.NewGuid() + ".txt");
            // Fills the simulator's channel-1 probe keys. The lookup below expects the entry under
            // Name PRT-S and SN S1001 as type RTDCVD.
            foreach (string[] kv in new[] { new[] { "Kind", "CVD" }, new[] { "Name", "PRT-S" }, new[] { "SN", "S1001" }, new[] { "R0", "100.5" },
                new[] { "A", "3.9083e-3" }, new[] { "B", "-5.775e-7" }, new[] { "C", "-4.183e-12" }, new[] { "TMin", "-50" },
                new[] { "TMax", "420" }, new[] { "Date", "2025-03-01" } })
                module.Config.Set("DTM.CH1.Probe." + kv[0], kv[1]);
            // Set after all the probe keys, so the probe appears with its record complete.
            module.Config.Set("DTM.CH1.SmartSensor", 1);
            try
            {
                // Polls up to 4 s for the module to add the probe to the library.
                for (int i = 0; i < 40 && TableUUTSensor.GetSensor("PRT-S", "S1001", SensorType.RTDCVD, true) == null; i++) Thread.Sleep(100);
                Assert.NotNull(TableUUTSensor.GetSensor("PRT-S", "S1001", SensorType.RTDCVD, true));
                Assert.True(ch1.SmartRtdOnline);
                Assert.Equal(100.5, ch1.SmartRefSensorInfo.R0_Rtp);
                // Reading 25 rather than 26.3 shows that the channel uses the probe's own R0.
                Assert.Equal(25.0, Settled(() => ch1.PV.Value, 25.0), 2);
            }
            finally
            {
                // The smart sensor is removed first, and the test waits for SmartRtdOnline to drop
                // before the saved channel config is put back.
                module.Config.Set("DTM.CH1.SmartSensor", 0);
                for (int i = 0; i < 40 && ch1.SmartRtdOnline; i++) Thread.Sleep(100);
                ch1.SetConfig(config);
                File.Delete(TableUUTSensor.FileName);
                TableUUTSensor.FileName = library;
            }
        }

        [Fact]
        public void ModuleFaultIsListedWithinACheckPeriodAndClearedWhenGone()
        {
            // Stm32_TMP_ERR is checked every 10 s (TMSModuleMapping) as fault 0xCA.
            Func<bool> listed = () => ExceptionManager.DiagnosableExceptions.Any(e => e.ErrorCode == 0xCA);
            // Both keys make the simulated module report the fault, and both are restored in
            // finally.
            module.Config.Set("DTM.STM32_TMP", 61);
            module.Config.Set("DTM.Faults", "Stm32_TMP_ERR");
            try
            {
                // 120 × 100 ms is about 12 s, just over one 10 s check period.
                for (int i = 0; i < 120 && !listed(); i++) Thread.Sleep(100);
                Assert.True(listed());
            }
            finally
            {
                module.Config.Set("DTM.Faults", "");
                module.Config.Set("DTM.STM32_TMP", 25);
            }
            // The fault must also leave the list within a similar window once the simulator stops
            // reporting it.
            for (int i = 0; i < 120 && listed(); i++) Thread.Sleep(100);
            Assert.False(listed());
        }
    }
}
