using System.Windows;

namespace BRILERO.Application.Transitions
{
    /// <summary>
    /// Base class for transition strategy, implementing ITransitionStrategy.
    /// </summary>
    public abstract class TransitionStrategyBase : ITransitionStrategy
    {
        #region ITransitionStrategy Members

        /// <summary>
        /// Gets or sets the current target.
        /// </summary>
        public FrameworkElement CurrentTarget { get; set; }

        /// <summary>
        /// Gets the presenter.
        /// </summary>
        public TransitionPresenter Presenter { get; protected set; }

        #endregion

        #region ITransitionStrategy Members

        /// <summary>
        /// Initializes the specified trans presenter.
        /// </summary>
        /// <param name="transPresenter">The trans presenter.</param>
        public virtual void Initialize(TransitionPresenter transPresenter)
        {
            // Every override must call this first, because the presenter is stored here before
            // they use it.
            Presenter = transPresenter;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Applies the transition (default, simple show).
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="direction">The direction.</param>
        /// <returns></returns>
        public virtual bool ApplyTransition(FrameworkElement target, Direction? direction)
        {
            // Asking for the view that is already current does nothing and returns false.
            if (target != CurrentTarget)
            {
                // The presenter returns false while an animation is still playing. CurrentTarget
                // then stays unchanged, so the caller can retry.
                if (Presenter.ApplyTransition(CurrentTarget, target))
                {
                    CurrentTarget = target;

                    return true;
                }

                return false;
            }

            return false;
        }

        #endregion
    }
}
