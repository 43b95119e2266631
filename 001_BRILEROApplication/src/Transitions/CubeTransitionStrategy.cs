/*
 * Drives the cube transition of a TransitionPresenter. Initialize installs a CubeTransition on the
 * presenter. ApplyTransition sets that transition's rotation, then hands off to the base strategy,
 * which asks the presenter to animate from the current target to the new one. The rotation comes
 * from an explicit direction if one is given; otherwise it comes from comparing the numeric Tags
 * of the two elements.
 */
using System.Windows;

namespace BRILERO.Application.Transitions
{
    /// <summary>
    /// Strategy implementing Cube transition functionality.
    /// </summary>
    internal class CubeTransitionStrategy : TransitionStrategyBase
    {
        #region Override

        /// <summary>
        /// Applies the transition.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="direction">The direction.</param>
        /// <returns></returns>
        public override bool ApplyTransition(FrameworkElement target, Direction? direction)
        {
            if (target != CurrentTarget)
            {
                // On the first call, the target becomes current, so the Tags compare equal. The
                // base call then returns false, because target already equals CurrentTarget.
                if (CurrentTarget == null)
                {
                    CurrentTarget = target;
                }

                // This relies on Initialize having installed a CubeTransition on the presenter.
                var cubeTransition = Presenter.Transition as CubeTransition;

                if (direction != null)
                {
                    cubeTransition.Rotation = direction.Value;
                    return base.ApplyTransition(target, direction);
                }

                // Both Tags must hold integer text. Example: going from Tag 1 to Tag 3 gives
                // BottomToTop, and from 3 to 1 gives TopToBottom.
                var currentId = int.Parse(CurrentTarget.Tag.ToString());
                var targetId = int.Parse(target.Tag.ToString());

                if (targetId > currentId)
                {
                    cubeTransition.Rotation = Direction.BottomToTop;
                }
                else if (targetId == currentId)
                {
                    cubeTransition.Rotation = Direction.LeftToRight;
                }
                else if (targetId < currentId)
                {
                    cubeTransition.Rotation = Direction.TopToBottom;
                }

                return base.ApplyTransition(target, direction);
            }

            return false;
        }

        /// <summary>
        /// From interface design. Initializes the transition strategy.
        /// (Sets the cube transition as current transition).
        /// </summary>
        /// <param name="transPresenter">The trans presenter.</param>
        public override void Initialize(TransitionPresenter transPresenter)
        {
            base.Initialize(transPresenter);

            Presenter.Transition = new CubeTransition();
        }

        #endregion
    }
}
