/*
 * Code-behind for the packages view: one Click handler is shared by the browse buttons. It opens a
 * file dialog filtered for transforms or packages, formats the result as "[size] path", and stores
 * it in the MainViewModel property that the button's Name selects.
 */
using System.Windows;
using System.Windows.Controls;
using BRILERO.Application.Helpers;
using BRILERO.Application.ViewModels;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for PackagesView.xaml
    /// </summary>
    public partial class PackagesView : UserControl
    {
        public PackagesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Picks a package or transform file; the view model takes it as "[size] path".
        /// </summary>
        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            var name = ((Button)sender).Name;
            // The prefix test matches both "browseTransform" and any name that extends it, such as
            // "browseTransform64", so both get the .mst filter.
            var isTransform = name.StartsWith("browseTransform");
            string size;
            var path = DialogHelper.Instance.OpenFileDialog(isTransform ? "Transforms (*.mst)|*.mst" : "Packages (*.msi;*.exe)|*.msi;*.exe", out size);
            // A null path means no file was picked, and the view model is left unchanged.
            if (path == null)
            {
                return;
            }
            var value = string.Format("[{0}] {1}", size, path);
            // DataContext must be a MainViewModel, or this cast throws.
            var viewModel = (MainViewModel)DataContext;
            switch (name)
            {
                case "browsePackage":
                    viewModel.Package = value;
                    break;
                case "browsePackage64":
                    viewModel.Package64 = value;
                    break;
                case "browseTransform":
                    viewModel.Transform = value;
                    break;
                // Any name not listed above, including a 64-bit transform button, lands here.
                default:
                    viewModel.Transform64 = value;
                    break;
            }
        }
    }
}
