// Stand-in for System.Windows.Interactivity.Interaction: the attached Behaviors and Triggers lists.
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(AttachedCollection), typeof(Interaction), null);

        public static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(AttachedCollection), typeof(Interaction), null);

        public static AttachedCollection GetBehaviors(DependencyObject obj)
        {
            return Get(obj, BehaviorsProperty);
        }

        public static AttachedCollection GetTriggers(DependencyObject obj)
        {
            return Get(obj, TriggersProperty);
        }

        private static AttachedCollection Get(DependencyObject obj, DependencyProperty property)
        {
            var collection = (AttachedCollection)obj.GetValue(property);
            if (collection == null)
            {
                collection = new AttachedCollection(obj);
                obj.SetValue(property, collection);
            }
            return collection;
        }
    }

    /// <summary>
    /// Attaches each item added to the owner element. A freezable collection held in a property of
    /// the element, so its items' bindings see the element's DataContext.
    /// </summary>
    public class AttachedCollection : FreezableCollection<Freezable>
    {
        private readonly DependencyObject _owner;

        public AttachedCollection(DependencyObject owner)
        {
            _owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_owner == null)
            {
                return;
            }
            if (e.NewItems != null)
            {
                foreach (IAttachedObject item in e.NewItems)
                {
                    item.Attach(_owner);
                }
            }
            // Clear raises a Reset without OldItems, so cleared items stay attached here; the
            // library's collections detach them.
            if (e.OldItems != null)
            {
                foreach (IAttachedObject item in e.OldItems)
                {
                    item.Detach();
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new AttachedCollection(null);
        }
    }
}
