/*
 * Drives HumidityCommands over a serial client. One test plugs a simulated probe into a
 * loopback-mapped port, reads and parses its values and serial number, then stops the probe and
 * expects reads to fail. The other test expects a port with nothing behind it to fail and give
 * empty text.
 */
using System.IO.Ports;
using BRILERO.Module.ExternalModules;
using DeviceSimulator;
using SelreFen.Comm.Core;
using SelreFen.Protocols.Universal;
using Xunit;

namespace BRILERO.Tests.Devices
{
    /// <summary>
    /// HumidityModule's commands to a probe on a serial port, as it reads its live data.
    /// </summary>
    public class HumidityProbeLinkTests
    {
        private static HumidityCommands Connect(string portName)
        {
            // Each call builds a new dispatcher and serial client for the named port at 19200
            // baud, 8 data bits, no parity and one stop bit.
            return new HumidityCommands(99, new iUniversalDispatcher(new iSerialCommClient(portName, 19200, Parity.None, 8, StopBits.One)));
        }

        [Fact]
        public void ProbeReadingReachesLiveDataAndUnpluggingSilencesIt()
        {
            SimulatorConfig config = new SimulatorConfig(null);
            config.Set("ExtB.Humidity", 62.5);
            config.Set("ExtB.Temperature", 21.75);
            config.Set("ExtB.SN", "61000042");
            HumidityRole probe = new HumidityRole(config, "ExtB");
            HumidityCommands commands = Connect(SimulatedDevices.Plug(probe));

            Assert.True(commands.ReadValues(out string text));
            Assert.True(HMLiveData.TryParse(text, out HMLiveData data));
            Assert.Equal(62.5f, data.Humidity);
            Assert.Equal(21.75f, data.Temperature);
            Assert.False(data.HumidityAlarm);
            Assert.True(commands.GetSerialNumber(out string sn));
            Assert.Equal("61000042", sn);

            probe.Stop();
            // After Stop the probe no longer answers, so the same commands object must report
            // failure rather than a stale value.
            Assert.False(commands.ReadValues(out text));
        }

        [Fact]
        public void PortWithoutDeviceGivesNoReading()
        {
            Assert.False(Connect("COM99").ReadValues(out string text));
            // A failed read still sets text to the empty string, not null.
            Assert.Equal(string.Empty, text);
        }
    }
}
