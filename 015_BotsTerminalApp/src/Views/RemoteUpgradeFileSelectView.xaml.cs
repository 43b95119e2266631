using System.Windows;
using Bots.Terminal.App.ViweModel;

namespace Bots.Terminal.App.Views
{
    /// <summary>
    /// Dialog "Bots.Terminal_RemoteUpgradeFileSelect" (RemoteUpgradeFileSelectViewModel); loads the list when shown.
    /// </summary>
    public partial class RemoteUpgradeFileSelectView : Window
    {
        /// <summary>
        /// Creates the dialog.
        /// </summary>
        public RemoteUpgradeFileSelectView()
        {
            InitializeComponent();
            Loaded += (s, e) => ((RemoteUpgradeFileSelectViewModel)DataContext).LoadCmd.Execute(null);
        }
    }
}
