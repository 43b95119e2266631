// Stand-in for System.Windows.Interactivity.Behavior<T>.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// Logic attached to one element.
    /// </summary>
    public abstract class Behavior<T> : Freezable, IAttachedObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        DependencyObject IAttachedObject.AssociatedObject { get { return AssociatedObject; } }

        /// <summary>
        /// Attaching to a second element replaces the first here; the library throws
        /// InvalidOperationException.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
