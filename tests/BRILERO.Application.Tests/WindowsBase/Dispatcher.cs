// Stands in, for the tests only, for WindowsBase's dispatcher (System.Windows.Threading): Mono's WindowsBase
// leaves Dispatcher.BeginInvoke(Delegate, object[]) unimplemented, and MainViewModel queues its screen work
// with it. A dispatcher runs the work queued to it, one item at a time, on the thread that runs it; awaits
// on that thread come back to it, as WPF's do.
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Threading
{
    public enum DispatcherPriority
    {
        Background = 4,
        Normal = 9
    }

    public class DispatcherOperation
    {
    }

    /// <summary>
    /// An object bound to the dispatcher of the thread that created it.
    /// </summary>
    public abstract class DispatcherObject
    {
        protected DispatcherObject()
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        public Dispatcher Dispatcher { get; private set; }
    }

    public sealed class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher _current;

        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        /// <summary>
        /// The calling thread's dispatcher (made on first use).
        /// </summary>
        public static Dispatcher CurrentDispatcher
        {
            get { return _current ?? (_current = new Dispatcher()); }
        }

        /// <summary>
        /// The last exception a queued item threw (the test reads it; WPF would end the program).
        /// </summary>
        public Exception UnhandledException { get; set; }

        public DispatcherOperation BeginInvoke(Delegate method, params object[] args)
        {
            _queue.Add(() => method.DynamicInvoke(args));
            return new DispatcherOperation();
        }

        /// <summary>
        /// Runs the method on the dispatcher's thread and waits for it; its exception is thrown here.
        /// </summary>
        public object Invoke(Delegate method, params object[] args)
        {
            var done = new ManualResetEventSlim();
            object result = null;
            Exception error = null;
            _queue.Add(() =>
            {
                try
                {
                    result = method.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    error = e.InnerException;
                }
                done.Set();
            });
            done.Wait();
            if (error != null)
            {
                throw error;
            }
            return result;
        }

        /// <summary>
        /// Runs the calling thread's queue for ever.
        /// </summary>
        public static void Run()
        {
            var dispatcher = CurrentDispatcher;
            SynchronizationContext.SetSynchronizationContext(new DispatcherContext(dispatcher));
            foreach (var item in dispatcher._queue.GetConsumingEnumerable())
            {
                try
                {
                    item();
                }
                catch (Exception e)
                {
                    dispatcher.UnhandledException = e is TargetInvocationException ? e.InnerException : e;
                }
            }
        }

        private class DispatcherContext : SynchronizationContext
        {
            private readonly Dispatcher _dispatcher;

            public DispatcherContext(Dispatcher dispatcher)
            {
                _dispatcher = dispatcher;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _dispatcher._queue.Add(() => d(state));
            }
        }
    }

    /// <summary>
    /// Raises Tick on its dispatcher every interval while enabled.
    /// </summary>
    public class DispatcherTimer
    {
        private readonly Timer _timer;

        public DispatcherTimer(TimeSpan interval, DispatcherPriority priority, EventHandler callback, Dispatcher dispatcher)
        {
            Interval = interval;
            _timer = new Timer(_ => dispatcher.BeginInvoke(new Action(() =>
            {
                if (IsEnabled)
                {
                    callback(this, EventArgs.Empty);
                }
            })));
        }

        public TimeSpan Interval { get; set; }

        public bool IsEnabled { get; private set; }

        public void Start()
        {
            IsEnabled = true;
            _timer.Change(Interval, Interval);
        }

        public void Stop()
        {
            IsEnabled = false;
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }
}
