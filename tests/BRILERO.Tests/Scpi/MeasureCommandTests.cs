/*
 * Drives the SCPI listener through the shared SCPI fixture, sending command lines and comparing
 * the replies with the readings the simulated temperature and port-A pressure modules were given.
 * Settings are checked through their queries, and bad parameters through the error code Error()
 * then reads from the queue. Each test puts back in finally what it changed, so later tests in the
 * collection start from the fixture's state.
 */
using BRILERO.Core.Settings;
using BRILERO.Module.ExternalModules;
using Xunit;
using static BRILERO.Tests.Scpi.ScpiFixture;

namespace BRILERO.Tests.Scpi
{
    /// <summary>
    /// The measurement commands against the simulated DTM and pressure module.
    /// </summary>
    [Collection(ScpiCollection.Name)]
    public class MeasureCommandTests
    {
        private readonly ScpiFixture fixture;

        public MeasureCommandTests(ScpiFixture fixture)
        {
            this.fixture = fixture;
            // The pressure replies need port A's module online, so each test waits for it first.
            Assert.True(WaitFor(() => ExternalModules.Entity.ExtPA.IsOnline));
            // Clearing the queue means Error() reads only errors this test caused.
            Send("*CLS");
        }

        [Fact]
        public void ReadingsOfEveryOnlineChannelAndOfEachPressureModule()
        {
            string reply = null;
            // Polled because channel readings appear only after the modules report. The last reply
            // is the failure message. Entries are name, value and unit code, each closed by ';'.
            Assert.True(WaitFor(() => (reply = Send("MEAS:VALUE?")).StartsWith("TM_RTD1,25.00,1001,")
                && reply.Contains(";TM_TC2,100.00,1001,") && reply.EndsWith(";PM_ExtA,150.000,2001;")), reply);
            // PRESure? numbers the modules 1 (port A), 2 (port B), 3 (barometer).
            Assert.Equal("150.000,2001", Send("PRES? 1"));
            Assert.StartsWith("101.3", Send("PRES? 3"));
            // Port B has no module: no reply, and -200 is queued.
            Assert.Null(Send("PRES? 2"));
            Assert.StartsWith("-200,", Error());
        }

        [Fact]
        public void ChannelFunctionAndThermocoupleSetup()
        {
            try
            {
                Assert.True(FunctionBecomes("CH1,TC", "DTM_CHA,TM_TC1;"));
                // The short form without CJC keeps the channel's CJC.
                Send("MEAS:TCCO CH2,K,1002,1");
                // The short form kept the channel's CJC, shown as Auto; the long form below with 1
                // and 23.5 shows as Fixed,23.5.
                Assert.Equal("K,1002,1,Auto", Send("MEAS:TCCO? CH2"));
                Send("MEAS:TCCO CH2,K,1001,2,1,23.5");
                Assert.Equal("K,1001,2,Fixed,23.5", Send("MEAS:TCCO? CH2"));
                Assert.Equal("0,\"No error\"", Error());
                // An RTD query on a thermocouple channel answers nothing and queues -201.
                Assert.Null(Send("MEAS:RTDC? CH2"));
                Assert.StartsWith("-201,", Error());
            }
            finally
            {
                // Puts channel 2 back on 1001 with a trailing 0, whatever the body left.
                Send("MEAS:TCCO CH2,K,1001,2,0");
            }
            // Channel 1 goes back to RTD, as the fixture loaded it.
            Assert.True(FunctionBecomes("CH1,RTD", "DTM_CHA,TM_RTD1;"));
        }

        [Fact]
        public void FilterAndStatisticsSwitchesOfAChannel()
        {
            try
            {
                Send("MEAS:FILT:ENAB CH1,1");
                Send("MEAS:MINM:ENAB CH1,1");
                Assert.Equal("1", Send("MEAS:FILT:ENAB? CH1"));
                Assert.Equal("1", Send("MEAS:MINM:ENAB? CH1"));
                // A setting answers nothing; the query after it reads its own answer.
                Assert.Null(Send("MEAS:FILT CH1,0,0.5"));
                // The query answers the two parameters that were set.
                Assert.Equal("0,0.5", Send("MEAS:FILT? CH1"));
                Assert.Equal("0,\"No error\"", Error());
            }
            finally
            {
                Send("MEAS:FILT:ENAB CH1,0");
                Send("MEAS:MINM:ENAB CH1,0");
            }
            Assert.Equal("0", Send("MEAS:FILT:ENAB? CH1"));
            // EMPB is refused as a channel for the filter switch, with -221.
            Assert.Null(Send("MEAS:FILT:ENAB? EMPB"));
            Assert.StartsWith("-221,", Error());
        }

        [Fact]
        public void PressureUnitAndTareOfTheExternalModule()
        {
            try
            {
                Send("MEAS:PRES:UNIT EMPA,2007");
                Assert.Equal("2007", Send("MEAS:PRES:UNIT? EMPA"));
                // Polled because the reading converts on the module's next value: the 150 reading
                // shows as 21.756 under unit 2007.
                Assert.True(WaitFor(() => Send("PRES? 1") == "21.756,2007"));
                Send("MEAS:PRES:TARE:ENAB EMPA,1");
                Assert.Equal("1", Send("MEAS:PRES:TARE:ENAB? EMPA"));
                Assert.Equal("0,\"No error\"", Error());
            }
            finally
            {
                // Tare is switched off before the unit goes back to 2001.
                Send("MEAS:PRES:TARE:ENAB EMPA,0");
                Send("MEAS:PRES:UNIT EMPA,2001");
            }
            Assert.Equal("0", Send("MEAS:PRES:TARE:ENAB? EMPA"));
            // °C is no pressure unit; port B has no module.
            Send("MEAS:PRES:UNIT EMPA,1001");
            Assert.StartsWith("-200,", Error());
            // No module on port B: the unit query queues -201.
            Send("MEAS:PRES:UNIT? EMPB");
            Assert.StartsWith("-201,", Error());
        }

        [Fact]
        public void ModulePresenceAndPassThrough()
        {
            // Five presence flags, of which two report online.
            Assert.Equal("1,0,0,0,1", Send("PRES:MOD0:ONL?"));
            // Address 129 (0x81) is port A's module, 133 (0x85) the barometer, which the
            // instrument answers for.
            Assert.Equal(fixture.Config.Get("ExtA.SN", ""), Send("129:SN?"));
            // Pass-through replies begin with the address asked; 001 is answered with the host's
            // serial number.
            Assert.Equal("133:F:ORAN:60KPA:110KPA:A:0.05", Send("133:R:ORAN"));
            Assert.Equal("133:E:OUNIT:1024", Send("133:W:OUNIT:2"));
            Assert.Equal("001:F:ODEVSN:" + BRILEROHost.SerialNumber, Send("001:R:ODEVSN"));
            Send("DIAG:MOD:COMM \"130:SN?\"");
            // Passing 130 through DIAG:MOD:COMM queues -224.
            Assert.StartsWith("-224,", Error());
        }

        [Fact]
        public void TemperatureModuleCalibrationDataRoundTrip()
        {
            Send("CAL:DTM:DATA 123456,2,2,\"0,100\",\"0.1,100.2\",2026,12,1");
            // The query repeats every value set after the serial number and item number.
            Assert.Equal("2,\"0,100\",\"0.1,100.2\",2026,12,1", Send("CAL:DTM:DATA? 123456,2"));
            // The calibration is kept in the history on the memory card, named by the item's range.
            Assert.NotEmpty(System.IO.Directory.GetFiles("/SD Card/Maintenance/CalibrationHistory/DTM", "*CH1-RTD(1~400*2026-12-01 *.ucal"));
            Assert.Equal("0,\"No error\"", Error());
            // Item 3 is refused with -224.
            Send("CAL:DTM:DATA? 123456,3");
            Assert.StartsWith("-224,", Error());
        }

        [Fact]
        public void BarometerCalibrationDataRoundTrip()
        {
            try
            {
                Send("CAL:BAR:DATA 123456,0,\"100,110\",\"99.5,110.25\",2026,12,1");
                // The two-point answer pairs each reference with its measured value: 100 with
                // 99.5, then 110 with 110.25, then the date.
                Assert.Equal("100,99.5,110,110.25,2026,12,1", Send("CAL:BAR:DATA? 123456,0"));
                // The calibration is kept in the history on the memory card.
                Assert.NotEmpty(System.IO.Directory.GetFiles("/SD Card/Maintenance/CalibrationHistory/BMP", "*2026-12-01 00_00_00.*cal"));
                // The single point answers its reference and its measured value.
                Send("CAL:BAR:DATA 123456,1,\"100\",\"99.5\",2026,12,1");
                Assert.Equal("100,99.5,2026,12,1", Send("CAL:BAR:DATA? 123456,1"));
            }
            finally
            {
                // Removing items 0 and 1 leaves the query answering "No Data!".
                Send("CAL:BAR:PRES 123456,0");
                Send("CAL:BAR:PRES 123456,1");
            }
            Assert.Equal("No Data!", Send("CAL:BAR:DATA? 123456,0"));
            Assert.Equal("0,\"No error\"", Error());
            // Production data is the factory's.
            Send("CAL:BAR:DATA 123456,2,\"100\",\"99.5\",2026,12,1");
            // Item 2 is refused with -104.
            Assert.StartsWith("-104,", Error());
        }
    }
}
