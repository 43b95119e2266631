using Bots.TestBench.Metro.Controls;

namespace Bots.Terminal.App.Views
{
    /// <summary>
    /// Details window of one upgrade module (ModuleUpgradeDetailsViewModel).
    /// </summary>
    public partial class ModuleUpgradeDetailsView : MetroWindow
    {
        /// <summary>
        /// Creates the window.
        /// </summary>
        public ModuleUpgradeDetailsView()
        {
            InitializeComponent();
        }
    }
}
