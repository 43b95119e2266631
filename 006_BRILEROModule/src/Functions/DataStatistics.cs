namespace BRILERO.Module.Functions
{
    /// <summary>
    /// Minimum, maximum and average of the readings since the last reset.
    /// </summary>
    public class DataStatistics
    {
        #region Constants
        /// <summary>
        /// Item text of the maximum.
        /// </summary>
        public const string MAX_ITEMTEXT = "MAX";

        /// <summary>
        /// Item text of the minimum.
        /// </summary>
        public const string MIN_ITEMTEXT = "MIN";

        /// <summary>
        /// Item text of the average.
        /// </summary>
        public const string AVG_ITEMTEXT = "AVG";
        #endregion

        #region Fields
        private readonly bool support;
        private DataStatisticsConfig config;
        private double sum;
        private long count;
        private readonly object sync = new object();
        #endregion

        #region Properties
        /// <summary>
        /// The statistics settings; a new config resets the statistics.
        /// </summary>
        public DataStatisticsConfig DataStatisticConfig
        {
            get { return config; }
            set
            {
                config = value;
                Reset();
            }
        }

        /// <summary>
        /// Whether the channel supports statistics and the config enables them.
        /// </summary>
        public bool IsRunning
        {
            get { return support && config != null && config.Enable; }
        }

        /// <summary>
        /// Largest reading (NaN before the first).
        /// </summary>
        public double Max { get; private set; } = double.NaN;

        /// <summary>
        /// Smallest reading (NaN before the first).
        /// </summary>
        public double Min { get; private set; } = double.NaN;

        /// <summary>
        /// Average of the readings (NaN before the first).
        /// </summary>
        public double Average
        {
            get { return count == 0 ? double.NaN : sum / count; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Statistics for a channel that does or does not support them.
        /// </summary>
        public DataStatistics(bool support, DataStatisticsConfig config)
        {
            this.support = support;
            this.config = config;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Forgets the readings so far.
        /// </summary>
        public void Reset()
        {
            lock (sync)
            {
                sum = 0;
                count = 0;
                Max = double.NaN;
                Min = double.NaN;
            }
        }

        /// <summary>
        /// Adds a reading; NaN and infinite readings are left out.
        /// </summary>
        public void AddNewValue(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value)) return;
            lock (sync)
            {
                Max = count == 0 || value > Max ? value : Max;
                Min = count == 0 || value < Min ? value : Min;
                sum += value;
                count++;
            }
        }
        #endregion
    }
}
