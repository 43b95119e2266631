/*
 * Backs the main-information initialization dialog: the caller puts a copy of the device's list
 * into MainInfos before showing it, and OKCommand closes with a true result. The caller applies
 * the edited collection only after that true result, so nothing reaches the device from here.
 */
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Device.Upgrade;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("ModuleInitializationViewModel")]
    public class ModuleInitializationViewModel : TestBench.MVVM.Windows.Mvvm.ViewModel
    {
        [Import]
        IUIVisualizer _uiVisualizer = null;

        private ObservableCollection<MainInfo> _MainInfos = new ObservableCollection<MainInfo>();
        public ObservableCollection<MainInfo> MainInfos
        {
            get { return _MainInfos; }
            // Replacing the whole collection raises change notification, so the binding follows
            // the copy the caller assigns in its object initializer.
            set { SetPropertyValue(ref _MainInfos, value, () => MainInfos); }
        }

        /// <summary>
        /// OK
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 升级模块
        /// </summary>
        public ModuleInitializationViewModel()
        {
            OKCommand = new DelegateCommand(OnOK);
        }

        /// <summary>
        /// Always closes with true; this view model has no cancel path of its own.
        /// </summary>
        private void OnOK()
        {
            RaiseCloseRequest(true);
        }
    }
}
