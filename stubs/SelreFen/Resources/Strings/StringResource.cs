// Stand-in for SelreFen.Resources.Strings.StringResource: one language's texts.
using System.Collections.Generic;

namespace SelreFen.Resources.Strings
{
    /// <summary>
    /// The texts of one language, read from its file.
    /// </summary>
    public class StringResource
    {
        private readonly Dictionary<string, string> strings;

        /// <summary>
        /// The culture name (the file's name, e.g. "en-US").
        /// </summary>
        public string LangName { get; private set; }

        public StringResource(string langName, Dictionary<string, string> strings)
        {
            this.LangName = langName;
            this.strings = strings;
        }

        /// <summary>
        /// The text of the key; null when the language has none.
        /// </summary>
        public string GetString(string key)
        {
            string value;
            return key != null && strings.TryGetValue(key, out value) ? value : null;
        }
    }
}
