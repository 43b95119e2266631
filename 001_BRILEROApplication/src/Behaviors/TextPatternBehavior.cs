/*
 * Filters key presses in a text box. Digit keys pass only when AllowInt is set, and Tab and Return
 * always pass. Every other key is marked handled. The KeyDown handler is hooked on attach and
 * unhooked on detach.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace BRILERO.Application.Behaviors
{
    public class TextPatternBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Defaults to false, so unless XAML sets it every key except Tab and Return is marked
        /// handled, including Backspace, Delete and the arrow keys.
        /// </summary>
        public static readonly DependencyProperty AllowIntProperty =
         DependencyProperty.Register(
            nameof(AllowInt),
            typeof(bool),
            typeof(TextPatternBehavior),
            new PropertyMetadata(false));

        public bool AllowInt
        {
            get { return (bool)GetValue(AllowIntProperty); }
            set { SetValue(AllowIntProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.KeyDown += AssociatedObjectKeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.KeyDown -= AssociatedObjectKeyDown;
        }

        private void AssociatedObjectKeyDown(object sender, KeyEventArgs e)
        {
            // Top-row digits and the numeric keypad both count, e.g. Key.D5 is valid with AllowInt
            // true and rejected with it false. Modifier keys are not checked, so Shift plus a
            // digit key still counts as a digit key.
            bool valid = AllowInt && ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                            || (e.Key >= Key.D0 && e.Key <= Key.D9));
            if (e.Key == Key.Tab || e.Key == Key.Return)
                valid = true;

            if (!valid)
                e.Handled = true;
        }
    }
}
