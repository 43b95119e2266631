// Stand-in for SelreFen.Resources.Strings.StringResourceManager: the instrument's texts, one
// plain UTF-8 file per language in the language folder, named by culture ("lang/en-US"), one
// "key=value" a line ("\n" in a value is a line break; lines starting with '#' are comments).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SelreFen.Resources.Strings
{
    /// <summary>
    /// Loads language files and answers texts of the current language.
    /// </summary>
    public class StringResourceManager
    {
        private readonly string rootPath;

        /// <summary>
        /// The language SetCurrentLanguage loaded; null before.
        /// </summary>
        public StringResource CurrentStringResource { get; private set; }

        /// <param name="rootPath">The language folder; backslashes and a file: URI prefix are accepted.</param>
        public StringResourceManager(string rootPath)
        {
            string path = rootPath.Replace('\\', '/');
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                path = new Uri(path).LocalPath;
            this.rootPath = path;
        }

        /// <summary>
        /// The text of the key in the current language; null when missing or no language is set.
        /// </summary>
        public string GetString(string name)
        {
            StringResource res = CurrentStringResource;
            return res == null ? null : res.GetString(name);
        }

        /// <summary>
        /// Makes the language current; a language without a file leaves the current one.
        /// </summary>
        public void SetCurrentLanguage(string langName)
        {
            StringResource res = LoadStringResourceInfo(langName);
            if (res != null)
                CurrentStringResource = res;
        }

        /// <summary>
        /// Reads a language's file without making it current; null when there is none.
        /// </summary>
        public StringResource LoadStringResourceInfo(string langName)
        {
            string file = Path.Combine(rootPath, langName ?? string.Empty);
            if (string.IsNullOrEmpty(langName) || !File.Exists(file))
                return null;
            var strings = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0 || line.StartsWith("#", StringComparison.Ordinal))
                    continue;
                strings[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
            return new StringResource(langName, strings);
        }
    }
}
