// Stand-in for System.Windows.Interactivity.Interaction: the attached Behaviors and Triggers lists.
using System.Collections.ObjectModel;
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
    /// Attaches each item added to the owner element.
    /// </summary>
    public class AttachedCollection : ObservableCollection<IAttachedObject>
    {
        private readonly DependencyObject _owner;

        public AttachedCollection(DependencyObject owner)
        {
            _owner = owner;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            if (e.NewItems != null)
            {
                foreach (IAttachedObject item in e.NewItems)
                {
                    item.Attach(_owner);
                }
            }
            if (e.OldItems != null)
            {
                foreach (IAttachedObject item in e.OldItems)
                {
                    item.Detach();
                }
            }
        }
    }
}
