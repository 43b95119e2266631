// Stand-in for the engine's change clock.
using System;
using System.Diagnostics;

namespace APTAT.DeploymentCore
{
    /// <summary>
    /// Time since the engine started, strictly increasing so a poll never misses a change made in
    /// the same tick as the one it saw last.
    /// </summary>
    public class TimeStampProvider : ITimeStampProvider
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static long _last;

        public TimeSpan GetTimeStamp()
        {
            lock (Clock)
            {
                _last = Math.Max(_last + 1, Clock.Elapsed.Ticks);
                return TimeSpan.FromTicks(_last);
            }
        }
    }
}
