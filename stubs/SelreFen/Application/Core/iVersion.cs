// Stands in for SelreFen.Application.Core.iVersion of the SelreFen framework: a firmware or
// software version text such as "V1.2.3" or "DPS-Ex V3.01", split into category and numbers.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A version text: the category before the 'V' and the dot-separated numbers after it.
    /// </summary>
    public class iVersion
    {
        #region 字段
        private static readonly Regex Pattern = new Regex(@"^(?<category>.*?)\s*[Vv]?(?<numbers>\d+(\.\d+)*)\s*$");
        private readonly string text;
        private readonly string category = string.Empty;
        private readonly int[] token = new int[0];
        #endregion

        #region 构造
        /// <summary>
        /// Parses the text; text without numbers keeps it whole as the category.
        /// </summary>
        public iVersion(string text)
        {
            this.text = text ?? string.Empty;
            Match match = Pattern.Match(this.text.Trim());
            if (!match.Success)
            {
                category = this.text.Trim();
                return;
            }
            category = match.Groups["category"].Value.Trim();
            List<int> numbers = new List<int>();
            foreach (string number in match.Groups["numbers"].Value.Split('.'))
                numbers.Add(int.Parse(number));
            token = numbers.ToArray();
        }
        #endregion

        #region 属性
        /// <summary>
        /// The version of a module not read yet: "V0.0.0".
        /// </summary>
        public static iVersion Default
        {
            get { return new iVersion("V0.0.0"); }
        }

        /// <summary>
        /// The text before the version numbers (e.g. "DPS-Ex"), empty when there is none.
        /// </summary>
        public string Category
        {
            get { return category; }
        }

        /// <summary>
        /// The version numbers in order.
        /// </summary>
        public int[] Token
        {
            get { return token; }
        }

        /// <summary>
        /// The first number, 0 when there is none.
        /// </summary>
        public int Major
        {
            get { return token.Length > 0 ? token[0] : 0; }
        }

        /// <summary>
        /// The second number, 0 when there is none.
        /// </summary>
        public int Minor
        {
            get { return token.Length > 1 ? token[1] : 0; }
        }

        /// <summary>
        /// The text the version was made from.
        /// </summary>
        public string Text
        {
            get { return text; }
        }
        #endregion

        /// <summary>
        /// The text the version was made from.
        /// </summary>
        public override string ToString()
        {
            return text;
        }
    }
}
