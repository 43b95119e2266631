// Stand-in for System.Windows.Interactivity.EventTrigger: invokes its actions when the element raises
// the named event.
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    [ContentProperty("Actions")]
    public class EventTrigger : Freezable, IAttachedObject
    {
        private static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register("Actions", typeof(FreezableCollection<Freezable>), typeof(EventTrigger), null);

        public EventTrigger()
        {
            SetValue(ActionsProperty, new FreezableCollection<Freezable>());
        }

        /// <summary>
        /// Defaults to null here, unlike the library's "Loaded"; Attach then fails in GetEvent.
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// Held in a property, so the actions' bindings see the element's DataContext.
        /// </summary>
        public FreezableCollection<Freezable> Actions
        {
            get { return (FreezableCollection<Freezable>)GetValue(ActionsProperty); }
        }

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            foreach (IAttachedObject action in Actions)
            {
                action.Attach(dependencyObject);
            }
            var eventInfo = dependencyObject.GetType().GetEvent(EventName);
            var handler = GetType().GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            eventInfo.AddEventHandler(dependencyObject, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, handler));
        }

        /// <summary>
        /// Detach leaves the event handler subscribed here, unlike the library, which removes it.
        /// </summary>
        public void Detach()
        {
            foreach (IAttachedObject action in Actions)
            {
                action.Detach();
            }
            AssociatedObject = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (var action in Actions)
            {
                action.GetType().GetMethod("CallInvoke").Invoke(action, new object[] { e });
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventTrigger();
        }
    }
}
