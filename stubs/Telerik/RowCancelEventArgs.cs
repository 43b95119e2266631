// Stand-in for Telerik.Windows.Controls.GridView.RowCancelEventArgs.
using System.ComponentModel;
using System.Windows;

namespace Telerik.Windows.Controls.GridView
{
    public class RowCancelEventArgs : CancelEventArgs
    {
        public RowCancelEventArgs(FrameworkElement row)
        {
            Row = row;
        }

        /// <summary>
        /// The row; its DataContext is the row's item.
        /// </summary>
        public FrameworkElement Row { get; private set; }
    }
}
