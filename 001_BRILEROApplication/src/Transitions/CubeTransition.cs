/*
 * Builds a cube-turn transition from pictures of the previous and next views. Setup makes two
 * rectangles filled with the two brushes and hands them to Owner. Each face is scaled along the
 * axis that Rotation picks, about an edge chosen as its transform origin. PrepareStoryboard then
 * shrinks the previous face from 1 to 0 and grows the next one from 0 to 1 over 800 ms with sine
 * easing. Setup must run before PrepareStoryboard, because the animations target the stored faces.
 * Rotation must not change between the two calls, since both read IsHorizontal to choose ScaleX or
 * ScaleY.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace BRILERO.Application.Transitions
{
    /// <summary>
    /// Turns a cube in the Rotation direction: the previous face folds away to one edge while the
    /// next face unfolds from the opposite edge.
    /// </summary>
    public class CubeTransition : Transition
    {
        #region Fields

        private static readonly Duration TurnDuration = new Duration(TimeSpan.FromMilliseconds(800));
        private Rectangle _prevFace;
        private Rectangle _nextFace;

        #endregion

        /// <summary>
        /// Direction the faces move in.
        /// </summary>
        public Direction Rotation { get; set; }

        #region Overrides

        public override void Setup(Brush prevBrush, Brush nextBrush)
        {
            // The previous face leaves toward the edge the content moves to; the next face comes
            // from the opposite edge.
            Point leave, enter;
            // Origins are fractions of the face. For LeftToRight the previous face collapses onto
            // its right edge (1, 0.5) while the next face opens from its left edge (0, 0.5). Every
            // value not listed, such as BottomToTop, takes the vertical top and bottom pair.
            switch (Rotation)
            {
                case Direction.LeftToRight:
                    leave = new Point(1, 0.5);
                    enter = new Point(0, 0.5);
                    break;
                case Direction.RightToLeft:
                    leave = new Point(0, 0.5);
                    enter = new Point(1, 0.5);
                    break;
                case Direction.TopToBottom:
                    leave = new Point(0.5, 1);
                    enter = new Point(0.5, 0);
                    break;
                default:
                    leave = new Point(0.5, 0);
                    enter = new Point(0.5, 1);
                    break;
            }
            // Each starting scale equals the animation's from value, so the next face stays
            // collapsed and unseen until the storyboard starts.
            _prevFace = CreateFace(prevBrush, leave, 1);
            _nextFace = CreateFace(nextBrush, enter, 0);
            Owner.AddTransitionElement(_prevFace);
            Owner.AddTransitionElement(_nextFace);
        }

        public override Storyboard PrepareStoryboard()
        {
            var storyboard = new Storyboard();
            storyboard.Children.Add(CreateAnimation(_prevFace, 1, 0));
            storyboard.Children.Add(CreateAnimation(_nextFace, 0, 1));
            return storyboard;
        }

        public override void Cleanup()
        {
            // After this the storyboard has no faces to target until Setup runs again.
            _prevFace = null;
            _nextFace = null;
        }

        #endregion

        #region Private methods

        private bool IsHorizontal
        {
            get { return Rotation == Direction.LeftToRight || Rotation == Direction.RightToLeft; }
        }

        /// <summary>
        /// Only the axis of Rotation is scaled; the other stays at 1, so the face folds like a cube
        /// side rather than shrinking to a point.
        /// </summary>
        private Rectangle CreateFace(Brush brush, Point origin, double scale)
        {
            return new Rectangle
            {
                Fill = brush,
                RenderTransformOrigin = origin,
                RenderTransform = IsHorizontal ? new ScaleTransform(scale, 1) : new ScaleTransform(1, scale)
            };
        }

        private DoubleAnimation CreateAnimation(Rectangle face, double from, double to)
        {
            var animation = new DoubleAnimation(from, to, TurnDuration) { EasingFunction = new SineEase() };
            Storyboard.SetTarget(animation, face);
            // "(0).(1)" walks RenderTransform and then the ScaleTransform's ScaleX or ScaleY. This
            // only resolves because CreateFace set a ScaleTransform as the RenderTransform.
            Storyboard.SetTargetProperty(animation, new PropertyPath("(0).(1)", UIElement.RenderTransformProperty,
                IsHorizontal ? ScaleTransform.ScaleXProperty : ScaleTransform.ScaleYProperty));
            return animation;
        }

        #endregion
    }
}
