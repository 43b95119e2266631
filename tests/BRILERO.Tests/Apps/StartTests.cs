/*
 * Starts BRILERO.exe under Mono, and separately BRILERO/start.sh, as processes of their own. The
 * tests then talk to them over TCP SCPI, through a simulated Bluetooth module, and with the
 * window-message exit notice. Each test builds a throw-away device folder that serves as the
 * working directory or script argument. WaitFor retries every probe while the program is still
 * starting. A finally block kills or stops the processes and deletes the folder. The class runs in
 * the RunsAlone collection, apart from other tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using BRILERO.Tests.Devices;
using DeviceSimulator;
using SelreFen.OS;
using Xunit;

namespace BRILERO.Tests.Apps
{
    /// <summary>
    /// BRILERO.exe started as a program of its own, from a device folder, as BRILERO/start.sh does.
    /// </summary>
    [Collection(RunsAlone.Name)]
    public class StartTests
    {
        /// <summary>
        /// Binding port 0 on loopback lets the OS choose a free port; the listener is stopped so
        /// that BRILERO.exe can bind that port when it gets the number as its argument.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Polls attempt every 200 ms for up to 30 s and returns the first non-null result.
        /// SocketException, such as a refused connection while the program starts, and IOException,
        /// such as a read timeout, are swallowed and retried; any other exception propagates. Null
        /// means timeout. The class constraint is why callers box true or an IntPtr as object.
        /// </summary>
        private static T WaitFor<T>(Func<T> attempt) where T : class
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 30000)
            {
                try
                {
                    T result = attempt();
                    if (result != null) return result;
                }
                catch (SocketException) { }
                catch (IOException) { }
                Thread.Sleep(200);
            }
            return null;
        }

        [Fact]
        public void StartedProgramAnswersRemoteCommandsAndClosesOnTheExitNotice()
        {
            // The Guid in "N" form gives a unique folder name with no dashes.
            string device = Path.Combine(Path.GetTempPath(), "BRILERO.Tests.device." + Guid.NewGuid().ToString("N"));
            // The program runs with this folder as its working directory, so this relative tree is
            // where it looks for its user data.
            Directory.CreateDirectory(Path.Combine(device, "FlashDisk", "BRILERO", "userdata", "Profiles", "Config"));
            // Bluetooth on: the simulated module's phone connects once the program advertises.
            File.WriteAllText(Path.Combine(device, "FlashDisk", "BRILERO", "userdata", "Profiles", "Config", "BLESettings.Config"), "[General]\nIsOpened=True\n");
            // The simulated module is plugged in as COM7 before the process starts.
            Bgm111Role module = new Bgm111Role(new SimulatorConfig(null));
            SimulatedDevices.Plug(module, "COM7");
            int port = FreePort();
            // The exe path is quoted in case it contains spaces; the free port follows as the only
            // program argument.
            ProcessStartInfo info = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BRILERO.exe") + "\" " + port);
            info.WorkingDirectory = device;
            info.UseShellExecute = false;
            // MONO_IOMAP=all makes Mono map paths case-insensitively and accept backslashes;
            // LANG=C fixes the locale.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["LANG"] = "C";
            using (Process program = Process.Start(info))
            {
                try
                {
                    // Each attempt opens a new connection and sends *IDN?; ReadLine gives null if
                    // the connection closes without a line, and WaitFor then retries.
                    string identity = WaitFor(() =>
                    {
                        using (TcpClient client = new TcpClient("127.0.0.1", port))
                        {
                            StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                            writer.WriteLine("*IDN?");
                            return new StreamReader(client.GetStream()).ReadLine();
                        }
                    });
                    Assert.StartsWith("BRILERO-HOST", identity);

                    // A command the phone writes is answered through the SCPI commands.
                    Assert.NotNull(WaitFor(() =>
                    {
                        // Each attempt writes the query again and waits 500 ms for the reply;
                        // PhoneReceived may still be null, which the ?? turns into an empty
                        // string.
                        module.PhoneWrite("*IDN?\n");
                        Thread.Sleep(500);
                        return (module.PhoneReceived ?? "").Contains("BRILERO-HOST") ? (object)true : null;
                    }));

                    // As App.Shuttingdown finds the window and sends its notice.
                    object window = WaitFor(() =>
                    {
                        // The window is looked up by class name and the title "BRILERO";
                        // IntPtr.Zero is mapped to null so that WaitFor keeps polling.
                        IntPtr found = Native.FindWindow("#NETCF_AGL_BASE_", "BRILERO");
                        return found == IntPtr.Zero ? null : (object)found;
                    });
                    Assert.NotNull(window);
                    // The calibrator's remote switch, once the home screen is up; the language the
                    // first start chose is the stored one.
                    Assert.Equal("en-US;0,\"No error\"", WaitFor(() =>
                    {
                        using (TcpClient client = new TcpClient("127.0.0.1", port))
                        {
                            StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                            // With a 10 s receive timeout, a missing reply makes ReadLine throw
                            // IOException, which WaitFor retries on a new connection.
                            client.ReceiveTimeout = 10000;
                            // The two mode commands write no reply lines, so the two ReadLine
                            // calls pair with LANGuage? and ERRor?; "0,\"No error\"" shows that
                            // the mode switch queued no error.
                            writer.WriteLine("MODE:CALIbrator 0");
                            writer.WriteLine("MODE:CALIbrator 1");
                            writer.WriteLine("SYSTem:LANGuage?");
                            writer.WriteLine("SYSTem:ERRor?");
                            StreamReader reader = new StreamReader(client.GetStream());
                            return reader.ReadLine() + ";" + reader.ReadLine();
                        }
                    }));
                    // The same WM_COPYDATA exit notice as in MainFormTests, sent to the handle
                    // found above; the buffer is freed after SendMessage returns.
                    byte[] bytes = Encoding.Default.GetBytes("EXIT_BRILERO_EXE_NOTIFY");
                    IntPtr ptr = Marshal.AllocHGlobal(bytes.Length);
                    Marshal.Copy(bytes, 0, ptr, bytes.Length);
                    COPYDATASTRUCT data = new COPYDATASTRUCT { cbData = bytes.Length, lpData = ptr };
                    // The handle was boxed as object for WaitFor, so it is unboxed here.
                    Native.SendMessage((IntPtr)window, WM.COPYDATA, IntPtr.Zero, ref data);
                    Marshal.FreeHGlobal(ptr);

                    // The home screen closes; a program thread may keep the process, which
                    // App.Shuttingdown ends then.
                    Assert.NotNull(WaitFor(() => Native.FindWindow("#NETCF_AGL_BASE_", "BRILERO") == IntPtr.Zero ? (object)true : null));
                }
                finally
                {
                    // Reached also after a failed assert, when the program may still be running.
                    if (!program.HasExited)
                        program.Kill();
                    module.Stop();
                    // Recursive delete, because the program may have written files into the tree.
                    Directory.Delete(device, true);
                }
            }
        }

        [Fact]
        public void StartScriptGivesTheFlashDiskOneRoot()
        {
            // BRILERO/start.sh of the repository, with the instrument's own ports.
            string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../BRILERO/start.sh"));
            // A fresh device folder for the script; nothing in it is shared with the other test.
            string device = Path.Combine(Path.GetTempPath(), "BRILERO.Tests.device." + Guid.NewGuid().ToString("N"));
            // The marker's name comes from the folder's unique name, so a catalogue entry with it
            // can only come from this device folder.
            string mark = Path.GetFileName(device) + ".txt";
            Directory.CreateDirectory(Path.Combine(device, "FlashDisk", "BRILERO", "userdata", "Profiles"));
            // One byte of content, which is the size 1 in the expected catalogue entry.
            File.WriteAllText(Path.Combine(device, "FlashDisk", "BRILERO", "userdata", "Profiles", mark), "x");
            // sh runs the script with the device folder as its only argument; both paths are
            // quoted.
            using (Process start = Process.Start(new ProcessStartInfo("sh", "\"" + script + "\" \"" + device + "\"") { UseShellExecute = false }))
            {
                try
                {
                    // The absolute form a PC tool sends is the device folder's flash disk.
                    string catalogue = WaitFor(() =>
                    {
                        // The script's program listens on the fixed Program.ScpiPort, not on a
                        // port chosen by FreePort.
                        using (TcpClient client = new TcpClient("127.0.0.1", Program.ScpiPort))
                        {
                            client.ReceiveTimeout = 10000;
                            StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                            writer.WriteLine("MMEM:CAT? \"\\FlashDisk\\BRILERO\\userdata\\Profiles\"");
                            return new StreamReader(client.GetStream()).ReadLine();
                        }
                    });
                    // Each entry is the quoted name, "FILE" and the size in bytes.
                    Assert.Contains("\"" + mark + "\",\"FILE\",1", catalogue);
                }
                finally
                {
                    // As a user stops the script: it stops the program and the simulator.
                    Process.Start("kill", "-TERM " + start.Id).WaitForExit();
                    // Waits up to 30 s for the script to end after TERM.
                    start.WaitForExit(30000);
                    // Removes the root-level /FlashDisk entry before the device folder is deleted;
                    // File.Delete ignores an entry that is missing.
                    File.Delete("/FlashDisk");
                    Directory.Delete(device, true);
                }
            }
        }
    }
}
