// Stand-in for DescentHelper.exe, the deployment agent. Command line:
//   process_response_action action_install_msi|action_install_exe <responseFile> <timeoutMs> "<package>*<parameters>" [-impersonate <context>]
// It checks the package (an MSI must be an OLE compound file, an EXE must start with "MZ", as the Windows
// installer and loader require), "installs" it by copying it, in ten steps, to "Program Files\<name>"
// beside the working folder's admin share with the parameters in install.log, and keeps the response file
// up to date (UTF-16): line 1 "status;win32Error;errorString", line 2 unused, line 3 "percent;0",
// line 4 the system kind (uint), then the response text. Statuses are APTAT's DescentStatus numbers.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace DescentAgent
{
    internal static class Program
    {
        private const int Success = 0, InProgress = 1, InvalidArguments = 11, DescentError = 14, FinishedWithError = 15, Timeout = 16;
        private const uint Linux = 0x1000000, LinuxDebian = 0x2000000, Windows10 = 0x101;
        private static readonly byte[] MsiSignature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                return InvalidArguments;
            }
            var responseFile = args[2].Replace('\\', Path.DirectorySeparatorChar);
            int timeout;
            var actions = new[] { "action_install_msi", "action_install_exe" };
            if (args.Length < 5 || args[0] != "process_response_action" || !actions.Contains(args[1]) || !int.TryParse(args[3], out timeout) || !args[4].Contains("*"))
            {
                return Write(responseFile, InvalidArguments, 0, "Invalid command line argument.", 0);
            }

            var package = args[4].Substring(0, args[4].IndexOf('*')).Replace('\\', Path.DirectorySeparatorChar);
            var parameters = args[4].Substring(args[4].IndexOf('*') + 1);
            if (!File.Exists(package))
            {
                return Write(responseFile, DescentError, 2, "The system cannot find the file specified.", 0);
            }
            var bytes = File.ReadAllBytes(package);
            var isMsi = args[1] == actions[0];
            if (isMsi ? !bytes.Take(8).SequenceEqual(MsiSignature) : !(bytes.Length > 1 && bytes[0] == 'M' && bytes[1] == 'Z'))
            {
                return isMsi
                    ? Write(responseFile, FinishedWithError, 1620, "This installation package could not be opened.", 0)
                    : Write(responseFile, FinishedWithError, 193, "The package is not a valid application.", 0);
            }

            // The working folder is <admin share>\Temp\DescentHelper.
            var adminShare = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(package))));
            var target = Path.Combine(adminShare, "Program Files", Path.GetFileNameWithoutExtension(package));
            Directory.CreateDirectory(target);
            var stepMs = 50 + bytes.Length / 1024;
            var started = DateTime.UtcNow;
            using (var output = File.Create(Path.Combine(target, Path.GetFileName(package))))
            {
                for (int step = 0; step < 10; step++)
                {
                    if ((DateTime.UtcNow - started).TotalMilliseconds > timeout)
                    {
                        return Write(responseFile, Timeout, 0, "The installation timed out.", step * 10);
                    }
                    Write(responseFile, InProgress, 0, string.Empty, step * 10);
                    var chunk = (bytes.Length + 9) / 10;
                    output.Write(bytes, Math.Min(step * chunk, bytes.Length), Math.Max(0, Math.Min(chunk, bytes.Length - step * chunk)));
                    Thread.Sleep(stepMs);
                }
            }
            File.WriteAllText(Path.Combine(target, "install.log"), parameters);
            return Write(responseFile, Success, 0, string.Empty, 100);
        }

        /// <summary>
        /// Replaces the response file in one move, so a reader never sees it half written.
        /// </summary>
        private static int Write(string responseFile, int status, int win32Error, string errorString, int percent)
        {
            var kind = Environment.OSVersion.Platform == PlatformID.Win32NT ? Windows10 : Linux | (File.Exists("/etc/debian_version") ? LinuxDebian : 0);
            var text = string.Format("{0};{1};{2}\r\n\r\n{3};0\r\n{4}\r\n\r\n{5}\r\n", status, win32Error, errorString, percent, kind, errorString);
            var temporary = responseFile + ".tmp";
            File.WriteAllText(temporary, text, Encoding.Unicode);
            File.Delete(responseFile);
            File.Move(temporary, responseFile);
            return status;
        }
    }
}
