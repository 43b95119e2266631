using System.Collections.Generic;
using System.Threading;

namespace BRILERO.Module.Functions
{
    /// <summary>
    /// Runs the registered stability checks every PERIOD_MS on a timer.
    /// </summary>
    public class StabilizationManager
    {
        #region Constants
        /// <summary>
        /// Period of the checks in ms.
        /// </summary>
        public const int PERIOD_MS = 500;
        #endregion

        #region Fields
        private static readonly StabilizationManager entity = new StabilizationManager();
        private readonly List<StabilzingTask> tasks = new List<StabilzingTask>();
        private readonly Timer timer;
        #endregion

        #region Properties
        /// <summary>
        /// The single manager.
        /// </summary>
        public static StabilizationManager Entity
        {
            get { return entity; }
        }
        #endregion

        #region Constructors
        private StabilizationManager()
        {
            timer = new Timer(OnTick, null, Timeout.Infinite, Timeout.Infinite);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Registers a task; the timer runs while any task is registered.
        /// </summary>
        public void Add(StabilzingTask task)
        {
            if (task == null) return;
            lock (tasks)
            {
                tasks.Add(task);
                if (tasks.Count == 1) timer.Change(PERIOD_MS, PERIOD_MS);
            }
        }

        /// <summary>
        /// Removes a task (null or unknown is ignored).
        /// </summary>
        public void Remove(StabilzingTask task)
        {
            lock (tasks)
            {
                if (tasks.Remove(task) && tasks.Count == 0) timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private void OnTick(object state)
        {
            StabilzingTask[] current;
            lock (tasks) current = tasks.ToArray();
            foreach (StabilzingTask t in current)
            {
                try
                {
                    t.Run();
                }
                catch
                {
                    // A failing check must not stop the others or the timer thread.
                }
            }
        }
        #endregion
    }
}
