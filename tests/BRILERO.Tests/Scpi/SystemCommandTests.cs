/*
 * Sends system-level SCPI command lines through the shared fixture's listener and checks each
 * reply, or the error that SYST:ERR? reads back afterwards. All tests in the collection share one
 * fixture and one instrument state. So each test that changes a stored preference, the home
 * screen, the mode or the Bluetooth settings first reads the old value and puts it back in a
 * finally block. A refused command gives no reply of its own; the test checks the numeric code at
 * the start of the next queued error.
 */
using System;
using System.IO;
using System.Net.Sockets;
using BRILERO.Core.Settings;
using BRILERO.Core.Settings.Configs;
using BRILERO.UI.Base;
using SelreFen.Protocols.SCPI;
using Xunit;
using static BRILERO.Tests.Scpi.ScpiFixture;

namespace BRILERO.Tests.Scpi
{
    /// <summary>
    /// The framework, identity, preference, clock, power and Bluetooth commands.
    /// </summary>
    [Collection(ScpiCollection.Name)]
    public class SystemCommandTests
    {
        /// <summary>
        /// xUnit runs the constructor before every test, so *CLS empties any errors an earlier test
        /// left in the queue, and each test can expect "0,\"No error\"" before its own error.
        /// </summary>
        public SystemCommandTests(ScpiFixture fixture)
        {
            Send("*CLS");
        }

        [Fact]
        public void LoopbackPortAnswersIdentityAndQueuesErrorsOfBadLines()
        {
            // Port 0 lets the listener take any free port, and the returned number is the one the
            // client connects to; StopTcpServer in finally frees it even when an assertion fails.
            int port = ScpiListener.Entity.StartTcpServer(0);
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    // A one-minute receive timeout turns a reply that never arrives into an
                    // exception instead of a test that hangs.
                    client.ReceiveTimeout = 60000;
                    StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                    StreamReader reader = new StreamReader(client.GetStream());
                    writer.WriteLine("*IDN?");
                    Assert.Equal("BRILERO-HOST " + BRILEROHost.AppVersion, reader.ReadLine());
                    // The unknown header writes no reply line, so the next line read answers
                    // SYST:ERR?: code -113 with the rejected text after the semicolon.
                    writer.WriteLine("MEAS:NOTHING?");
                    writer.WriteLine("SYST:ERR?");
                    Assert.Equal("-113,\"Undefined header;MEAS:NOTHING?\"", reader.ReadLine());
                    // Reading the only queued error empties the queue, and the long
                    // SYSTem:ERRor:NEXT? form is accepted like the short one.
                    writer.WriteLine("SYSTem:ERRor:NEXT?");
                    Assert.Equal("0,\"No error\"", reader.ReadLine());
                    // A query with an empty answer (no snapshot from there on) answers an empty line.
                    writer.WriteLine("DAT:INF? SNAP,100000,1");
                    // *OPC? follows so that an empty answer can be told apart from no answer:
                    // exactly two lines must arrive, "" and then "1".
                    writer.WriteLine("*OPC?");
                    Assert.Equal("", reader.ReadLine());
                    Assert.Equal("1", reader.ReadLine());
                }
            }
            finally
            {
                ScpiListener.Entity.StopTcpServer();
            }
        }

        [Fact]
        public void IdentityAndVersions()
        {
            // The current tag is read before it is overwritten so that the finally block can write
            // it back.
            string tag = Send("DIAG:TAG?");
            try
            {
                Send("DIAG:TAG SCPI-TEST");
                Assert.Equal("SCPI-TEST", Send("DIAG:TAG?"));
            }
            finally
            {
                Send("DIAG:TAG " + tag);
            }
            Assert.Equal("BRILERO-HOST " + BRILEROHost.AppVersion, Send("DIAG:VERS?"));
            // Every assembly beside the program, not its .config files or native libraries.
            Assert.Contains("\n\"BRILERO.exe\",", Send("DIAG:VERS? ALL"));
            // The firmware version is the one the fixture's simulated DTM module reports.
            Assert.Equal("V1.2.0", Send("SYST:VERS? \"DTM:FIRMware\""));
            Assert.Equal("0,\"No error\"", Error());
            // The reply to an unknown assembly name is ignored; the failure shows up as -256 at
            // the head of the error queue.
            Send("DIAG:VERS? \"no-such.dll\"");
            Assert.StartsWith("-256,", Error());
        }

        [Fact]
        public void BeepAndVolumePreferences()
        {
            // The beep state is kept as its reply text so that it can be sent back unchanged,
            // while the volume is reset to 100 rather than read first.
            string beep = Send("SYST:TBEE?");
            try
            {
                Send("SYST:TBEE OFF");
                Assert.Equal("0", Send("SYST:TBEE?"));
                Send("SYST:VOL 40");
                Assert.Equal("40", Send("SYST:VOL?"));
            }
            finally
            {
                Send("SYST:TBEE " + beep);
                Send("SYST:VOL 100");
            }
            Assert.Equal("0,\"No error\"", Error());
            // Time zones are named by their whole-hour offset.
            Send("SYST:TIME:FORM 1,99");
            Assert.StartsWith("-220,", Error());
        }

        [Fact]
        public void DateAndTimeOfTheClock()
        {
            string date = Send("SYST:DATE?");
            // The date is accepted for today or for one minute ago, so a run that crosses midnight
            // between the query and DateTime.Now still passes.
            Assert.True(date == DateTime.Now.ToString("yyyy,MM,dd") || date == DateTime.Now.AddMinutes(-1).ToString("yyyy,MM,dd"), date);
            Assert.Matches(@"^\d\d,\d\d,\d\d$", Send("SYST:TIME?"));
            // There is no 30 February, so the date is refused with -222, SCPI's data-out-of-range
            // code.
            Send("SYST:DATE 2024,2,30");
            Assert.StartsWith("-222,", Error());
        }

        [Fact]
        public void BatteryAndPowerTimers()
        {
            Assert.Equal("1", Send("SYST:BATT:ONLI?"));
            Assert.Matches(@"^\d+mAh/3000mAh$", Send("SYST:BATT:CAP?"));
            string backlight = Send("SYST:BATT:BLOF?");
            try
            {
                // Turning the backlight timer off first is what makes the sleep-timer setting
                // below fail with -200.
                Send("SYST:BATT:BLOF 0");
                // Without a backlight timer there is no sleep timer.
                Send("SYST:BATT:ASL 2");
                Assert.StartsWith("-200,", Error());
                // A non-zero backlight time is then accepted, read back and queues no error.
                Send("SYST:BATT:BLOF 2");
                Assert.Equal("2", Send("SYST:BATT:BLOF?"));
                Assert.Equal("0,\"No error\"", Error());
            }
            finally
            {
                Send("SYST:BATT:BLOF " + backlight);
            }
        }

        [Fact]
        public void CalibratorOpensTheCalibrationModeAndClosesToTheThermometer()
        {
            // The current home form and manager mode are saved because the test replaces both, and
            // the finally block restores them after disposing the temporary form.
            MainForm home = Program.Mainform;
            ManagerMode mode = ChannelManager.Entity.Mode;
            // As the start: the home screen's panels take the thermometer's channels.
            ChannelManager.Entity.Mode = ManagerMode.Thermometer;
            Program.Mainform = new MainForm();
            try
            {
                Send("MODE:CALI 1");
                Assert.Equal(ManagerMode.ChannelCalibration, ChannelManager.Entity.Mode);
                Send("MODE:CALI 0");
                Assert.Equal(ManagerMode.Thermometer, ChannelManager.Entity.Mode);
                Assert.Equal("0,\"No error\"", Error());
            }
            finally
            {
                Program.Mainform.Dispose();
                Program.Mainform = home;
                ChannelManager.Entity.Mode = mode;
            }
            // After the mode round trip both channels must still switch functions; FunctionBecomes
            // resends and polls for up to a minute.
            Assert.True(FunctionBecomes("CH1,RTD", "DTM_CHA,TM_RTD1;"));
            Assert.True(FunctionBecomes("CH2,TC", "DTM_CHB,TM_TC2;"));
            // Only 0 and 1 are used as values, and 2 is refused with -104.
            Send("MODE:CALI 2");
            Assert.StartsWith("-104,", Error());
        }

        [Fact]
        public void BluetoothName()
        {
            // All three Bluetooth values are saved because the test forces IsOpened and BTEnable
            // and writes the name.
            string name = BLESettings.Name;
            bool opened = BLESettings.IsOpened, enabled = BRILEROHost.BTEnable;
            // The name is set while Bluetooth is supported and closed.
            BLESettings.IsOpened = false;
            BRILEROHost.BTEnable = true;
            try
            {
                Send("SYST:BLUE:NAM BRILERO-7");
                Assert.Equal("BRILERO-7", Send("SYST:BLUE:NAM?"));
                Assert.Equal("0,\"No error\"", Error());
                // The module takes at most 14 characters.
                Send("SYST:BLUE:NAM ABCDEFGHIJKLMNO");
                Assert.StartsWith("-220,", Error());
            }
            finally
            {
                BLESettings.Name = name;
                BLESettings.IsOpened = opened;
                BRILEROHost.BTEnable = enabled;
            }
        }
    }
}
