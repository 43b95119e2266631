/*
 * Routes the main window's buttons, the module grid's double-click and window closing to the
 * AppManager singleton, which is also the window's data context, so its bindings and these
 * handlers act on one shared state. Upgrades started here are passed this window's own
 * UIVisualizer. The details window is created and wired here only when AppManager accepts its view
 * model.
 */
using Bots.Terminal.App.Models;
using Bots.Terminal.App.ViweModel;
using Bots.Terminal.App.Views;
using Bots.TestBench.Metro.Controls;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Bots.Terminal.App
{
    /// <summary>
    /// Main window, bound to AppManager: scan, module list, upgrade, settings and log.
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        #region Fileds
        /// <summary>
        /// One instance for the window's lifetime, handed to every upgrade this window starts.
        /// </summary>
        private readonly IUIVisualizer uiVisualizer = new UIVisualizer();
        #endregion

        #region Constructor
        /// <summary>
        /// Binds the window to AppManager.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            DataContext = AppManager.Instance;
        }
        #endregion

        #region Methods
        private void OnScan(object sender, RoutedEventArgs e)
        {
            AppManager.Instance.StartScanModule();
        }

        private void OnStopScan(object sender, RoutedEventArgs e)
        {
            AppManager.Instance.StopScanModule();
        }

        private void OnUpgrade(object sender, RoutedEventArgs e)
        {
            // ToList builds the list of ticked modules before any upgrade starts. With none ticked
            // nothing happens; otherwise each one gets its own StartUpgrade call, in list order.
            AppManager.Instance.UpgradeModules.Where(m => m.ISelected).ToList().ForEach(m => AppManager.Instance.StartUpgrade(uiVisualizer, m));
        }

        private void OnSaveSettings(object sender, RoutedEventArgs e)
        {
            AppManager.Instance.SaveUpdateModuleSettings();
            AppManager.Instance.SaveCommunicationSettings();
        }

        private void OnLog(object sender, RoutedEventArgs e)
        {
            new LogView { Owner = this, DataContext = new LogViewModel() }.Show();
        }

        /// <summary>
        /// Opens the details window of the double-clicked module, or brings its open one to the front.
        /// </summary>
        private void OnOpenDetails(object sender, MouseButtonEventArgs e)
        {
            // The as cast gives null both when no row is selected and when the selected item is
            // not an UpgradeModule; either way the handler returns.
            UpgradeModule module = ModuleGrid.SelectedItem as UpgradeModule;
            if (module == null)
            {
                return;
            }
            ModuleUpgradeDetailsViewModel vm = new ModuleUpgradeDetailsViewModel(module);
            // When registration returns false, no window is created here and the new view model is
            // dropped.
            if (AppManager.Instance.RegisterUpgradeDetailsViewModel(vm))
            {
                ModuleUpgradeDetailsView win = new ModuleUpgradeDetailsView { DataContext = vm };
                vm.BindingWin = win;
                vm.CloseRequest += result => win.Close();
                // Passing the Closing args hands ClosingCommand the same CancelEventArgs the
                // window consults after its handlers run.
                win.Closing += (s, args) => vm.ClosingCommand.Execute(args);
                win.Show();
            }
        }

        /// <summary>
        /// Stops the upgrades and closes the devices.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Scanning and upgrading are stopped before the devices are closed, and all of this
            // happens before base.OnClosing raises the Closing event.
            AppManager.Instance.StopScanModule();
            AppManager.Instance.StopUpgrading();
            AppManager.Instance.Close();
            base.OnClosing(e);
        }
        #endregion
    }
}
