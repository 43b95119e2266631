namespace BRILERO.Application.Transitions
{
    /// <summary>
    /// Implements the none transition strategy - children are simply shown.
    /// </summary>
    internal class NoneTransitionStrategy : TransitionStrategyBase
    {
        /// <summary>
        /// From interface design. Initializes the transition strategy.
        /// Sets no transition to presenter.
        /// </summary>
        /// <param name="transPresenter">The trans presenter.</param>
        public override void Initialize(TransitionPresenter transPresenter)
        {
            base.Initialize(transPresenter);

            // A null Transition makes the presenter switch children at once, with no animation.
            Presenter.Transition = null;
        }
    }
}
