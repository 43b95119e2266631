using System.Collections.ObjectModel;

namespace BRILERO.Application.Transitions
{
    /// <summary>
    /// Holds one shared strategy and presenter for the whole application.
    /// </summary>
    public static class TransitionManager
    {
        /// <summary>
        /// The available strategies.
        /// </summary>
        private static Collection<ITransitionStrategy> _availableStrategies;

        /// <summary>
        /// The current strategy.
        /// </summary>
        private static ITransitionStrategy _currentStrategy;

        /// <summary>
        /// The presenter.
        /// </summary>
        private static TransitionPresenter _presenter;

        /// <summary>
        /// Initializes static members of the <see cref="TransitionManager"/> class.
        /// </summary>
        static TransitionManager()
        {
            _availableStrategies = new Collection<ITransitionStrategy>();
            _availableStrategies.Add(new NoneTransitionStrategy());
            _availableStrategies.Add(new CubeTransitionStrategy());

            // Cube is the default, at index 1 after None.
            CurrentStrategy = _availableStrategies[1];
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private static void Initialize()
        {
            // Runs only once both the presenter and the strategy exist, so they can be assigned in
            // either order.
            if (Presenter != null && CurrentStrategy != null)
            {
                CurrentStrategy.Initialize(Presenter);
            }
        }

        /// <summary>
        /// Gets the available strategies.
        /// </summary>
        /// <value>The available strategies.</value>
        public static Collection<ITransitionStrategy> AvailableStrategies
        {
            get { return _availableStrategies; }
        }

        /// <summary>
        /// Gets or sets the current strategy.
        /// </summary>
        /// <value>The current strategy.</value>
        public static ITransitionStrategy CurrentStrategy
        {
            get { return _currentStrategy; }
            set
            {
                if (value != null && _currentStrategy != null)
                {
                    // Carries the shown view over to the new strategy, so the next switch starts
                    // from what is on screen.
                    value.CurrentTarget = _currentStrategy.CurrentTarget;
                }

                _currentStrategy = value;
                // Re-initializing lets the new strategy install its own Transition on the
                // presenter.
                Initialize();
            }
        }

        /// <summary>
        /// Gets or sets the presenter.
        /// </summary>
        /// <value>The presenter.</value>
        public static TransitionPresenter Presenter
        {
            get { return _presenter; }
            set
            {
                _presenter = value;
                // Lets the current strategy install its Transition on the new presenter.
                Initialize();
            }
        }
    }
}
