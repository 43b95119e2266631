using Bots.Terminal.App.Views;
using Bots.TestBench.MVVM.Windows.Mvvm;
using System.Windows;

namespace Bots.Terminal.App
{
    /// <summary>
    /// The module upgrade terminal: registers the dialogs, loads the settings, then shows the main window.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Starts the terminal.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DispatcherHelper.Initialize();
            UIVisualizer.Register("Bots.Terminal_ModuleUpgradeConfig", typeof(ModuleUpgradeConfigView));
            UIVisualizer.Register("Bots.Terminal_ModuleInitialization", typeof(ModuleInitializationView));
            UIVisualizer.Register("Bots.Terminal_RemoteUpgradeFileSelect", typeof(RemoteUpgradeFileSelectView));
            AppManager.Instance.Init();
        }
    }
}
