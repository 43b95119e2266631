/*
 * Runs a HumidityModule against a simulated probe plugged onto a serial port. Readings pass the
 * average filter into PV, and the filtered values feed the statistics. A second module on the same
 * port then gets back the config that the first one stored under the probe's serial number.
 */
using System;
using System.IO.Ports;
using BRILERO.Module.Base;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.ExternalModules;
using BRILERO.Module.Functions;
using BRILERO.Tests.Devices;
using DeviceSimulator;
using SelreFen.Comm.Core;
using SelreFen.Protocols.Universal;
using Xunit;

namespace BRILERO.Tests.Model
{
    /// <summary>
    /// A humidity probe's channel as the module drives it: readings through the filter into PV and
    /// the statistics, its settings stored under the probe's serial number.
    /// </summary>
    public class HumidityChannelTests
    {
        /// <summary>
        /// Builds a new module each time, talking to the port at 19200 baud, 8 data bits, no parity
        /// and 1 stop bit.
        /// </summary>
        private static HumidityModule Module(string port)
        {
            return new HumidityModule(Guid.NewGuid(), "HA", FunctionType.HM_ExtA, null, null,
                new iUniversalDispatcher(new iSerialCommClient(port, 19200, Parity.None, 8, StopBits.One)), 99, false);
        }

        [Fact]
        public void ReadingsPassTheFilterWindowIntoPVAndStatistics()
        {
            SimulatorConfig config = new SimulatorConfig(null);
            // A tick count serves as a fresh serial number, so no settings stored by an earlier
            // run are found.
            config.Set("ExtA.SN", DateTime.Now.Ticks.ToString());
            config.Set("ExtA.Humidity", 62.5);
            HumidityRole probe = new HumidityRole(config, "ExtA");
            string port = SimulatedDevices.Plug(probe);
            try
            {
                HumidityModule module = Module(port);
                Assert.True(module.DoInitialize());
                FilterConfig filter = new FilterConfig(FilterType.Average) { Enable = true, FilterWindow = 2 };
                // Window 2 with no extremes dropped, and statistics switched on.
                Assert.True(module.SetConfig(new HumidityConfig(4, filter, null, new DataStatisticsConfig(true))));
                Assert.True(module.DoOnlineWork());
                config.Set("ExtA.Humidity", 70.5);
                Assert.True(module.DoOnlineWork());
                // The window holds 62.5 and 70.5, so PV is (62.5 + 70.5) / 2 = 66.5.
                Assert.Equal(66.5, module.PV.Value, 6);
                Assert.Equal(66.5, module.DataStatisticFunc.Max, 6);
                Assert.Equal(62.5, module.DataStatisticFunc.Min, 6);
                // The statistics saw the filtered values 62.5 (a single reading in the window) and
                // 66.5, so their average is 64.5.
                Assert.Equal(64.5, module.DataStatisticFunc.Average, 6);

                HumidityModule again = Module(port);
                Assert.True(again.DoInitialize());
                // Nothing was set on this module, so its config comes from what the first module
                // stored for this serial number.
                HumidityConfig stored = (HumidityConfig)again.ProfileConfig;
                Assert.True(stored.FilterConfig == filter);
                Assert.True(stored.DataStatisticsConfig.Enable);
            }
            finally
            {
                // Stops the probe even when an assertion fails.
                probe.Stop();
            }
        }
    }
}
