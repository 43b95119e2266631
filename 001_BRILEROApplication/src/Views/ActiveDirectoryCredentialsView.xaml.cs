/*
 * Loads its XAML-defined layout and adds no behavior of its own in code.
 */
using System.Windows.Controls;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for ActiveDirectoryCredentialsView.xaml
    /// </summary>
    public partial class ActiveDirectoryCredentialsView : UserControl
    {
        public ActiveDirectoryCredentialsView()
        {
            InitializeComponent();
        }
    }
}
