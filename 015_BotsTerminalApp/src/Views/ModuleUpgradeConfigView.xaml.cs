using System.Windows;

namespace Bots.Terminal.App.Views
{
    /// <summary>
    /// Dialog "Bots.Terminal_ModuleUpgradeConfig" (ModuleUpgradeConfigViewModel).
    /// </summary>
    public partial class ModuleUpgradeConfigView : Window
    {
        /// <summary>
        /// Creates the dialog.
        /// </summary>
        public ModuleUpgradeConfigView()
        {
            InitializeComponent();
        }
    }
}
