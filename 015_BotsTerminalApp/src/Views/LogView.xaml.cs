using System.IO;
using System.Windows;
using Xmas11.Tool;

namespace Bots.Terminal.App.Views
{
    /// <summary>
    /// Shows today's log (LogViewModel).
    /// </summary>
    public partial class LogView : Window
    {
        /// <summary>
        /// Creates the window with the log's text.
        /// </summary>
        public LogView()
        {
            InitializeComponent();
            LogText.Text = File.Exists(LogClass.LogFile) ? File.ReadAllText(LogClass.LogFile) : string.Empty;
        }
    }
}
