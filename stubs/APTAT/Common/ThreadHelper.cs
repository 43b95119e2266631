// Stand-in for APTAT.Common.ThreadHelper.
using System;
using System.Threading;
using System.Windows.Threading;

namespace APTAT.Common
{
    /// <summary>
    /// Runs work on a new UI thread or later on the calling thread's dispatcher.
    /// </summary>
    public class ThreadHelper
    {
        /// <summary>
        /// The shared instance.
        /// </summary>
        public static ThreadHelper Instance { get; } = new ThreadHelper();

        /// <summary>
        /// Starts an STA thread that runs the action and then its own dispatcher loop.
        /// </summary>
        public void RunOnThread(Action action)
        {
            var thread = new Thread(() =>
            {
                action();
                Dispatcher.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Queues the action on the calling thread's dispatcher.
        /// </summary>
        public DispatcherOperation RunOnThreadDelayed(Action action)
        {
            return Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, action);
        }
    }
}
