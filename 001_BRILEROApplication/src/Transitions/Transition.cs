using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BRILERO.Application.Transitions
{
    /// <summary>
    /// An animation from the picture of the previous view to the picture of the next one, played
    /// by a TransitionPresenter on elements it adds to the presenter.
    /// </summary>
    public abstract class Transition
    {
        /// <summary>
        /// The presenter playing the transition; set before Setup.
        /// </summary>
        public TransitionPresenter Owner { get; set; }

        /// <summary>
        /// Creates the transition's elements from the two pictures.
        /// </summary>
        public abstract void Setup(Brush prevBrush, Brush nextBrush);

        /// <summary>
        /// The animation of the elements.
        /// </summary>
        public abstract Storyboard PrepareStoryboard();

        /// <summary>
        /// Releases the elements after the animation.
        /// </summary>
        public abstract void Cleanup();
    }
}
