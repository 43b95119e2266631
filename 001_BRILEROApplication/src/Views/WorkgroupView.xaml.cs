/*
 * Forwards tree-list row expansion to the view model's ExpandWorkgroupCommand through the
 * ExpandCommand property, which is bound in the constructor outside design mode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using Telerik.Windows.Controls;

namespace BRILERO.Application.Views
{
    public partial class WorkgroupView : UserControl
    {
        public static readonly DependencyProperty ExpandCommandProperty = DependencyProperty.Register(
            "ExpandCommand", typeof(ICommand), typeof(WorkgroupView), null);

        public WorkgroupView()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The binding resolves against the DataContext, so the command comes from the
                // current view model.
                BindingOperations.SetBinding(this, ExpandCommandProperty, new Binding("ExpandWorkgroupCommand"));
            }
        }

        public ICommand ExpandCommand
        {
            get { return (ICommand)GetValue(ExpandCommandProperty); }
            set { SetValue(ExpandCommandProperty, value); }
        }

        private void RadTreeListView_RowIsExpandedChanging(object sender, Telerik.Windows.Controls.GridView.RowCancelEventArgs e)
        {
            // CanExecute is asked with null, not with the row item. The handler does not check
            // direction, so it fires on collapse as well as on expand. Execution receives the
            // row's bound data item.
            if (ExpandCommand.CanExecute(null))
            {
                ExpandCommand.Execute(e.Row.DataContext);
            }
        }
    }
}
