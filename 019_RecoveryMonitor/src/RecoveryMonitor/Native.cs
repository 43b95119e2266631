using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace RecoveryMonitor
{
    /// <summary>
    /// The toolhelp process snapshot and module name calls, over this machine's process list (/proc).
    /// As on CE, a process id passed as module handle names that process's program.
    /// </summary>
    public static class Native
    {
        #region 类型
        /// <summary>
        /// One entry of a process snapshot.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PROCESSENTRY
        {
            public uint dwSize;
            public uint th32ProcessID;
        }
        #endregion

        #region 字段
        private static readonly Dictionary<IntPtr, Snapshot> snapshots = new Dictionary<IntPtr, Snapshot>();
        private static int lastHandle = 0;

        private class Snapshot
        {
            public List<uint> Ids = new List<uint>();
            public int Index;
        }
        #endregion

        #region 方法
        /// <summary>
        /// Takes a snapshot of the running processes and returns its handle.
        /// </summary>
        public static IntPtr CreateToolhelp32Snapshot(uint flags, uint processId)
        {
            Snapshot snapshot = new Snapshot();
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                uint id;
                if (uint.TryParse(Path.GetFileName(dir), out id))
                    snapshot.Ids.Add(id);
            }
            lock (snapshots)
            {
                IntPtr handle = new IntPtr(++lastHandle);
                snapshots[handle] = snapshot;
                return handle;
            }
        }

        /// <summary>
        /// Fills the entry with the snapshot's first process; 1 on success, 0 when there is none.
        /// </summary>
        public static int Process32First(IntPtr hSnapshot, ref PROCESSENTRY lppe)
        {
            snapshots[hSnapshot].Index = 0;
            return Process32Next(hSnapshot, ref lppe);
        }

        /// <summary>
        /// Fills the entry with the snapshot's next process; 1 on success, 0 at the end.
        /// </summary>
        public static int Process32Next(IntPtr hSnapshot, ref PROCESSENTRY lppe)
        {
            Snapshot snapshot = snapshots[hSnapshot];
            if (snapshot.Index >= snapshot.Ids.Count)
                return 0;
            lppe.th32ProcessID = snapshot.Ids[snapshot.Index++];
            return 1;
        }

        /// <summary>
        /// Writes the program path of the process into the buffer (the .exe that Mono runs, else the
        /// first word of its command line) and returns its length; 0 when the process is gone.
        /// </summary>
        public static int GetModuleFileName(IntPtr hModule, StringBuilder lpFilename, int nSize)
        {
            lpFilename.Length = 0;
            string[] args;
            try
            {
                args = File.ReadAllText(string.Format("/proc/{0}/cmdline", hModule.ToInt64())).Split('\0');
            }
            catch (Exception)
            {
                return 0;
            }
            string name = Array.Find(args, a => a.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)) ?? args[0];
            lpFilename.Append(name.Length < nSize ? name : name.Substring(0, nSize - 1));
            return lpFilename.Length;
        }

        /// <summary>
        /// Releases the snapshot.
        /// </summary>
        public static bool CloseToolhelp32Snapshot(IntPtr hSnapshot)
        {
            lock (snapshots)
            {
                return snapshots.Remove(hSnapshot);
            }
        }
        #endregion
    }
}
