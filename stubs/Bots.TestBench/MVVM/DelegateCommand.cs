// Stand-in for Bots.TestBench.MVVM's DelegateCommand.
using System;
using System.Windows.Input;
using Bots.TestBench.MVVM.Windows.Interfaces;

namespace Bots.TestBench.MVVM.Windows.Mvvm
{
    /// <summary>
    /// Command running an action, enabled by an optional check re-queried by the CommandManager.
    /// </summary>
    public class DelegateCommand : IDelegateCommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        /// <summary>
        /// A command that is always enabled.
        /// </summary>
        public DelegateCommand(Action execute) : this(execute, null)
        {
        }

        /// <summary>
        /// A command enabled while canExecute returns true.
        /// </summary>
        public DelegateCommand(Action execute, Func<bool> canExecute)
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
        /// True when the command may run.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute();
        }

        /// <summary>
        /// Runs the action.
        /// </summary>
        public void Execute(object parameter)
        {
            execute();
        }
    }
}
