// Stands in for SelreFen.Conversion.TextConverter of the SelreFen framework: number text in the
// current culture.
using System;

namespace SelreFen.Conversion
{
    /// <summary>
    /// Number text conversions.
    /// </summary>
    public static class TextConverter
    {
        /// <summary>
        /// Number of digits of the integer part (1 for 0).
        /// </summary>
        public static int Integerbits(long value)
        {
            return Math.Abs(value).ToString().Length;
        }

        /// <summary>
        /// The value with the given number of decimals.
        /// </summary>
        public static string Format(this double value, int decimals)
        {
            return Format(value, decimals, false);
        }

        /// <summary>
        /// The value with the given number of decimals.
        /// </summary>
        public static string Format(this float value, int decimals)
        {
            return Format((double)value, decimals, false);
        }

        /// <summary>
        /// The value with the given number of decimals, with a leading '+' on positive values when showSign.
        /// </summary>
        public static string Format(double value, int decimals, bool showSign)
        {
            string text = value.ToString("F" + Math.Max(0, decimals));
            return showSign && value > 0 ? "+" + text : text;
        }

        /// <summary>
        /// True when the two values differ by less than 1e-9.
        /// </summary>
        public static bool IsEqual(double a, double b)
        {
            return Math.Abs(a - b) < 1e-9;
        }

        public static bool TryParse(string text, out bool value)
        {
            return bool.TryParse(text, out value);
        }

        public static bool TryParse(string text, out int value)
        {
            return int.TryParse(text, out value);
        }

        public static bool TryParse(string text, out double value)
        {
            return double.TryParse(text, out value);
        }

        public static bool TryParse(string text, out float value)
        {
            return float.TryParse(text, out value);
        }
    }
}
