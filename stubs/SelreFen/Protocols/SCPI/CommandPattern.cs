// Stands in for the pattern compiler of SelreFen.Protocols.SCPI: matches a command line against a
// pattern such as "PRESsure:MODule#(0:5):ONLine?" or "MEASure:TCCOnfig CH1|CH2,<UnquoStr>,<Numeric>[,<Numeric>]".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SelreFen.Protocols.SCPI.Framewroks
{
    /// <summary>
    /// A compiled command pattern. Mnemonics match in their short form (the upper-case prefix) or long
    /// form, in any case; [..] marks optional header nodes and parameters; #(min:max) a numeric suffix;
    /// parameters are &lt;Numeric&gt;, &lt;UnquoStr&gt;, &lt;QuoteStr&gt;, &lt;Boolean&gt; or choices joined by |.
    /// </summary>
    public class CommandPattern
    {
        #region Fields
        private static readonly Regex numericRegex = new Regex(@"^([+-]?(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?)\s*([A-Za-z]*)$");
        private readonly List<Node> nodes = new List<Node>();
        private readonly bool isQuery;
        private readonly List<List<Slot>> shapes;
        private readonly int paramCount;
        #endregion

        #region Constructor
        /// <summary>
        /// Compiles a pattern: the header, then after a space the parameter list.
        /// </summary>
        public CommandPattern(string pattern)
        {
            pattern = pattern.Trim();
            int space = pattern.IndexOf(' ');
            string header = space < 0 ? pattern : pattern.Substring(0, space);
            isQuery = header.EndsWith("?");
            header = header.TrimEnd('?').TrimStart(':');
            for (int i = 0; i < header.Length;)
            {
                bool optional = header[i] == '[';
                int end = i + 1;
                for (int depth = 0; end < header.Length; end++)
                {
                    char c = header[end];
                    if (c == '(') depth++;
                    else if (c == ')') depth--;
                    else if (depth == 0 && (optional ? c == ']' : c == ':' || c == '[')) break;
                }
                string text = header.Substring(optional ? i + 1 : i, end - (optional ? i + 1 : i)).TrimStart(':');
                nodes.Add(new Node(text, optional));
                i = optional ? end + 1 : (end < header.Length && header[end] == ':' ? end + 1 : end);
            }

            List<object> root = new List<object>();
            Stack<List<object>> groups = new Stack<List<object>>();
            groups.Push(root);
            StringBuilder slotText = new StringBuilder();
            string parameters = space < 0 ? string.Empty : pattern.Substring(space + 1);
            foreach (char c in parameters + ",")
            {
                if (c == '[' || c == ']' || c == ',')
                {
                    string text = slotText.ToString().Trim();
                    if (text.Length > 0) groups.Peek().Add(new Slot(paramCount++, text.Split('|')));
                    slotText.Length = 0;
                    if (c == '[')
                    {
                        List<object> group = new List<object>();
                        groups.Peek().Add(group);
                        groups.Push(group);
                    }
                    else if (c == ']')
                    {
                        groups.Pop();
                    }
                }
                else
                {
                    slotText.Append(c);
                }
            }
            shapes = Expand(root, 0);
        }
        #endregion

        #region Header
        /// <summary>
        /// Matches a header as sent (e.g. ":PRES:MOD3:ONL?"); gives the numeric suffixes of the nodes that take one.
        /// </summary>
        public bool MatchHeader(string header, out int[] numericSuffix)
        {
            numericSuffix = null;
            if (header.EndsWith("?") != isQuery) return false;
            string[] parts = header.TrimEnd('?').TrimStart(':').Split(':');
            List<int> suffixes = new List<int>();
            if (!MatchNodes(0, parts, 0, suffixes)) return false;
            numericSuffix = suffixes.ToArray();
            return true;
        }

        private bool MatchNodes(int n, string[] parts, int p, List<int> suffixes)
        {
            if (n == nodes.Count) return p == parts.Length;
            Node node = nodes[n];
            if (p < parts.Length)
            {
                int count = suffixes.Count;
                int suffix;
                if (node.Match(parts[p], out suffix))
                {
                    if (node.HasSuffix) suffixes.Add(suffix);
                    if (MatchNodes(n + 1, parts, p + 1, suffixes)) return true;
                    suffixes.RemoveRange(count, suffixes.Count - count);
                }
            }
            return node.Optional && MatchNodes(n + 1, parts, p, suffixes);
        }
        #endregion

        #region Parameters
        /// <summary>
        /// The fewest parameters the pattern takes.
        /// </summary>
        public int MinParams
        {
            get
            {
                int min = int.MaxValue;
                foreach (List<Slot> shape in shapes) min = Math.Min(min, shape.Count);
                return min;
            }
        }

        /// <summary>
        /// The most parameters the pattern takes.
        /// </summary>
        public int MaxParams
        {
            get { return paramCount; }
        }

        /// <summary>
        /// Matches the parameters as sent; gives one value per declared parameter ("" when an
        /// optional one is omitted), or null when they do not fit.
        /// </summary>
        public string[] MatchParams(string[] tokens, IList<UnitInfo> units)
        {
            foreach (List<Slot> shape in shapes)
            {
                if (shape.Count != tokens.Length) continue;
                string[] values = new string[paramCount];
                for (int i = 0; i < values.Length; i++) values[i] = string.Empty;
                int k = 0;
                for (; k < shape.Count; k++)
                {
                    string value = shape[k].Match(tokens[k], units);
                    if (value == null) break;
                    values[shape[k].Index] = value;
                }
                if (k == shape.Count) return values;
            }
            return null;
        }

        /// <summary>
        /// Every way of taking or leaving the optional groups, the taken ones first.
        /// </summary>
        private static List<List<Slot>> Expand(List<object> items, int i)
        {
            List<List<Slot>> result = new List<List<Slot>>();
            if (i == items.Count)
            {
                result.Add(new List<Slot>());
                return result;
            }
            List<List<Slot>> rest = Expand(items, i + 1);
            List<List<Slot>> heads = new List<List<Slot>>();
            if (items[i] is Slot)
            {
                heads.Add(new List<Slot> { (Slot)items[i] });
            }
            else
            {
                heads.AddRange(Expand((List<object>)items[i], 0));
                heads.Add(new List<Slot>());
            }
            foreach (List<Slot> head in heads)
            {
                foreach (List<Slot> tail in rest)
                {
                    List<Slot> shape = new List<Slot>(head);
                    shape.AddRange(tail);
                    result.Add(shape);
                }
            }
            return result;
        }
        #endregion

        #region Mnemonics
        /// <summary>
        /// Whether text is the short or long form of a mnemonic ("BT:FIRMware" matches "bt:firm").
        /// </summary>
        private static bool MatchMnemonic(string mnemonic, string text)
        {
            string[] words = mnemonic.Split(':');
            string[] parts = text.Split(':');
            if (words.Length != parts.Length) return false;
            for (int i = 0; i < words.Length; i++)
            {
                int shortLength = 0;
                while (shortLength < words[i].Length && !char.IsLower(words[i][shortLength])) shortLength++;
                if (!parts[i].Equals(words[i], StringComparison.OrdinalIgnoreCase)
                    && (shortLength == 0 || !parts[i].Equals(words[i].Substring(0, shortLength), StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsQuoted(string text)
        {
            return text.Length >= 2 && (text[0] == '"' || text[0] == '\'') && text[text.Length - 1] == text[0];
        }
        #endregion

        #region Node
        /// <summary>
        /// One header node: a mnemonic, optional or not, with or without a numeric suffix.
        /// </summary>
        private class Node
        {
            private readonly string mnemonic;
            private readonly int suffixMin;
            private readonly int suffixMax;

            public Node(string text, bool optional)
            {
                Optional = optional;
                int hash = text.IndexOf('#');
                mnemonic = hash < 0 ? text : text.Substring(0, hash);
                HasSuffix = hash >= 0;
                if (HasSuffix)
                {
                    string[] range = text.Substring(hash + 1).Trim('(', ')').Split(':');
                    suffixMin = range.Length > 1 ? int.Parse(range[0], CultureInfo.InvariantCulture) : 1;
                    suffixMax = int.Parse(range[range.Length - 1], CultureInfo.InvariantCulture);
                    if (suffixMax < 0) suffixMax = int.MaxValue;
                }
            }

            public bool Optional { get; private set; }

            public bool HasSuffix { get; private set; }

            public bool Match(string part, out int suffix)
            {
                suffix = 1;
                if (HasSuffix)
                {
                    int digits = part.Length;
                    while (digits > 0 && char.IsDigit(part[digits - 1])) digits--;
                    if (digits < part.Length)
                    {
                        if (!int.TryParse(part.Substring(digits), NumberStyles.None, CultureInfo.InvariantCulture, out suffix)) return false;
                        part = part.Substring(0, digits);
                    }
                    if (suffix < suffixMin || suffix > suffixMax) return false;
                }
                return MatchMnemonic(mnemonic, part);
            }
        }
        #endregion

        #region Slot
        /// <summary>
        /// One declared parameter and the alternatives it accepts.
        /// </summary>
        private class Slot
        {
            private readonly string[] alternatives;

            public Slot(int index, string[] alternatives)
            {
                Index = index;
                this.alternatives = alternatives;
            }

            public int Index { get; private set; }

            /// <summary>
            /// The value handed to the handler, or null when the token fits no alternative.
            /// </summary>
            public string Match(string token, IList<UnitInfo> units)
            {
                foreach (string alternative in alternatives)
                {
                    string value = MatchAlternative(alternative.Trim(), token, units);
                    if (value != null) return value;
                }
                return null;
            }

            private static string MatchAlternative(string alternative, string token, IList<UnitInfo> units)
            {
                switch (alternative)
                {
                    case "<Numeric>":
                        Match number = numericRegex.Match(token);
                        if (!number.Success) return null;
                        if (number.Groups[2].Length == 0) return token;
                        foreach (UnitInfo unit in units)
                        {
                            if (unit.Name.Equals(number.Groups[2].Value, StringComparison.OrdinalIgnoreCase))
                            {
                                double value = double.Parse(number.Groups[1].Value, CultureInfo.InvariantCulture) * unit.Factor;
                                return value.ToString("R", CultureInfo.InvariantCulture);
                            }
                        }
                        return null;
                    case "<UnquoStr>":
                        return token.Length > 0 ? token : null;
                    case "<QuoteStr>":
                        return IsQuoted(token) ? token : null;
                    case "<Boolean>":
                        string upper = token.ToUpperInvariant();
                        return upper == "0" || upper == "1" || upper == "ON" || upper == "OFF" ? upper : null;
                    default:
                        if (IsQuoted(alternative))
                        {
                            return IsQuoted(token) && MatchMnemonic(alternative.Substring(1, alternative.Length - 2), token.Substring(1, token.Length - 2)) ? alternative : null;
                        }
                        return MatchMnemonic(alternative, token) ? alternative : null;
                }
            }
        }
        #endregion
    }
}
