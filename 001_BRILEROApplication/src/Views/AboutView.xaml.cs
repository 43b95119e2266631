/*
 * Loads the about screen's XAML and fills its version text block with the running assembly's
 * four-part version number.
 */
using System.Reflection;
using System.Windows.Controls;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
            version.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
