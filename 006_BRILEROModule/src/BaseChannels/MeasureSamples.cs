using System;
using System.Collections.Generic;
using System.Linq;

namespace BRILERO.Module.BaseChannels
{
    /// <summary>
    /// The readings of the last stable-time window. The value counts as stable once readings cover
    /// the whole window and all of them lie within the tolerance band around their mean. The
    /// callers reach IsStabled through MeasureFuncSample.Statistics.StatisticInfo, so Statistics and
    /// StatisticInfo are this same object.
    /// </summary>
    public class MeasureSamples
    {
        #region Fields
        private readonly Queue<KeyValuePair<DateTime, float>> samples = new Queue<KeyValuePair<DateTime, float>>();
        private DateTime firstSample = DateTime.MaxValue;
        private int windowSeconds = 5;
        private double upperTolerance;
        private double lowerTolerance;
        private readonly object sync = new object();
        #endregion

        #region Properties
        /// <summary>
        /// This object (the callers' path to IsStabled).
        /// </summary>
        public MeasureSamples Statistics
        {
            get { return this; }
        }

        /// <summary>
        /// This object (the callers' path to IsStabled).
        /// </summary>
        public MeasureSamples StatisticInfo
        {
            get { return this; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the window length and the tolerances above and below the mean, and starts over.
        /// </summary>
        public void Update(int seconds, double upper, double lower)
        {
            lock (sync)
            {
                windowSeconds = seconds;
                upperTolerance = upper;
                lowerTolerance = lower;
            }
            Clear();
        }

        /// <summary>
        /// Forgets the readings.
        /// </summary>
        public void Clear()
        {
            lock (sync)
            {
                samples.Clear();
                firstSample = DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Adds a reading taken now.
        /// </summary>
        public void Add(float value)
        {
            DateTime time = DateTime.Now;
            lock (sync)
            {
                if (samples.Count == 0) firstSample = time;
                samples.Enqueue(new KeyValuePair<DateTime, float>(time, value));
                while (samples.Count > 1 && (time - samples.Peek().Key).TotalSeconds > windowSeconds) samples.Dequeue();
            }
        }

        /// <summary>
        /// Whether the readings have covered the window and stayed within the tolerance band.
        /// </summary>
        public bool IsStabled()
        {
            lock (sync)
            {
                if (samples.Count == 0) return false;
                DateTime last = samples.Last().Key;
                if ((last - firstSample).TotalSeconds < windowSeconds) return false;
                double mean = samples.Average(s => s.Value);
                return samples.All(s => s.Value <= mean + upperTolerance && s.Value >= mean - lowerTolerance);
            }
        }
        #endregion
    }
}
