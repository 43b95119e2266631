/*
 * Runs the recovery monitor executable as a separate Mono process against a private temp folder
 * and checks what each start leaves behind. The constructor builds the folder: copies of the
 * executable and its library, a registry folder with a kernel version value, and an image file on
 * the memory-card path. Each test starts the process one or more times, with update arguments or
 * with none as a reboot. It then reads the config file, platform log and registry values to follow
 * the update request and the autorun state from start to start. Dispose removes the image and the
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using SelreFen.IO.Profile;
using Xunit;

namespace BRILERO.Tests.RecoveryMonitor
{
    /// <summary>
    /// RecoverMonitor.exe run under Mono the way the device starts it, each start in its own folder and
    /// registry; a "reboot" is the next start with no arguments. They run alone (see RunsAlone).
    /// </summary>
    [Collection(RunsAlone.Name)]
    public class RecoverMonitorTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps each test's files apart; the folder's name also names
        /// the image and, further down, the app the monitor looks for.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rm_" + Guid.NewGuid().ToString("N"));
        private readonly string image;

        public RecoverMonitorTests()
        {
            // The monitor's config and platform log are read from this AutoRun folder, next to the
            // copied executable and library.
            Directory.CreateDirectory(Path.Combine(dir, "AutoRun"));
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in new[] { "RecoverMonitor.exe", "SelreFen.dll" })
                File.Copy(Path.Combine(bin, file), Path.Combine(dir, "AutoRun", file));
            // MONO_REGISTRY_PATH in Start points here, so the seeded KernelVersion V1.2.3 is what
            // the monitor reads; the update test expects it recorded as SystemVersion 1.2.3.
            Directory.CreateDirectory(Path.Combine(dir, "registry/LocalMachine/ident"));
            File.WriteAllText(Path.Combine(dir, "registry/LocalMachine/ident/values.xml"),
                "<values><value name=\"KernelVersion\" type=\"string\">V1.2.3</value></values>");
            // The memory-card folder lies outside the temp folder, so Dispose deletes only the
            // image, not this folder.
            Directory.CreateDirectory("/SD Card/ZipPath");
            image = "/SD Card/ZipPath/" + Path.GetFileName(dir) + ".bin";
            // Only the file's existence is used: the missing-image test names a file that is not
            // there.
            File.WriteAllBytes(image, new byte[256]);
        }

        public void Dispose()
        {
            File.Delete(image);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A new profile is opened on every get, so each read goes to the file as the last monitor
        /// run left it.
        /// </summary>
        private iProfile Config
        {
            get { return new iProfile(Path.Combine(dir, "AutoRun", "RecoveryMonitor.Config")); }
        }

        private string Value(string key)
        {
            return Config.GetValue("RecoveryMonitor", key);
        }

        private string PlatformLog
        {
            get { return File.ReadAllText(Path.Combine(dir, "AutoRun", "RecoveryMonitor.Platform.log")); }
        }

        private string KernelVersion
        {
            get { return File.ReadAllText(Path.Combine(dir, "registry/LocalMachine/ident/values.xml")); }
        }

        private Process Start(params string[] args)
        {
            // Arguments are joined with spaces and not quoted, so callers pass "\"\"" to hand the
            // monitor an empty argument.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "AutoRun", "RecoverMonitor.exe") + "\" " + string.Join(" ", args));
            // Environment variables can only be set on the start info when the shell is not used.
            info.UseShellExecute = false;
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(dir, "registry");
            // Mono's IO mapping lets the monitor reach paths regardless of case and separator
            // style.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }

        private void Run(params string[] args)
        {
            // Fails the test if the monitor has not exited within 30 seconds; the Process handle
            // is disposed either way.
            using (Process process = Start(args))
                Assert.True(process.WaitForExit(30000));
        }

        private string Script(string name, string body)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            // Waits for chmod so the script is executable before its path goes into the config.
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            return path;
        }

        [Fact]
        public void UpdateRequestRecordsImageVersionAndAutoRunThenReboots()
        {
            // Arguments are the command, an image name (empty here) and an autorun path; the
            // monitor still chooses a .bin path under /SD Card/ZipPath and ends with a reboot.
            Run("UpdateOS", "\"\"", "/FlashDisk/BRILERO/BRILERO.exe");

            Assert.Equal("True", Value("IsSystemUpdate"));
            Assert.StartsWith("/SD Card/ZipPath/", Value("BinPath"));
            Assert.EndsWith(".bin", Value("BinPath"));
            Assert.Equal("1.2.3", Value("SystemVersion"));
            Assert.Equal("/FlashDisk/BRILERO/BRILERO.exe", Value("AutoRunPath"));
            Assert.Equal("2", Value("RebootCount"));
            Assert.Contains("ReBoot", PlatformLog);
        }

        [Fact]
        public void PendingUpdateFlashesOnceThenClearsTheRequestWhenTheKernelChanged()
        {
            // The first start records the request; each later Run with no arguments is a reboot.
            // The second start flashes the image and the kernel value moves to V1.2.4, taking
            // RebootCount from 2 to 1.
            Run("UpdateOS", Path.GetFileName(image), "\"\"");
            Run();
            Assert.Contains("UpdateSystem " + image, PlatformLog);
            Assert.Contains("V1.2.4", KernelVersion);
            Assert.Equal("1", Value("RebootCount"));
            Assert.Equal("True", Value("IsSystemUpdate"));

            // This start sees the changed kernel and clears the request and its path.
            Run();
            Assert.Equal("False", Value("IsSystemUpdate"));
            Assert.Equal("", Value("BinPath"));
            Assert.Contains("Reboot(500)", PlatformLog);
        }

        [Fact]
        public void MissingImageIsNotFlashedAndTwoFailedAttemptsEndTheRequest()
        {
            // A name with no file behind it leaves BinPath empty from the request on. Each failed
            // start then lowers RebootCount by one, 2 to 1 to 0, and the start after that closes
            // the request.
            Run("UpdateOS", "missing_" + Path.GetFileName(image), "\"\"");
            Assert.Equal("", Value("BinPath"));

            Run();
            Assert.Contains("UpdateSystem failed", PlatformLog);
            Assert.Contains("V1.2.3", KernelVersion);
            Assert.Equal("1", Value("RebootCount"));
            Assert.Equal("True", Value("IsSystemUpdate"));

            Run();
            Assert.Equal("0", Value("RebootCount"));
            Run();
            Assert.Equal("False", Value("IsSystemUpdate"));
            Assert.Contains("Reboot(500)", PlatformLog);
        }

        [Fact]
        public void NormalStartRunsAutoRunOnceAndStartsRecoveryWhenTheAppIsNotRunning()
        {
            // Each script appends one line, so the output files count how often each ran.
            Config.SetValue("RecoveryMonitor", "AutoRunPath", Script("autorun.sh", "echo autorun >> \"" + dir + "/autorun.out\""));
            Config.SetValue("RecoveryMonitor", "RecoveryPath", Script("recovery.sh", "echo recovery >> \"" + dir + "/recovery.out\""));
            Config.SetValue("RecoveryMonitor", "CheckWaitTime", 500);
            // An app name that no process has, so the monitor finds the app not running and starts
            // recovery.
            Config.SetValue("RecoveryMonitor", "AppName", Path.GetFileName(dir) + ".exe");
            // Two starts: autorun runs on the first only and its path is then cleared, while
            // recovery runs on both.
            Run();
            Run();

            Assert.Equal("autorun\n", File.ReadAllText(Path.Combine(dir, "autorun.out")));
            string recovery = Path.Combine(dir, "recovery.out");
            // Recovery may still be writing after the monitor exits: this polls for up to 10
            // seconds until the file holds 18 characters, two "recovery\n" lines of 9.
            for (int i = 0; i < 100 && !(File.Exists(recovery) && File.ReadAllText(recovery).Length >= 18); i++)
                System.Threading.Thread.Sleep(100);
            Assert.Equal("recovery\nrecovery\n", File.ReadAllText(recovery));
            Assert.Equal("", Value("AutoRunPath"));
        }

        [Fact]
        public void RunningAppIsFoundInTheProcessListUntilItEnds()
        {
            // A 5000 wait against the one-second sleep below; the nonexistent recovery path starts
            // nothing.
            Config.SetValue("RecoveryMonitor", "CheckWaitTime", 5000);
            Config.SetValue("RecoveryMonitor", "RecoveryPath", "/no/such/recovery");
            // CheckAppNormal is taken from the monitor's Program type by reflection and called as
            // a static method with two strings.
            Type program = typeof(global::RecoveryMonitor.PlatformHelper).Assembly.GetType("RecoveryMonitor.Program");
            Func<string, string, bool> check = (Func<string, string, bool>)Delegate.CreateDelegate(typeof(Func<string, string, bool>), program.GetMethod("CheckAppNormal"));
            // The upper-cased folder name appears in the running monitor's path, so the check
            // finds it while that process lives and not after the kill; the first name matches
            // nothing.
            string app = Path.GetFileName(dir).ToUpper();
            using (Process process = Start())
            {
                System.Threading.Thread.Sleep(1000);
                Assert.True(check("no-such-app.exe", app));
                process.Kill();
                process.WaitForExit();
            }
            Assert.False(check("no-such-app.exe", app));
        }
    }
}
