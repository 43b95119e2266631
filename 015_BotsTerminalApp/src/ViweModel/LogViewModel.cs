/*
 * Exported view model for the log view; it only receives an imported UI visualizer and has no
 * state or commands of its own.
 */
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.Windows;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("LogViewModel")]
    public class LogViewModel : TestBench.MVVM.Windows.Mvvm.ViewModel
    {
        [Import]
        IUIVisualizer _uiVisualizer = null;


        public LogViewModel()
        {
        }
    }
}
