// Stands in for SelreFen.Application.Core.TextFormat of the SelreFen framework.
using SelreFen.Conversion;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// Formats readings for display.
    /// </summary>
    public static class TextFormat
    {
        /// <summary>
        /// The value with the given number of decimals.
        /// </summary>
        public static string Format(double value, int decimals)
        {
            return TextConverter.Format(value, decimals);
        }
    }
}
