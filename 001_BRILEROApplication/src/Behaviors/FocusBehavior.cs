/*
 * Gives a framework element keyboard focus each time it raises Loaded, by passing the work to the
 * deferred focus extension rather than focusing on the spot.
 */
using BRILERO.Application.Extensions;
using System.Windows;
using System.Windows.Interactivity;

namespace BRILERO.Application.Behaviors
{
    public class FocusBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObjectLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // The handler is removed on detach, so a detached behavior no longer moves focus when
            // the element loads again.
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
        }

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.DelayedFocus();
        }
    }
}
