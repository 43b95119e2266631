using System.Windows.Controls;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for DeploymentResultsView.xaml
    /// </summary>
    public partial class DeploymentResultsView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the results tree gets its items through bindings.
        /// </summary>
        public DeploymentResultsView()
        {
            InitializeComponent();
        }
    }
}
