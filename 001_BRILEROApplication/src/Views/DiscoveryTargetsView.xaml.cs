/*
 * Routes button clicks in the targets view to commands. Outside the designer, Command is bound to
 * the data context's ChangeScreenCommand. A click raised by a button named close runs that
 * button's own command with a null parameter. Any other click runs the bound command with the
 * sending button's CommandParameter.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for DiscoveryTargetsView.xaml
    /// </summary>
    public partial class DiscoveryTargetsView : UserControl
    {

        public static readonly DependencyProperty CommandProperty =
         DependencyProperty.Register("Command", typeof(ICommand), typeof(DiscoveryTargetsView), new PropertyMetadata(null));

        public DiscoveryTargetsView()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                BindingOperations.SetBinding(this, DiscoveryTargetsView.CommandProperty, new Binding("ChangeScreenCommand"));
            }
        }

        public ICommand Command
        {
            set
            {
                SetValue(CommandProperty, value);
            }
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
        }

        /// <summary>
        /// OriginalSource is the element that raised the click, which can differ from sender when
        /// the event bubbles up from an inner button. Sender must itself be a Button for the final
        /// call.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is Button)
            {
                Button button = e.OriginalSource as Button;
                if (button.Name == "close")
                {
                    button.Command.Execute(null);
                    return;
                }
            }
            this.Command.Execute((sender as Button).CommandParameter);
        }
    }
}
