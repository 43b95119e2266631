// Stand-in for System.Windows.Interactivity.TriggerAction<T>.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// An action a trigger invokes on its element.
    /// </summary>
    public abstract class TriggerAction<T> : Freezable, IAttachedObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        DependencyObject IAttachedObject.AssociatedObject { get { return AssociatedObject; } }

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

        /// <summary>
        /// Called by the trigger.
        /// </summary>
        public void CallInvoke(object parameter)
        {
            // Invokes with no IsEnabled check here; the library skips disabled actions.
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);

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
