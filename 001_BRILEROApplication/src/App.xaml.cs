/*
 * Allows only one running copy by creating a named, system-wide event and quitting if it already
 * exists. It then shows a splash window and queues resource loading and dependency-module
 * registration as a delayed dispatcher operation. When that operation completes it sets the shared
 * `_initialized` flag. A 2-second dispatcher timer polls this flag and, once it is set, opens the
 * main window and closes the splash after the main window loads. Startup also installs handlers
 * that log unhandled exceptions through a file trace listener.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using APTAT.Common;
using BRILERO.Application.Helpers;

namespace BRILERO.Application
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Kept open for the whole process so later launches see the name as taken; released in
        /// OnExit.
        /// </summary>
        private EventWaitHandle _event;
        private SplashWindow _splash;
        /// <summary>
        /// Written by DispatcherOperationCompleted and read by TimerTick; the main window is not
        /// created until it is true.
        /// </summary>
        private bool _initialized;

        protected override void OnStartup(StartupEventArgs e)
        {
            bool createdNew;
            // The "Global\\" prefix places the name in the machine-wide kernel namespace, so
            // createdNew is false when any session already holds an event with this name.
            _event = new EventWaitHandle(false, EventResetMode.ManualReset, "Global\\F49126C7-111C-46E5-B790-62B7BD1FD858", out createdNew);
            if (!createdNew)
            {
                MessageBox.Show(
                "Auto Discovery and Deployment Tool is already running.",
                "Auto Discovery and Deployment Tool");
                // Shutdown is only requested here; returning early skips the splash, timer,
                // exception handlers and trace listener.
                Current.Shutdown();
                base.OnStartup(e);
                return;
            }

            ThreadHelper.Instance.RunOnThread(ShowSplashScreen);

            var splashCloseTask = ThreadHelper.Instance.RunOnThreadDelayed(() =>
            {
                Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/BRILERO.Application;component/AppResources.xaml", UriKind.RelativeOrAbsolute) }); ;
                // MainWindow resolves MainViewModel through CompositionHelper, so these modules
                // must be registered before the timer opens it.
                CompositionHelper.Instance.RegisterModules(new[]
                    {
                        typeof (APTAT.Common.DependencyLocator),
                        typeof (APTAT.DeploymentCore.DependencyLocator),
                        typeof (Core.DependencyLocator),
                        typeof (DependencyLocator)
                    });
            });

            splashCloseTask.Completed += DispatcherOperationCompleted;

            // With a 2000 ms interval, the window appears on the first tick after initialization
            // finishes; for example, completion at 2.5 s means the window opens at the 4 s tick.
            var _timer = new DispatcherTimer(DispatcherPriority.Normal, Current.Dispatcher);
            _timer.Interval = TimeSpan.FromMilliseconds(2000);
            _timer.Tick += TimerTick;
            _timer.Start();

            splashCloseTask.Priority = DispatcherPriority.Normal;

            Current.DispatcherUnhandledException += AppDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            InitTraceListener();
            base.OnStartup(e);
        }

        private void ShowSplashScreen()
        {
            _splash = new SplashWindow();
            _splash.Show();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Before initialization the tick does nothing and the timer keeps running.
            if (_initialized)
            {
                (sender as DispatcherTimer).Tick -= TimerTick;
                (sender as DispatcherTimer).Stop();

                var window = new MainWindow();
                // The splash is closed through its own Dispatcher, so it stays visible until the
                // main window has finished loading.
                window.Loaded += (s, a) => _splash.Dispatcher.Invoke(_splash.Close);
                window.Show();
                window.Activate();
            }
        }

        private void DispatcherOperationCompleted(object sender, EventArgs e)
        {
            (sender as DispatcherOperation).Completed -= DispatcherOperationCompleted;
            _initialized = true;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (_event != null)
            {
                _event.Dispose();
            }
            base.OnExit(e);
        }

        private void InitTraceListener()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "BellaDex");

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            path = Path.Combine(path, "ADDT");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            path = Path.Combine(path, "trace.log");
            // All later Trace output, including the exception logging below, goes to trace.log in
            // the folders created above.
            Trace.Listeners.Add(new TextWriterTraceListener(path, "ADDTListener"));
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception, so the inner-exception text is appended
            // only when it is one and has an inner exception; otherwise null is concatenated,
            // which adds nothing.
            LogHelper.Trace(TraceEventType.Error,
               e.ExceptionObject +
            ((e.ExceptionObject is Exception && ((Exception)e.ExceptionObject).InnerException != null)
                ? "\n InnerException : " + ((Exception)e.ExceptionObject).InnerException
                : null));
        }

        private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking UI-thread exceptions handled keeps the application running after they are
            // logged.
            e.Handled = true;
            LogHelper.Trace(TraceEventType.Error, e.Exception + (e.Exception.InnerException != null ? "\n InnerException :" + e.Exception.InnerException : null));
        }
    }
}
