using System;
using System.Threading;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.ExternalModules;
using DeviceSimulator;
using SelreFen.Application.Core;
using Xunit;

namespace BRILERO.Tests.Devices
{
    /// <summary>
    /// The external ports with a simulated pressure module (gauge, -100…700 kPa, sensing 150 kPa)
    /// on port A and a humidity probe (45 %RH, 23 °C) on port B; the barometer senses 101.325 kPa.
    /// </summary>
    [Collection("Board")]
    public class ExternalModulesTests : IClassFixture<ExternalModulesTests.Ports>
    {
        public class Ports : IDisposable
        {
            public readonly SimulatorConfig Config = new SimulatorConfig(null);
            public PressureRole Pressure;
            public readonly HumidityRole Probe;

            public Ports()
            {
                Config.Set("ExtA.Pressure", 150);
                Config.Set("ExtB.Humidity", 45);
                Config.Set("ExtB.Temperature", 23);
                PlugPressure();
                Probe = new HumidityRole(Config, "ExtB");
                SimulatedDevices.Plug(Probe, ExternalModules.PortB);
                BMP.Entity.Initialize();
                BMP.Entity.Start();
                ExternalModules.Entity.Start();
                Assert.True(Until(() => ExternalModules.Entity.ExtAOnline && ExternalModules.Entity.ExtBOnline));
            }

            public void PlugPressure()
            {
                Pressure = new PressureRole(Config, "ExtA");
                SimulatedDevices.Plug(Pressure, ExternalModules.PortA);
            }

            public void Dispose()
            {
                ExternalModules.Entity.Stop();
                Pressure.Stop();
                Probe.Stop();
            }
        }

        private readonly Ports ports;

        public ExternalModulesTests(Ports ports)
        {
            this.ports = ports;
        }

        private static bool Until(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
            return condition();
        }

        private static double KPa(PressureModule pm)
        {
            return Unit.Convert(pm.PV.Value, pm.PV.Unit, PressureUnit.kPa);
        }

        [Fact]
        public void ModulesComeOnlineWithTheirReadings()
        {
            PressureModule pm = ExternalModules.Entity.ExtPA;
            HumidityModule hm = ExternalModules.Entity.ExtHB;
            Assert.True(pm.IsOnline);
            Assert.True(hm.IsOnline);
            Assert.True(Until(() => Math.Abs(KPa(pm) - 150) < 0.01));
            Assert.True(Until(() => Math.Abs(hm.PV.Value - 45) < 0.01));
        }

        [Fact]
        public void GaugeReadingTurnsAbsoluteThroughTheBarometer()
        {
            PressureModule pm = ExternalModules.Entity.ExtPA;
            PressureConfig config = (PressureConfig)pm.CurrentConfig;
            config.PType = PressureType.Absolute;
            try
            {
                Assert.True(pm.SetConfig(config));
                Assert.True(Until(() => Math.Abs(KPa(pm) - 251.325) < 0.01));
            }
            finally
            {
                config.PType = PressureType.Gauge;
                pm.SetConfig(config);
            }
            Assert.True(Until(() => Math.Abs(KPa(pm) - 150) < 0.01));
        }

        [Fact]
        public void ZeroWorksWithinTheModulesLimitOnly()
        {
            PressureModule pm = ExternalModules.Entity.ExtPA;
            Assert.True(Until(() => Math.Abs(KPa(pm) - 150) < 0.01));
            Assert.False(pm.Zero());

            ports.Config.Set("ExtA.Pressure", 2);
            try
            {
                Assert.True(Until(() => Math.Abs(KPa(pm) - 2) < 0.01));
                Assert.True(pm.Zero());
                Assert.True(Until(() => Math.Abs(KPa(pm)) < 0.01));
                Assert.True(pm.CancelZero());
            }
            finally
            {
                ports.Config.Set("ExtA.Pressure", 150);
            }
            Assert.True(Until(() => Math.Abs(KPa(pm) - 150) < 0.01));
        }

        [Fact]
        public void UnpluggedModuleGoesOfflineAndIsFoundAgain()
        {
            ports.Pressure.Stop();
            try
            {
                Assert.True(Until(() => !ExternalModules.Entity.ExtAOnline));
            }
            finally
            {
                ports.PlugPressure();
            }
            Assert.True(Until(() => ExternalModules.Entity.ExtPA.IsOnline));
        }
    }
}
