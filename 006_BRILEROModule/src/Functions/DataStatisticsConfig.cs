namespace BRILERO.Module.Functions
{
    /// <summary>
    /// Statistics (min, max, average) settings, compared by value through == and !=.
    /// </summary>
    public class DataStatisticsConfig
    {
        #region Properties
        /// <summary>
        /// Whether statistics run.
        /// </summary>
        public bool Enable { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// For the JSON settings reader.
        /// </summary>
        public DataStatisticsConfig() { }

        /// <summary>
        /// Statistics switched on or off.
        /// </summary>
        public DataStatisticsConfig(bool enable)
        {
            Enable = enable;
        }
        #endregion

        #region Operators
        /// <summary>
        /// True when both sides are null or both have the same Enable.
        /// </summary>
        public static bool operator ==(DataStatisticsConfig c1, DataStatisticsConfig c2)
        {
            if (object.Equals(c1, null) || object.Equals(c2, null)) return object.Equals(c1, c2);
            return c1.Enable == c2.Enable;
        }

        /// <summary>
        /// The negation of ==.
        /// </summary>
        public static bool operator !=(DataStatisticsConfig c1, DataStatisticsConfig c2)
        {
            return !(c1 == c2);
        }
        #endregion
    }
}
