// Stand-in for Bots.TestBench.Metro.Controls.Dialogs.ProgressDialogController.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Bots.TestBench.Metro.Controls.Dialogs
{
    /// <summary>
    /// Controls a shown progress dialog.
    /// </summary>
    public class ProgressDialogController
    {
        private readonly Window dialog;
        private readonly ProgressBar bar;

        internal ProgressDialogController(Window dialog, ProgressBar bar)
        {
            this.dialog = dialog;
            this.bar = bar;
        }

        /// <summary>
        /// Shows the progress as running without a value.
        /// </summary>
        public void SetIndeterminate()
        {
            dialog.Dispatcher.Invoke(() => bar.IsIndeterminate = true);
        }

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        public Task CloseAsync()
        {
            return dialog.Dispatcher.InvokeAsync(dialog.Close).Task;
        }
    }
}
