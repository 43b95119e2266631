/*
 * Collects a yes, no or close answer as the dialog result. Yes gives true and no gives false; the
 * close button sets null and closes explicitly. Dragging with the left button anywhere on the
 * window moves it.
 */
using System.Windows;
using System.Windows.Input;

namespace BRILERO.Application.Views
{
    /// <summary>
    /// Interaction logic for StopConfirmationWindow.xaml
    /// </summary>
    public partial class StopConfirmationWindow : Window
    {
        public StopConfirmationWindow()
        {
            InitializeComponent();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = null;
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        { 
            this.DragMove();
        }

        private void YesClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void NoClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
