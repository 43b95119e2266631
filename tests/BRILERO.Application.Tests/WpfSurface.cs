// Stands in, for the tests only, for the one PresentationFramework member MainViewModel's headless paths
// touch, Application.Current with its dispatcher: Mono has no WPF, so the load of PresentationFramework is
// answered with this assembly. The dispatcher (WindowsBase/) runs on a thread of its own, as WPF's UI
// thread does.
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        public static Application Current { get; internal set; }
    }

    public class FrameworkElement
    {
    }
}

namespace System.Windows.Controls
{
    public class ItemsControl : FrameworkElement
    {
    }
}

namespace BRILERO.Application.Tests
{
    /// <summary>
    /// Loads this assembly in place of a missing PresentationFramework and runs the UI thread.
    /// </summary>
    public static class WpfSurface
    {
        private static readonly Lazy<Dispatcher> UiThread = new Lazy<Dispatcher>(() =>
        {
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => new AssemblyName(e.Name).Name == "PresentationFramework" ? typeof(WpfSurface).Assembly : null;
            var started = new ManualResetEvent(false);
            new Thread(() =>
            {
                System.Windows.Application.Current = new System.Windows.Application();
                started.Set();
                Dispatcher.Run();
            }) { IsBackground = true }.Start();
            started.WaitOne();
            return System.Windows.Application.Current.Dispatcher;
        });

        /// <summary>
        /// Runs the code on the UI thread, as a click does.
        /// </summary>
        public static void Ui(Action code)
        {
            UiThread.Value.Invoke(code);
        }
    }
}
