using System.Windows.Controls;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for NetworkAddressesView.xaml
    /// </summary>
    public partial class NetworkAddressesView : UserControl
    {
        public NetworkAddressesView()
        {
            InitializeComponent();
        }
    }
}
