/*
 * Forwards row expansion in a Telerik tree list to a command taken from the data context. Outside
 * the designer, the constructor binds ExpandCommand to the context's ExpandActiveDirectoryCommand.
 * The expanding handler then checks CanExecute and passes the expanding row's data item to that
 * command.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for ActiveDirectoryView.xaml
    /// </summary>
    public partial class ActiveDirectoryView : UserControl
    {
        public static readonly DependencyProperty ExpandCommandProperty =
            DependencyProperty.Register("ExpandCommand", typeof(ICommand), typeof(ActiveDirectoryView), new PropertyMetadata(null));

        public ActiveDirectoryView()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                BindingOperations.SetBinding(this, ActiveDirectoryView.ExpandCommandProperty, new Binding("ExpandActiveDirectoryCommand"));
            }
        }

        public ICommand ExpandCommand
        {
            set
            {
                SetValue(ExpandCommandProperty, value);
            }
            get
            {
                return (ICommand)GetValue(ExpandCommandProperty);
            }
        }

        /// <summary>
        /// Runs while a row's expanded state is changing and never sets Cancel, so the expand or
        /// collapse always goes ahead whether or not the command runs.
        /// </summary>
        private void RadTreeListView_RowIsExpandedChanging(object sender, RowCancelEventArgs e)
        {
            if (ExpandCommand.CanExecute(null))
            {
                ExpandCommand.Execute((e.Row as FrameworkElement).DataContext);
            }
        }
    }
}
