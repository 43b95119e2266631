// Stand-in for Telerik.Windows.Controls.RadTreeListView: a tree of rows with filters.
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A TreeView whose top-level rows pass the filter descriptors; RowIsExpandedChanging is raised
    /// when a row expands or collapses.
    /// </summary>
    public class RadTreeListView : TreeView
    {
        public RadTreeListView()
        {
            FilterDescriptors = new FilterDescriptorCollection(ApplyFilters);
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnRowExpandedChanged));
            AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(OnRowExpandedChanged));
        }

        public event EventHandler<RowCancelEventArgs> RowIsExpandedChanging;

        public FilterDescriptorCollection FilterDescriptors { get; private set; }

        private void ApplyFilters()
        {
            Items.Filter = FilterDescriptors.Count == 0 ? (Predicate<object>)null : FilterDescriptors.Matches;
        }

        private void OnRowExpandedChanged(object sender, RoutedEventArgs e)
        {
            var row = e.OriginalSource as FrameworkElement;
            if (row != null)
            {
                RowIsExpandedChanging?.Invoke(this, new RowCancelEventArgs(row));
            }
        }
    }
}
