// Stand-in for Bots.TestBench.Metro.Controls.Dialogs.DialogManager: the progress dialog is a small owned window.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Bots.TestBench.Metro.Controls.Dialogs
{
    /// <summary>
    /// Shows Metro dialogs over a window.
    /// </summary>
    public static class DialogManager
    {
        /// <summary>
        /// Shows a progress dialog with title and message over window.
        /// </summary>
        public static Task<ProgressDialogController> ShowProgressAsync(MetroWindow window, string title, string message, bool isCancelable, MetroDialogSettings settings)
        {
            ProgressBar bar = new ProgressBar { Height = 16, Margin = new Thickness(0, 12, 0, 0) };
            StackPanel panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = message });
            panel.Children.Add(bar);
            Window dialog = new Window { Title = title, Content = panel, Owner = window, Width = 360, SizeToContent = SizeToContent.Height, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            dialog.Show();
            return Task.FromResult(new ProgressDialogController(dialog, bar));
        }
    }
}
