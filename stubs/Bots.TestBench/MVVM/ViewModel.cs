// Stand-in for Bots.TestBench.MVVM's ViewModel: the window view model, composed on creation so that its
// [Import] fields (IUIVisualizer) are set even when it is made with new.
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;

namespace Bots.TestBench.MVVM.Windows.Mvvm
{
    /// <summary>
    /// View model of a window or dialog.
    /// </summary>
    public class ViewModel : SimpleViewModel
    {
        private static readonly CompositionContainer Container = new CompositionContainer(new TypeCatalog(typeof(UIVisualizer)));

        /// <summary>
        /// Satisfies the view model's imports.
        /// </summary>
        public ViewModel()
        {
            Container.SatisfyImportsOnce(this);
        }

        /// <summary>
        /// The window showing this view model.
        /// </summary>
        public Window BindingWin { get; set; }

        /// <summary>
        /// Raised when the view model asks its window to close with a dialog result.
        /// </summary>
        public event Action<bool?> CloseRequest;

        /// <summary>
        /// Asks the window to close with the given result.
        /// </summary>
        protected void RaiseCloseRequest(bool? result)
        {
            CloseRequest?.Invoke(result);
        }
    }
}
