namespace BRILERO.Module.Functions
{
    /// <summary>
    /// Filter settings (first-order factor or averaging window), compared by value through == and !=.
    /// </summary>
    public class FilterConfig
    {
        #region Properties
        /// <summary>
        /// Whether the filter runs.
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// First-order or window averaging.
        /// </summary>
        public FilterType FilterMode { get; set; }

        /// <summary>
        /// First-order factor, 0.01..1: the weight of a new reading.
        /// </summary>
        public double FirstOrderFilterFactor { get; set; } = 0.5;

        /// <summary>
        /// Averaging window, 1..100 readings.
        /// </summary>
        public int FilterWindow { get; set; } = 10;

        /// <summary>
        /// Highest and lowest readings, 0..10 of each, left out of the window average.
        /// </summary>
        public int ExtremumNumber { get; set; } = 0;
        #endregion

        #region Constructors
        /// <summary>
        /// For the JSON settings reader.
        /// </summary>
        public FilterConfig() { }

        /// <summary>
        /// A disabled filter of the mode.
        /// </summary>
        public FilterConfig(FilterType mode)
        {
            FilterMode = mode;
        }

        /// <summary>
        /// A copy; the source config must not be null.
        /// </summary>
        public FilterConfig(FilterConfig config)
        {
            Enable = config.Enable;
            FilterMode = config.FilterMode;
            FirstOrderFilterFactor = config.FirstOrderFilterFactor;
            FilterWindow = config.FilterWindow;
            ExtremumNumber = config.ExtremumNumber;
        }
        #endregion

        #region Operators
        /// <summary>
        /// True when both sides are null or every field matches.
        /// </summary>
        public static bool operator ==(FilterConfig c1, FilterConfig c2)
        {
            if (object.Equals(c1, null) || object.Equals(c2, null)) return object.Equals(c1, c2);
            return c1.Enable == c2.Enable && c1.FilterMode == c2.FilterMode && c1.FirstOrderFilterFactor == c2.FirstOrderFilterFactor
                && c1.FilterWindow == c2.FilterWindow && c1.ExtremumNumber == c2.ExtremumNumber;
        }

        /// <summary>
        /// The negation of ==.
        /// </summary>
        public static bool operator !=(FilterConfig c1, FilterConfig c2)
        {
            return !(c1 == c2);
        }
        #endregion
    }
}
