// Stands in for SelreFen.IO.Profile.iProfile of the SelreFen framework: an INI file store
// ("[Section]" lines, "Key=Value" lines, names matched without regard to case). Each call reads or
// writes the file itself, so a value set survives a restart. CE paths ("\FlashDisk\...", relative
// "FlashDisk\...") are mapped to this machine's separators.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SelreFen.IO.Profile
{
    /// <summary>
    /// An INI file store.
    /// </summary>
    public class iProfile
    {
        #region 字段
        private readonly string fileName;
        private static readonly object sync = new object();
        #endregion

        #region 构造
        /// <summary>
        /// Opens the profile at the given path; the file is made on the first SetValue.
        /// </summary>
        public iProfile(string fileName)
        {
            this.fileName = MapPath(fileName);
        }
        #endregion

        #region 方法
        /// <summary>
        /// The value of the key, or an empty string when the file, section or key is missing.
        /// </summary>
        public string GetValue(string section, string key)
        {
            return GetValue(section, key, string.Empty);
        }

        /// <summary>
        /// The value of the key, or defaultValue when the file, section or key is missing.
        /// </summary>
        public string GetValue(string section, string key, string defaultValue)
        {
            lock (sync)
            {
                List<string> lines = ReadLines();
                int start, end;
                int index = Find(lines, section, key, out start, out end);
                return index < 0 ? defaultValue : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
            }
        }

        /// <summary>
        /// Writes the value (its text) under section and key; false when the file cannot be written.
        /// </summary>
        public bool SetValue(string section, string key, object value)
        {
            lock (sync)
            {
                try
                {
                    List<string> lines = ReadLines();
                    int start, end;
                    int index = Find(lines, section, key, out start, out end);
                    string line = string.Format("{0}={1}", key, value);
                    if (index >= 0)
                        lines[index] = line;
                    else if (start >= 0)
                        lines.Insert(end, line);
                    else
                    {
                        lines.Add(string.Format("[{0}]", section));
                        lines.Add(line);
                    }
                    string dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    File.WriteAllLines(fileName, lines.ToArray(), new UTF8Encoding(false));
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The value named in a "Section=..;Key=..;Value=.." text, or an empty string.
        /// </summary>
        public static string GetValueFrom(string text, string name)
        {
            foreach (string part in (text ?? string.Empty).Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().Equals(name, StringComparison.OrdinalIgnoreCase))
                    return part.Substring(eq + 1).Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// A CE path with this machine's separators.
        /// </summary>
        public static string MapPath(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        private List<string> ReadLines()
        {
            return File.Exists(fileName) ? new List<string>(File.ReadAllLines(fileName, Encoding.UTF8)) : new List<string>();
        }

        /// <summary>
        /// Index of the key's line or -1; start is the section's header line (-1 when missing) and
        /// end the line after its last entry.
        /// </summary>
        private static int Find(List<string> lines, string section, string key, out int start, out int end)
        {
            start = end = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    if (start >= 0)
                        break;
                    if (line.Substring(1, line.Length - 2).Trim().Equals(section, StringComparison.OrdinalIgnoreCase))
                    {
                        start = i;
                        end = i + 1;
                    }
                    continue;
                }
                if (start < 0 || line.Length == 0)
                    continue;
                end = i + 1;
                int eq = line.IndexOf('=');
                if (eq > 0 && line.Substring(0, eq).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
        #endregion
    }
}
