/*
 * Queues UI actions on the element's own dispatcher at Render priority, so each call returns at
 * once and the action runs later on the UI thread.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace BRILERO.Application.Extensions
{
    public static class DelayedOperations
    {
        public static void DelayedFocus(this System.Windows.UIElement uiElement)
        {
            uiElement.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                // An element that can't take focus is skipped without error. Both logical and
                // keyboard focus are set, and a text box also gets its caret moved to the end,
                // e.g. for text "abc" the caret index becomes 3.
                if (uiElement.Focusable)
                {
                    uiElement.Focus();
                    Keyboard.Focus(uiElement);
                    if (uiElement is TextBox)
                    {
                        var textBox = uiElement as TextBox;
                        textBox.CaretIndex = textBox.Text.Length;
                    }
                }
            }));
        }

        /// <summary>
        /// IsChecked is set later on the dispatcher, and null is the indeterminate state of a
        /// three-state toggle.
        /// </summary>
        public static void DelayedToggle(this System.Windows.Controls.Primitives.ToggleButton uiElement, bool? value)
        {
            uiElement.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                uiElement.IsChecked = value;
            }));
        }
    }    
}
