// Stand-in for Xmas11.Tool.LogClass: appends time-stamped lines to Log\yyyyMMdd.log beside the program.
using System;
using System.IO;

namespace Xmas11.Tool
{
    /// <summary>
    /// The program's log file.
    /// </summary>
    public static class LogClass
    {
        private static readonly object Sync = new object();

        /// <summary>
        /// Today's log file.
        /// </summary>
        public static string LogFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log"); }
        }

        /// <summary>
        /// Logs a message.
        /// </summary>
        public static void WriteLog(string message)
        {
            lock (Sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, DateTime.Now.ToString("HH:mm:ss ") + message + Environment.NewLine);
            }
        }

        /// <summary>
        /// Logs a run-time error.
        /// </summary>
        public static void RuningLog(string message)
        {
            WriteLog("ERROR " + message);
        }
    }
}
