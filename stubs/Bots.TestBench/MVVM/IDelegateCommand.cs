// Stand-in for Bots.TestBench.MVVM's IDelegateCommand.
using System.Windows.Input;

namespace Bots.TestBench.MVVM.Windows.Interfaces
{
    /// <summary>
    /// A command that runs a delegate.
    /// </summary>
    public interface IDelegateCommand : ICommand
    {
    }
}
