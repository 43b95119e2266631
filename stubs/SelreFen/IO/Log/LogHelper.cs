// Stands in for SelreFen.IO.Log.LogHelper of the SelreFen framework: appends lines to
// FlashDisk\BRILERO\userdata\Log\log.txt (the file SCPI's trace query reads); past 512 KB the file
// moves to log1.txt (log1 to log2, up to log3).
using System;
using System.IO;

namespace SelreFen.IO.Log
{
    /// <summary>
    /// The instrument's log file.
    /// </summary>
    public static class LogHelper
    {
        #region 常量
        private static readonly string Folder = Profile.iProfile.MapPath("FlashDisk\\BRILERO\\userdata\\Log");
        private const long MaxLength = 512 * 1024;
        private static readonly object sync = new object();
        #endregion

        /// <summary>
        /// Lines are written while true (from start until Stop).
        /// </summary>
        public static bool Run { get; private set; } = true;

        /// <summary>
        /// Starts writing lines.
        /// </summary>
        public static void Start()
        {
            Run = true;
        }

        /// <summary>
        /// Stops writing lines, which frees the file.
        /// </summary>
        public static void Stop()
        {
            Run = false;
        }

        public static void WriteDebug(Type type, string message) { Write("DEBUG", type, message); }
        public static void WriteInfo(Type type, string message) { Write("INFO", type, message); }
        public static void WriteWarn(Type type, string message) { Write("WARN", type, message); }
        public static void WriteError(Type type, string message) { Write("ERROR", type, message); }
        public static void WriteFatal(Type type, string message) { Write("FATAL", type, message); }

        private static void Write(string level, Type type, string message)
        {
            if (!Run)
                return;
            lock (sync)
            {
                try
                {
                    Directory.CreateDirectory(Folder);
                    string file = Path.Combine(Folder, "log.txt");
                    if (File.Exists(file) && new FileInfo(file).Length > MaxLength)
                    {
                        for (int i = 3; i > 0; i--)
                        {
                            string older = Path.Combine(Folder, string.Format("log{0}.txt", i));
                            string newer = i == 1 ? file : Path.Combine(Folder, string.Format("log{0}.txt", i - 1));
                            if (File.Exists(older)) File.Delete(older);
                            if (File.Exists(newer)) File.Move(newer, older);
                        }
                    }
                    File.AppendAllText(file, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}: {3}{4}", DateTime.Now, level, type.FullName, message, Environment.NewLine));
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
