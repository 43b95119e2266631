/*
 * Contract for a transition between screens. It is initialized with a TransitionPresenter, applies
 * a transition to a target element in an optional direction returning a bool, and exposes its
 * current target and presenter.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BRILERO.Application.Transitions
{
    public interface ITransitionStrategy
    {
        Boolean ApplyTransition(FrameworkElement target, Direction? direction);
        void Initialize(TransitionPresenter transPresenter);
        FrameworkElement CurrentTarget { get; set; }
        TransitionPresenter Presenter { get;  }
    }        
}
