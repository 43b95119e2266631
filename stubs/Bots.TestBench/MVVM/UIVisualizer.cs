// Stand-in for Bots.TestBench.MVVM's UIVisualizer service: the window type of each dialog key is registered
// by the program at start.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Bots.TestBench.MVVM.Windows.Interfaces;

namespace Bots.TestBench.MVVM.Windows.Mvvm
{
    /// <summary>
    /// Opens the dialog window registered for a key, bound to the given view model.
    /// </summary>
    [Export(typeof(IUIVisualizer))]
    public class UIVisualizer : IUIVisualizer
    {
        private static readonly Dictionary<string, Type> Views = new Dictionary<string, Type>();

        /// <summary>
        /// Registers the window type shown for key.
        /// </summary>
        public static void Register(string key, Type windowType)
        {
            Views[key] = windowType;
        }

        /// <summary>
        /// Shows the window of key modally over the active window.
        /// </summary>
        public bool? ShowDialog(string key, object vm)
        {
            Window win = (Window)Activator.CreateInstance(Views[key]);
            win.DataContext = vm;
            win.Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            ViewModel viewModel = vm as ViewModel;
            if (viewModel != null)
            {
                viewModel.BindingWin = win;
                viewModel.CloseRequest += result => win.DialogResult = result;
            }
            return win.ShowDialog();
        }
    }
}
