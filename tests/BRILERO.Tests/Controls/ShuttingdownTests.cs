/*
 * Runs App.Shuttingdown.exe under Mono with the argument "label;program path". The first test
 * shows a window titled BRILERO on its own UI thread, which records the WM_COPYDATA text it gets.
 * It starts a shell script as the running program and checks three things: the notice arrived, the
 * running copy ended, and the script was started once more. The second test passes a path that
 * does not exist and expects one more line in reboot.request next to the test binaries.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using SelreFen.OS;
using SelreFen.OS.IPC;
using Xunit;

namespace BRILERO.Tests.Controls
{
    /// <summary>
    /// App.Shuttingdown.exe as the instrument starts it: "label;program path".
    /// </summary>
    [Collection("Screen")]
    public class ShuttingdownTests
    {
        /// <summary>
        /// Stands where the instrument's main window (titled "BRILERO") would be, and keeps the
        /// WM_COPYDATA text it is sent.
        /// </summary>
        private class BRILEROWindow : Form
        {
            /// <summary>
            /// Null until a WM_COPYDATA arrives; it is written on the window's UI thread and read
            /// by the test thread after the tool has exited.
            /// </summary>
            public string Notice;

            protected override void WndProc(ref Message m)
            {
                // The COPYDATASTRUCT is read from LParam and cbData bytes are copied from lpData,
                // then decoded with Encoding.Default, the encoding the senders use.
                if (m.Msg == (int)WM.COPYDATA)
                {
                    COPYDATASTRUCT data = (COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(COPYDATASTRUCT));
                    byte[] bytes = new byte[data.cbData];
                    Marshal.Copy(data.lpData, bytes, 0, data.cbData);
                    Notice = System.Text.Encoding.Default.GetString(bytes);
                }
                // Every message, WM_COPYDATA included, still goes on to the base handling.
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// The tool is expected next to the test assembly.
        /// </summary>
        private static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App.Shuttingdown.exe");

        private static void RunShutdown(string programPath)
        {
            // The exe path and the whole argument are quoted, because the label contains a space;
            // the test fails if the tool takes more than 60 s.
            using (Process p = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" \"Shutting down...;{1}\"", Exe, programPath)) { UseShellExecute = false }))
                Assert.True(p.WaitForExit(60000));
        }

        [Fact]
        public void ExitNoticeReachesBRILEROAndTheRunningProgramIsRestarted()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string program = Path.Combine(dir, "program.sh"), log = Path.Combine(dir, "starts.txt");
            // Each start appends one line to the log and then sleeps 5 s, so the first copy is
            // still running when the tool is run; the number of lines counts the starts.
            File.WriteAllText(program, "#!/bin/sh\necho started >> " + log + "\nsleep 5\n");
            // Made executable so that it can be started directly with UseShellExecute off.
            Process.Start("chmod", "+x " + program).WaitForExit();

            BRILEROWindow window = null;
            var shown = new ManualResetEvent(false);
            // The window needs a message loop of its own, because the test thread blocks in
            // WaitForExit.
            var ui = new Thread(() =>
            {
                window = new BRILEROWindow { Text = "BRILERO" };
                // WindowChannel.Listen runs once the window is shown; the event then releases the
                // test thread.
                window.Shown += delegate { WindowChannel.Listen(window); shown.Set(); };
                Application.Run(window);
            });
            ui.Start();
            Assert.True(shown.WaitOne(10000));
            try
            {
                using (Process running = Process.Start(new ProcessStartInfo(program) { UseShellExecute = false }))
                {
                    // Gives the script time to write its first line before the tool runs.
                    Thread.Sleep(300);
                    RunShutdown(program);
                    Assert.True(running.HasExited);
                }
                Assert.Equal("EXIT_BRILERO_EXE_NOTIFY", window.Notice);
                // The restarted copy may write its line later, so this polls up to 50 x 100 ms = 5
                // s for a second line.
                for (int i = 0; i < 50 && File.ReadAllLines(log).Length < 2; i++)
                    Thread.Sleep(100);
                // Exactly two starts: the one made by the test and the one restart.
                Assert.Equal(2, File.ReadAllLines(log).Length);
            }
            finally
            {
                // The form belongs to the UI thread, so Close is invoked there; that ends
                // Application.Run and lets Join return.
                window.Invoke((MethodInvoker)window.Close);
                ui.Join();
            }
        }

        [Fact]
        public void MissingProgramFileRecordsAReboot()
        {
            string record = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "reboot.request");
            // The file may be left from earlier runs, so the test compares line counts rather than
            // checking that the file exists.
            int before = File.Exists(record) ? File.ReadAllLines(record).Length : 0;
            RunShutdown(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe"));
            Assert.Equal(before + 1, File.ReadAllLines(record).Length);
        }
    }
}
