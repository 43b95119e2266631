// Stand-in for Bots.TestBench.Metro.Controls.MetroWindow (a MahApps-like window; plain WPF here).
using System.Windows;

namespace Bots.TestBench.Metro.Controls
{
    /// <summary>
    /// The terminal's window type, host of the progress dialogs.
    /// </summary>
    public class MetroWindow : Window
    {
    }
}
