/*
 * Loads its XAML-defined layout and adds no behavior of its own in code.
 */
using System.Windows.Controls;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for DeploymentCredentialsView.xaml
    /// </summary>
    public partial class DeploymentCredentialsView : UserControl
    {
        public DeploymentCredentialsView()
        {
            InitializeComponent();
        }
    }
}
