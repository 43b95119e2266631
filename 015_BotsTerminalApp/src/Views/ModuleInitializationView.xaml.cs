using System.Windows;

namespace Bots.Terminal.App.Views
{
    /// <summary>
    /// Dialog "Bots.Terminal_ModuleInitialization" (ModuleInitializationViewModel).
    /// </summary>
    public partial class ModuleInitializationView : Window
    {
        /// <summary>
        /// Creates the dialog.
        /// </summary>
        public ModuleInitializationView()
        {
            InitializeComponent();
        }
    }
}
