/*
 * Moves keyboard focus to the text box when a radio button is checked.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using BRILERO.Application.Extensions;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for WorkgroupCredentialsView.xaml
    /// </summary>
    public partial class WorkgroupCredentialsView : UserControl
    {
        public WorkgroupCredentialsView()
        {
            InitializeComponent();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // DelayedFocus is called on the text box whenever any radio button wired to this
            // handler is checked.
            text.DelayedFocus();
        }
    }
}
