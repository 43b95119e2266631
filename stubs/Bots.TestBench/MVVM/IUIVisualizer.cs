// Stand-in for Bots.TestBench.MVVM's IUIVisualizer: opens dialogs by key.
namespace Bots.TestBench.MVVM.Windows.Interfaces
{
    /// <summary>
    /// Shows the dialog registered under a key.
    /// </summary>
    public interface IUIVisualizer
    {
        /// <summary>
        /// Shows the dialog registered under key with view model vm; returns its dialog result.
        /// </summary>
        bool? ShowDialog(string key, object vm);
    }
}
