/*
 * Runs a bound ICommand when a chosen key is released on the attached element. OnAttached
 * subscribes a KeyUp handler and OnDetaching removes it. The handler checks the key and modifiers,
 * then asks the command whether it can run with CommandParameter. All four settings are dependency
 * properties, so XAML can bind them.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace BRILERO.Application.Triggers
{
    public class KeyToCommandAction : TriggerAction<FrameworkElement>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command",
                                        typeof(ICommand),
                                        typeof(KeyToCommandAction),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter",
                                        typeof(object),
                                        typeof(KeyToCommandAction),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.Register("Key",
                                        typeof(Key),
                                        typeof(KeyToCommandAction),
                                        new PropertyMetadata(Key.None));

        public static readonly DependencyProperty ModifierKeysProperty =
            DependencyProperty.Register("ModifierKeys", typeof(ModifierKeys), typeof(KeyToCommandAction),
                                        new PropertyMetadata(ModifierKeys.None));

        public ICommand Command
        {
            get { return (ICommand) GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public Key Key
        {
            get { return (Key) GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        public ModifierKeys ModifierKeys
        {
            get { return (ModifierKeys) GetValue(ModifierKeysProperty); }
            set { SetValue(ModifierKeysProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // Key is read only here: if it is still Key.None at attach time, no handler is added,
            // even if Key is set later. Passing true makes the handler also run for KeyUp events
            // already marked handled.
            if (AssociatedObject != null && Key != Key.None)
            {
                AssociatedObject.AddHandler(UIElement.KeyUpEvent, new KeyEventHandler(element_KeyUp), true);
            }
        }

        protected override void OnDetaching()
        {
            // Removes the handler added in OnAttached. If none was added, this call has no effect.
            AssociatedObject.RemoveHandler(UIElement.KeyUpEvent, new KeyEventHandler(element_KeyUp));
            base.OnDetaching();
        }

        /// <summary>
        /// Firing through the trigger does nothing; the command runs only from the KeyUp handler.
        /// </summary>
        protected override void Invoke(object parameter)
        {
        }

        private void element_KeyUp(object sender, KeyEventArgs e)
        {
            // Modifiers must match exactly. With ModifierKeys set to Control, Ctrl+Shift+key does
            // not fire.
            if (e.Key == Key && Keyboard.Modifiers == ModifierKeys)
            {
                if (Command.CanExecute(CommandParameter))
                {
                    Command.Execute(CommandParameter);
                }
            }
        }
    }
}
