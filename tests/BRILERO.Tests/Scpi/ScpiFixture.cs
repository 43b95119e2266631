using System;
using System.Diagnostics;
using System.Threading;
using BRILERO.Module.Base;
using BRILERO.Module.ExternalModules;
using BRILERO.Module.Temperature;
using BRILERO.SCPI;
using BRILERO.Tests.Devices;
using DeviceSimulator;
using SelreFen.Protocols.SCPI;
using Xunit;

namespace BRILERO.Tests.Scpi
{
    /// <summary>
    /// The instrument's SCPI commands registered as the start registers them, with a simulated DTM
    /// module on COM4 (channel 1 a Pt100 at 25 °C, channel 2 a type K at 100 °C) and a simulated
    /// pressure module on port A (150 kPa); port B stays empty.
    /// </summary>
    public class ScpiFixture : IDisposable
    {
        private static bool registered;
        public readonly SimulatorConfig Config = new SimulatorConfig(null);
        public readonly DtmRole Dtm;
        public readonly PressureRole Pressure;

        public ScpiFixture()
        {
            // As the start: texts in the instrument's language, then the commands.
            Resources.StringsManager.SetCurrentLanguage("en-US");
            System.IO.Directory.CreateDirectory("/SD Card"); // the memory card is in
            if (!registered)
            {
                SCPICommand.InitialApplicationCommands();
                registered = true;
            }
            Config.Set("DTM.CH1.Sensor", "Pt100");
            Config.Set("DTM.CH1.Value", 25);
            Config.Set("DTM.CH2.Sensor", "K");
            Config.Set("DTM.CH2.Value", 100);
            Config.Set("DTM.CJC", 23);
            Config.Set("ExtA.SN", "PM" + DateTime.UtcNow.Ticks.ToString("x"));
            Config.Set("ExtA.Pressure", 150);
            Dtm = new DtmRole(Config);
            SimulatedDevices.Plug(Dtm, "COM4");
            Pressure = new PressureRole(Config, "ExtA");
            SimulatedDevices.Plug(Pressure, ExternalModules.PortAName);

            Temperature.IsTemperatureInitializedFinish = false;
            Temperature.Initializer();
            Assert.True(WaitFor(() => Temperature.IsTemperatureInitializedFinish));
            Assert.True(Temperature.Entity.LoadMChannel(FunctionType.TMChannel1_External));
            Assert.True(Temperature.Entity.LoadMChannel(FunctionType.TMChannel2));
            ExternalModules.Entity.Start();
        }

        public void Dispose()
        {
            ExternalModules.Entity.Stop();
            Pressure.Stop();
            Dtm.Stop();
        }

        /// <summary>
        /// Runs a command line through the listener and gives its reply.
        /// </summary>
        public static string Send(string line)
        {
            return ScpiListener.Entity.Execute(line);
        }

        /// <summary>
        /// The oldest queued error, as SYSTem:ERRor? reads it.
        /// </summary>
        public static string Error()
        {
            return Send("SYST:ERR?");
        }

        /// <summary>
        /// Sets a channel's function until MEAS:FUNC? shows it: a switch the module has not
        /// confirmed in time is refused.
        /// </summary>
        public static bool FunctionBecomes(string function, string shown)
        {
            return WaitFor(() =>
            {
                Send("MEAS:FUNC " + function);
                return Send("MEAS:FUNC?").Contains(shown);
            });
        }

        /// <summary>
        /// Polls until the condition holds; a minute allows for a loaded machine.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > 60) return false;
                Thread.Sleep(100);
            }
            return true;
        }
    }

    [CollectionDefinition(Name)]
    public class ScpiCollection : ICollectionFixture<ScpiFixture>
    {
        public const string Name = "SCPI";
    }
}
