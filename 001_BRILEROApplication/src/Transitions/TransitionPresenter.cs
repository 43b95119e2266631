using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BRILERO.Application.Transitions
{
    /// <summary>
    /// TransitionPresenter element.
    /// </summary>
    public class TransitionPresenter : ItemsControl
    {
        #region Fields

        /// <summary>
        /// Children container for shown items.
        /// </summary>
        private Grid _childContainer;
        
        /// <summary>
        /// Currently shown child.
        /// </summary>
        private FrameworkElement _nextChild;
        
        /// <summary>
        /// Previous child (when transition has ended).
        /// </summary>
        private FrameworkElement _prevChild;

        /// <summary>
        /// Indicates whether transition animation is playing.
        /// </summary>
        private bool _isPlaying;

        /// <summary>
        /// Transition property (typed Transition).
        /// </summary>
        public static readonly DependencyProperty TransitionProperty;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the transition.
        /// </summary>
        /// <value>The transition.</value>
        public Transition Transition
        {
            // A null value means children switch without animation.
            get { return (Transition)GetValue(TransitionProperty); }
            set { SetValue(TransitionProperty, value); }
        }

        /// <summary>
        /// Gets the transition container.
        /// </summary>
        /// <value>The transition container.</value>
        internal Grid TransitionContainer { get; private set; }

        /// <summary>
        /// Gets or sets the rest duration.
        /// </summary>
        /// <value>The rest duration.</value>
        public Duration RestDuration { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [transition completed].
        /// </summary>
        public event EventHandler TransitionCompleted;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes static members of the <see cref="TransitionPresenter"/> class.
        /// </summary>
        static TransitionPresenter()
        {
            // Picks up the default style, whose template has to supply the two named PART grids.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TransitionPresenter),
                new FrameworkPropertyMetadata(typeof(TransitionPresenter)));

            TransitionProperty = DependencyProperty.Register("Transition", typeof(Transition), typeof(TransitionPresenter),
                new PropertyMetadata(null));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransitionPresenter"/> class.
        /// </summary>
        public TransitionPresenter()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Applies the transition.
        /// </summary>
        /// <param name="prevChild">The prev child.</param>
        /// <param name="nextChild">The next child.</param>
        /// <returns></returns>
        public bool ApplyTransition(FrameworkElement prevChild, FrameworkElement nextChild)
        {
            // Only one animation at a time. A request made during playback is refused, not queued.
            if (_isPlaying)
            {
                return false;
            }

            // Set current children.
            _prevChild = prevChild;
            // prevChild is dereferenced below, so it must not be null.
            _nextChild = nextChild;

            // Set visibility.
            _prevChild.Visibility = Transition == null ? Visibility.Collapsed : Visibility.Visible;
            // When a Transition is set, the previous child stays visible so its brush can still
            // capture it.
            _nextChild.Visibility = Visibility.Visible;

            // Means standard behavior - even without of Transition.
            if (Transition == null)
            {
                // With no Transition the switch is complete here, and TransitionCompleted is not
                // raised.
                return true;
            }

            // Switch to Transition mode.
            SwitchToTransitionMode(true);

            // Prepare transition.
            Transition.Owner = this;
            // Owner is set before Setup so the transition can add its elements through
            // AddTransitionElement.
            Transition.Setup(CreateBrush(_prevChild), CreateBrush(_nextChild));
            // Both brushes are built before any animation starts, while both children are still
            // visible.
            Storyboard sb = Transition.PrepareStoryboard();

            // Play animation.
            PlayStoryboard(sb);

            return true;
        }

        /// <summary>
        /// Adds the transition element.
        /// </summary>
        /// <param name="elt">The element.</param>
        public void AddTransitionElement(FrameworkElement elt)
        {
            // Needs OnApplyTemplate to have found PART_TransitionElementsContainer.
            TransitionContainer.Children.Add(elt);
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // If either named part is missing from the template, the field is null.
            _childContainer = GetTemplateChild("PART_ChildrenContainer") as Grid;
            TransitionContainer = GetTemplateChild("PART_TransitionElementsContainer") as Grid;

            // Runs after the part lookups, so both fields are set before the base class handles
            // the template.
            base.OnApplyTemplate();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Plays the storyboard.
        /// </summary>
        /// <param name="sb">The sb.</param>
        private void PlayStoryboard(Storyboard sb)
        {
            // The handler removes itself so a reused storyboard does not call FinishTransition
            // twice.
            EventHandler handler = null;
            handler = (a, b) =>
                          {
                              sb.Completed -= handler;

                              FinishTransition();
                          };
            sb.Completed += handler;
            // Animation targets are resolved against the transition container, which holds the
            // transition's elements.
            sb.Begin(TransitionContainer);
        }

        /// <summary>
        /// Switches to transition mode.
        /// </summary>
        /// <param name="isTransition">if set to <c>true</c> [is transition].</param>
        private void SwitchToTransitionMode(bool isTransition)
        {
            if (isTransition)
            {
                TransitionContainer.Visibility = Visibility.Visible;
                // Hidden, not Collapsed, keeps the children laid out so their sizes stay valid for
                // the brushes.
                _childContainer.Visibility = Visibility.Hidden;
            }
            else
            {
                TransitionContainer.Visibility = Visibility.Hidden;
                _childContainer.Visibility = Visibility.Visible;
            }

            // This flag is the lock that ApplyTransition checks, and it is released only when the
            // animation finishes.
            _isPlaying = isTransition;
        }

        /// <summary>
        /// Creates the brush for specified element.
        /// </summary>
        /// <param name="elt">The element.</param>
        /// <returns></returns>
        private static Brush CreateBrush(FrameworkElement elt)
        {
            // The viewbox is in absolute units of the element's laid-out size, so the brush shows
            // it at its rendered size.
            return new VisualBrush(elt)
                       {
                           Viewbox = new Rect(0, 0, elt.ActualWidth, elt.ActualHeight),
                           ViewboxUnits = BrushMappingMode.Absolute,
                       };
        }

        /// <summary>
        /// Changes the children z index value to get an order appropriate to the transition.
        /// </summary>
        private void ChangeChildrenStackOrder()
        {
            // The new child goes on top of all its siblings.
            Panel.SetZIndex(_nextChild, 1);

            foreach (UIElement elt in _childContainer.Children)
            {
                if (elt != _nextChild)
                {
                    Panel.SetZIndex(elt, 0);
                    // To avoid margin effects for children (like in Panel behavior).
                    elt.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Finishes the transition.
        /// </summary>
        public void FinishTransition()
        {
            // Transition elements are torn down before the children are restacked.
            Transition.Cleanup();
            TransitionContainer.Children.Clear();

            ChangeChildrenStackOrder();
            // The lock is released before listeners are told, so a TransitionCompleted handler can
            // start the next switch.
            SwitchToTransitionMode(false);

            NotifyTransitionCompleted();
        }

        /// <summary>
        /// Notifies the transition completed.
        /// </summary>
        private void NotifyTransitionCompleted()
        {
            if (TransitionCompleted != null)
            {
                // Raised with null event arguments.
                TransitionCompleted(this, null);
            }
        }

        /// <summary>
        /// Gets the item at a specified index.
        /// </summary>
        /// <param name="currentIndex">Index of the search.</param>
        /// <returns></returns>
        private FrameworkElement GetItem(int currentIndex)
        {
            // Returns null when no container has been generated for that index.
            var item = ItemContainerGenerator.ContainerFromIndex(currentIndex) as FrameworkElement;

            return item;
        }

        #endregion
    }
}
