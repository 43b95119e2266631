using System.Collections.Generic;
using System.Linq;

namespace BRILERO.Module.Functions
{
    /// <summary>
    /// Filters readings: first-order (exponential) smoothing or a window average that leaves out
    /// the extreme readings.
    /// </summary>
    public class DataFilter
    {
        #region Fields
        private readonly bool support;
        private FilterConfig config;
        private readonly Queue<double> window = new Queue<double>();
        private double lastResult = double.NaN;
        private readonly object sync = new object();
        #endregion

        #region Properties
        /// <summary>
        /// The filter settings; a new config restarts the filter.
        /// </summary>
        public FilterConfig Config
        {
            get { return config; }
            set
            {
                config = value;
                Clear();
            }
        }

        /// <summary>
        /// Whether the channel supports filtering and the config enables it.
        /// </summary>
        public bool IsRunning
        {
            get { return support && config != null && config.Enable; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// A filter for a channel that does or does not support filtering.
        /// </summary>
        public DataFilter(bool support, FilterConfig config)
        {
            this.support = support;
            this.config = config;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The filtered value after this reading. The span is the channel's range span in the
        /// reading's unit (the callers pass it; the filter itself does not need it).
        /// </summary>
        public double GetFilterResult(double value, double span)
        {
            if (!IsRunning || double.IsNaN(value) || double.IsInfinity(value)) return value;
            lock (sync)
            {
                if (config.FilterMode == FilterType.FirstOrder)
                {
                    lastResult = double.IsNaN(lastResult) ? value : lastResult + config.FirstOrderFilterFactor * (value - lastResult);
                    return lastResult;
                }
                window.Enqueue(value);
                while (window.Count > System.Math.Max(1, config.FilterWindow)) window.Dequeue();
                List<double> sorted = window.OrderBy(v => v).ToList();
                int cut = config.ExtremumNumber;
                // Extremes are dropped only while at least one reading remains between them.
                while (cut > 0 && sorted.Count - 2 * cut < 1) cut--;
                lastResult = sorted.Skip(cut).Take(sorted.Count - 2 * cut).Average();
                return lastResult;
            }
        }

        /// <summary>
        /// Forgets the readings so far.
        /// </summary>
        public void Clear()
        {
            lock (sync)
            {
                window.Clear();
                lastResult = double.NaN;
            }
        }
        #endregion
    }
}
