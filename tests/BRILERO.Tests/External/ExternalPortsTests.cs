/*
 * Runs ExternalModules against a simulated pressure module on port A and a humidity probe on port
 * B, shared by all tests through a class fixture. The tests check readings, online flags, the
 * gauge-to-absolute conversion through the barometer, barometer single-point calibration, zeroing
 * limits and unplugging. The modules update in the background, so tests poll with WaitFor and
 * restore the config or calibration they change in finally. The humidity test stops the probe for
 * good, which leaves port B offline for any test that runs after it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using BRILERO.Core.Platform.BMP;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using BRILERO.Module.ExternalModules;
using BRILERO.Tests.Devices;
using DeviceSimulator;
using SelreFen.Application.Core;
using Xunit;

namespace BRILERO.Tests.External
{
    /// <summary>
    /// A simulated pressure module on port A and humidity probe on port B, run by ExternalModules
    /// as the instrument runs them.
    /// </summary>
    public class ExternalPortsFixture : IDisposable
    {
        /// <summary>
        /// Shared with both roles; tests change its keys while the roles run to alter what the
        /// simulated modules report.
        /// </summary>
        public readonly SimulatorConfig Config = new SimulatorConfig(null);
        public readonly PressureRole Pressure;
        public readonly HumidityRole Probe;

        public ExternalPortsFixture()
        {
            // Serial numbers of this run: the modules' settings are stored per serial number.
            string run = DateTime.UtcNow.Ticks.ToString("x");
            Config.Set("ExtA.SN", "PM" + run);
            Config.Set("ExtA.Pressure", 150);
            Config.Set("ExtB.SN", "HM" + run);
            Config.Set("ExtB.Humidity", 62.5);
            Config.Set("ExtB.Temperature", 21.75);
            Pressure = new PressureRole(Config, "ExtA");
            Probe = new HumidityRole(Config, "ExtB");
            // Both roles are plugged, and ports.config is rewritten, before ExternalModules
            // starts.
            SimulatedDevices.Plug(Pressure, ExternalModules.PortAName);
            SimulatedDevices.Plug(Probe, ExternalModules.PortBName);
            ExternalModules.Entity.Start();
        }

        public void Dispose()
        {
            // ExternalModules is stopped first, then each simulated device.
            ExternalModules.Entity.Stop();
            Pressure.Stop();
            Probe.Stop();
        }
    }

    public class ExternalPortsTests : IClassFixture<ExternalPortsFixture>
    {
        private readonly ExternalPortsFixture ports;

        public ExternalPortsTests(ExternalPortsFixture ports)
        {
            this.ports = ports;
        }

        /// <summary>
        /// Looked up again on each use rather than cached.
        /// </summary>
        private static PressureModule PA
        {
            get { return ExternalModules.Entity.ExtPA; }
        }

        /// <summary>
        /// Polls until the condition holds; a minute allows for a loaded machine.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            // Polls every 100 ms and returns false after 60 s instead of throwing, so callers
            // assert on the result.
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > 60)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        private static bool PAReads(double kPa)
        {
            // Converts to kPa before comparing, so the check holds whatever unit the module shows.
            // The tolerance is 0.01 kPa, and an offline module never matches.
            return PA.IsOnline && Math.Abs(PressureUnit.Convert(PA.PV.Value, PA.PV.Unit, PressureUnit.kPa) - kPa) < 0.01;
        }

        private static bool AtmosphereIs(double kPa)
        {
            return Math.Abs(PressureUnit.Convert(BMP.Entity.PV.Value, BMP.Entity.PV.Unit, PressureUnit.kPa) - kPa) < 0.01;
        }

        private static void SetPType(PressureType type)
        {
            // The current config is cast to PressureConfig, changed and sent back, and SetConfig
            // must accept it.
            PressureConfig config = (PressureConfig)PA.CurrentConfig;
            config.PType = type;
            Assert.True(PA.SetConfig(config));
        }

        [Fact]
        public void PressureModuleOnPortAGoesOnlineWithItsReading()
        {
            Assert.True(WaitFor(() => PAReads(150)));
            Assert.True(ExternalModules.Entity.ExtAOnline);
            Assert.False(ExternalModules.Entity.ExtHA.IsOnline);
            Assert.Equal(ports.Config.Get("ExtA.SN", ""), PA.SN);
            Assert.Equal(700, PA.InnerRange.URV);
        }

        [Fact]
        public void GaugeReadingTurnsAbsoluteThroughTheBarometer()
        {
            Assert.True(WaitFor(() => PAReads(150)));
            Assert.True(WaitFor(() => AtmosphereIs(101.325)));
            // The barometer value is taken once after it settles at 101.325. The absolute reading
            // must then be 150 plus that value, about 251.325 kPa.
            double atmosphere = PressureUnit.Convert(BMP.Entity.PV.Value, BMP.Entity.PV.Unit, PressureUnit.kPa);
            try
            {
                SetPType(PressureType.Absolute);
                Assert.True(WaitFor(() => PAReads(150 + atmosphere)));
            }
            finally
            {
                // Gauge is set back in finally, and the reading must return to 150.
                SetPType(PressureType.Gauge);
            }
            Assert.True(WaitFor(() => PAReads(150)));
        }

        [Fact]
        public void SinglePointCalibrationOffsetsTheBarometer()
        {
            Assert.True(WaitFor(() => AtmosphereIs(101.325)));
            try
            {
                // The pair 101.5 and 101.3 differs by 0.2, so the barometer then reads 101.325 +
                // 0.2 = 101.525.
                Assert.True(BMP388.WriteSinglePointCalibrationData(CalibrationRole.User, new BMPCalibrationPointData(true, 101.5f, 101.3f, new DateTime(2026, 3, 1))));
                Assert.True(BMP388.ReadSinglePointCalibrationData(CalibrationRole.User, out BMPCalibrationPointData stored));
                BMP388.ReadCalibrationDate(stored, out int year, out int month, out int day);
                Assert.Equal(new[] { 2026, 3, 1 }, new[] { year, month, day });
                Assert.True(WaitFor(() => AtmosphereIs(101.525)));
            }
            finally
            {
                BMP388.ClearSinglePointCalibrationData();
            }
            Assert.True(WaitFor(() => AtmosphereIs(101.325)));
        }

        [Fact]
        public void ZeroWithinTheLimitWorksAndBeyondItIsRefused()
        {
            Assert.True(WaitFor(() => PAReads(150)));
            // At 150 kPa zeroing is refused. At 2 kPa it is accepted, the reading drops to 0, and
            // CancelZero brings back 2.
            Assert.False(PA.Zero());
            try
            {
                ports.Config.Set("ExtA.Pressure", 2);
                Assert.True(WaitFor(() => PAReads(2)));
                Assert.True(PA.Zero());
                Assert.True(WaitFor(() => PAReads(0)));
                Assert.True(PA.CancelZero());
                Assert.True(WaitFor(() => PAReads(2)));
            }
            finally
            {
                // Restores the pressure that the other tests wait for.
                ports.Config.Set("ExtA.Pressure", 150);
            }
        }

        [Fact]
        public void HumidityProbeOnPortBGoesOnlineAndOfflineWhenUnplugged()
        {
            HumidityModule hb = ExternalModules.Entity.ExtHB;
            Assert.True(WaitFor(() => hb.IsOnline && Math.Abs(hb.PV.Value - 62.5) < 0.01));
            Assert.Equal(21.75, hb.TemperatureVar.Value, 2);
            Assert.Equal(ports.Config.Get("ExtB.SN", ""), hb.SN);
            Assert.True(ExternalModules.Entity.ExtBOnline);
            Assert.False(ExternalModules.Entity.ExtPB.IsOnline);

            // The probe is stopped and not restarted, so port B stays offline for the rest of the
            // fixture's life.
            ports.Probe.Stop();
            Assert.True(WaitFor(() => !ExternalModules.Entity.ExtBOnline));
        }
    }
}
