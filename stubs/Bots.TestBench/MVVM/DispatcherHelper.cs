// Stand-in for Bots.TestBench.MVVM's DispatcherHelper.
using System;
using System.Windows.Threading;

namespace Bots.TestBench.MVVM.Windows.Mvvm
{
    /// <summary>
    /// Runs actions on the UI thread.
    /// </summary>
    public static class DispatcherHelper
    {
        /// <summary>
        /// The UI thread's dispatcher, null until Initialize.
        /// </summary>
        public static Dispatcher UIDispatcher { get; private set; }

        /// <summary>
        /// Takes the calling thread as the UI thread.
        /// </summary>
        public static void Initialize()
        {
            UIDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Runs action at once on the UI thread (or when there is none), else invokes it there.
        /// </summary>
        public static void CheckInvoke(Action action)
        {
            if (UIDispatcher == null || UIDispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                UIDispatcher.Invoke(DispatcherPriority.Normal, action);
            }
        }
    }
}
