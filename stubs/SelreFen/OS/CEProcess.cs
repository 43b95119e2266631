// Stand-in for SelreFen.OS.CEProcess: finds and ends a program by its file path. Here a program
// is one of this user's processes whose command line names the file (a .exe runs under mono);
// no other process is touched.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace SelreFen.OS
{
    /// <summary>
    /// Processes of a program file.
    /// </summary>
    public static class CEProcess
    {
        private static string Normalize(string path)
        {
            return System.IO.Path.GetFullPath(path.Replace('\\', '/'));
        }

        private static List<int> Find(string path)
        {
            var ids = new List<int>();
            string full = Normalize(path);
            int self = Process.GetCurrentProcess().Id;
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(System.IO.Path.GetFileName(dir), out pid) || pid == self)
                    continue;
                try
                {
                    foreach (string arg in File.ReadAllText(dir + "/cmdline").Split('\0'))
                    {
                        if (arg.Length > 0 && Normalize(arg) == full)
                        {
                            ids.Add(pid);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return ids;
        }

        /// <summary>
        /// True when a process of the program file runs.
        /// </summary>
        public static bool IsRunning(string path)
        {
            return Find(path).Count > 0;
        }

        /// <summary>
        /// Ends the processes of the program file; true when one was ended.
        /// </summary>
        public static bool Kill(string path)
        {
            bool killed = false;
            foreach (int pid in Find(path))
            {
                try
                {
                    Process.GetProcessById(pid).Kill();
                    killed = true;
                }
                catch (Exception)
                {
                }
            }
            return killed;
        }
    }
}
