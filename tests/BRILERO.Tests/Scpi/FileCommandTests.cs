/*
 * Sends SCPI commands through the ScpiFixture helpers Send, Error and WaitFor, in the collection
 * that shares the fixture. Each test checks the replies, the effects on disk and the error queue.
 * The constructor clears the queue with *CLS, so Error() reports only what the current test
 * caused. Files a test creates carry a random name and are removed in finally blocks, and the
 * trace is restarted so later tests find it running.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BRILERO.Core;
using BRILERO.Core.Settings;
using BRILERO.RemoteLink;
using BRILERO.RemoteLink.Serialization;
using SelreFen.CRC;
using Xunit;
using static BRILERO.Tests.Scpi.ScpiFixture;

namespace BRILERO.Tests.Scpi
{
    /// <summary>
    /// The snapshot, diagnostic, maintenance, file, program, trace, update and data manager
    /// commands, on the SD card folder (\SD Card).
    /// </summary>
    [Collection(ScpiCollection.Name)]
    public class FileCommandTests
    {
        /// <summary>
        /// Eight hex characters of a new GUID per instance keep each test's files apart.
        /// </summary>
        private readonly string name = "scpi" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public FileCommandTests(ScpiFixture fixture)
        {
            Send("*CLS");
        }

        /// <summary>
        /// CRC sum over the bytes in ASCII coding, cut to 16 bits and written in decimal, which is
        /// the form the device sends and expects.
        /// </summary>
        private static string Crc(byte[] data)
        {
            return ((ushort)new CRCEntity(CRCCoding.ASCII).Sum(data)).ToString();
        }

        [Fact]
        public void DeviceInfoAndLiveDataSnapshotsDecode()
        {
            // DATA:DEV? replies with protobuf DeviceInfo in base64.
            DeviceInfo info = new ProtobufSerializer().Deserialize<DeviceInfo>(Convert.FromBase64String(Send("DATA:DEV?")));
            Assert.Equal(BRILEROHost.SerialNumber, info.SN);
            Assert.Equal(BRILEROHost.AppVersion.ToString(), info.MainVersion);
            // DATA:LIV? replies "version,base64", and the version must match the one inside the
            // decoded data.
            string[] live = Send("DATA:LIV?").Split(',');
            Livedata data = new ProtobufSerializer().Deserialize<Livedata>(Convert.FromBase64String(live[1]));
            Assert.Equal(live[0], data.Version);
            Assert.Equal(BRILEROHost.SerialNumber, data.DeviceID);
        }

        [Fact]
        public void PlatformDiagnostics()
        {
            Assert.Equal("hello", Send("DIAG:COMM:QUAL? \"hello\""));
            // Asking for 2 returns 2048 'i' characters, 1024 per unit.
            Assert.Equal(new string('i', 2048), Send("DIAG:WRIT? 2"));
            Send("DIAG:WRIT:CLE");
            Assert.Equal(string.Format("{0}x{1}", Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height), Send("DIAG:SYST:INFO:SCRE?"));
            Assert.Equal("0,\"No error\"", Error());
            // The screen checker tool is not installed.
            Send("DIAG:SCRE:CHEC 1");
            // The error names the code, the failing command and the reason.
            Assert.Equal("-200,\"Execution Error;DIAG:SCRE:CHEC 1;Program name not found.\"", Error());
        }

        [Fact]
        public void RebootIsRecordedAndRestoreWantsAPassword()
        {
            // The log path is written with backslashes and converted to this platform's separator.
            string log = string.Format("{0}\\Platform.log", FilePath.UserData).Replace('\\', Path.DirectorySeparatorChar);
            // Counts existing lines (0 when there is no log) so that only the new entry is
            // checked.
            int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            Send("DIAG:SYST:REB");
            string[] lines = File.ReadAllLines(log);
            Assert.Equal(before + 1, lines.Length);
            Assert.EndsWith(" ReBoot", lines[lines.Length - 1]);
            // A wrong password gives -224 and adds no log line.
            Send("DIAG:SYST:REST not-a-password");
            Assert.StartsWith("-224,", Error());
            Assert.Equal(before + 1, File.ReadAllLines(log).Length);
        }

        [Fact]
        public void FilesOnTheSdCard()
        {
            string dir = "\\SD Card\\" + name;
            string file = dir + "\\a.txt";
            byte[] hello = Encoding.ASCII.GetBytes("hello ");
            byte[] world = Encoding.ASCII.GetBytes("world");
            try
            {
                // Writes the file with its CRC. The device checks the CRC against the base64
                // block.
                Send(string.Format("MMEM:FILE \"{0}\",{1},{2}", file, Convert.ToBase64String(hello), Crc(hello)));
                // APPend adds "world" after "hello ", which makes 11 bytes.
                Send(string.Format("MMEM:DATA \"{0}\",{1},APPend", file, Convert.ToBase64String(world)));
                Assert.Equal("hello world", Send(string.Format("MMEM:DATA? \"{0}\"", file)));
                // The listing shows the one 11-byte file.
                Assert.Equal("11,\"a.txt\",\"FILE\",11", Send(string.Format("MMEM:CAT? \"{0}\"", dir)));
                // The device's CRC16 must equal the local CRC of the whole content.
                Assert.Equal(Crc(Encoding.ASCII.GetBytes("hello world")), Send(string.Format("MMEM:CHEC? \"{0}\",CRC16", file)));
                Assert.Equal("0,\"No error\"", Error());
                // A block that is not base64 is refused before the file is cut.
                Send(string.Format("MMEM:DATA \"{0}\",abc,TRUNcate", file));
                Assert.StartsWith("-220,", Error());
                Assert.Equal("hello world", Send(string.Format("MMEM:DATA? \"{0}\"", file)));
            }
            finally
            {
                // Deletes the folder even if the test failed part way.
                Send(string.Format("MMEM:DEL:DIR \"{0}\",1", dir));
            }
            Assert.Equal("FALSE", Send(string.Format("MMEM:EXIS:DIRE? \"{0}\"", dir)));
            Send(string.Format("MMEM:DATA? \"{0}\"", file));
            // Reading the deleted file gives -257.
            Assert.StartsWith("-257,", Error());
        }

        [Fact]
        public void ProgramRunsStateAndExit()
        {
            // Starts a program that sleeps for 60 s, so it is still running when its state is
            // read.
            Send("PROG:RUN \"bin\\sleep\",\"60\"");
            try
            {
                // WaitFor polls until the device reports the program as running.
                Assert.True(WaitFor(() => Send("PROG:STAT?") == "1"));
                Assert.Equal("1", Send("PROG:STAT? \"bin\\sleep\""));
            }
            finally
            {
                // Ends the program even when an assertion fails.
                Send("PROG:EXIT");
            }
            Assert.True(WaitFor(() => Send("PROG:STAT?") == "0"));
            Assert.Equal("0,\"No error\"", Error());
            // An empty program name gives -224.
            Send("PROG:RUN \"\"");
            Assert.StartsWith("-224,", Error());
        }

        [Fact]
        public void TraceStartsAndStops()
        {
            try
            {
                Send("TRAC:STOP");
                Assert.Equal("STOPPED", Send("TRAC:STAT?"));
            }
            finally
            {
                // Restarts the trace whatever happened, so it is left running.
                Send("TRAC:STAR");
            }
            Assert.Equal("RUNNING", Send("TRAC:STAT?"));
            Assert.Contains("log.txt;", Send("TRAC:CAT?"));
            // Trace 1 holds the commands received, including the earlier TRAC:CAT?.
            Assert.Contains("TRAC:CAT?", Send("TRAC1?"));
            Send("TRAC9?");
            // Trace 9 does not exist and gives -257.
            Assert.StartsWith("-257,", Error());
        }

        [Fact]
        public void UpdatePackageArrivesInChunks()
        {
            string package = name + ".ddtupdate";
            byte[] part1 = Encoding.ASCII.GetBytes("PK-part-one");
            byte[] part2 = Encoding.ASCII.GetBytes("-two");
            try
            {
                // Each accepted chunk replies "1", and the chunks are appended to the same
                // package.
                Assert.Equal("1", Send(string.Format("UPDate:DATA {0},{1},{2}", package, Convert.ToBase64String(part1), Crc(part1))));
                Assert.Equal("1", Send(string.Format("UPD:DATA {0},{1},{2}", package, Convert.ToBase64String(part2), Crc(part2))));
                // UPD:INF? reports the size: 11 + 4 = 15 bytes.
                Assert.Equal("15", Send(string.Format("UPD:INF? \"{0}\"", package)));
                Assert.Equal("0,\"No error\"", Error());
                // A CRC of 1 does not match, so the chunk is refused with "0" and error -230.
                Assert.Equal("0", Send(string.Format("UPD:DATA {0},{1},1", package, Convert.ToBase64String(part2))));
                Assert.StartsWith("-230,", Error());
            }
            finally
            {
                // Removes the package from the update folder.
                Send(string.Format("MMEM:DEL \"{0}\\{1}\"", FilePath.AppUpdateZipPath, package));
            }
        }

        [Fact]
        public void SnapshotsOfTheDataManager()
        {
            string folder = FilePath.Snapshots.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, name + ".png"), new byte[] { 1, 2, 3, 4, 5 });
            // Listing snapshots from 0 to int.MaxValue includes the new file.
            Assert.Contains(name, Send("DAT:INF? SNAP,0," + int.MaxValue));
            Assert.Equal("5", Send("DAT:LENG? SNAP,IMAG," + name));
            // Reading from offset 1 with length 2 returns bytes 2 and 3 as base64, followed by
            // their CRC.
            Assert.Equal(Convert.ToBase64String(new byte[] { 2, 3 }) + "," + Crc(new byte[] { 2, 3 }), Send(string.Format("DAT:DAT? SNAP,IMAG,{0},1,2", name)));
            Send("DAT:DEL SNAP," + name);
            Assert.False(File.Exists(Path.Combine(folder, name + ".png")));
            Assert.Equal("0,\"No error\"", Error());
            Send("DAT:LENG? SNAP,IMAG," + name);
            // After the delete, asking for the length gives -220.
            Assert.StartsWith("-220,", Error());
        }
    }
}
