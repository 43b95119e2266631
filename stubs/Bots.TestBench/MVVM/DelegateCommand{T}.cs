// Stand-in for Bots.TestBench.MVVM's DelegateCommand<T>.
using System;
using System.Windows.Input;
using Bots.TestBench.MVVM.Windows.Interfaces;

namespace Bots.TestBench.MVVM.Windows.Mvvm
{
    /// <summary>
    /// Command running an action on its parameter, enabled by an optional check on it.
    /// </summary>
    public class DelegateCommand<T> : IDelegateCommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        /// <summary>
        /// A command that is always enabled.
        /// </summary>
        public DelegateCommand(Action<T> execute) : this(execute, null)
        {
        }

        /// <summary>
        /// A command enabled while canExecute returns true for the parameter.
        /// </summary>
        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Raised when the enabled state may have changed.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// True when the command may run with the parameter.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute((T)parameter);
        }

        /// <summary>
        /// Runs the action with the parameter.
        /// </summary>
        public void Execute(object parameter)
        {
            execute((T)parameter);
        }
    }
}
