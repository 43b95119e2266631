/*
 * Hands event handlers an array of per-computer descent results together with a flag for whether
 * the operation has completed. Both values are set once in the constructor.
 */
using BRILERO.Application.Models;

namespace BRILERO.Application.Services
{
    public class GetModifiedComputerResultsForOperationEventArgs : DomainEventArgs
    {
        private readonly ComputerDescentResultModel[] _computerResults;
        public GetModifiedComputerResultsForOperationEventArgs(ComputerDescentResultModel[] computerResults,
            bool operationCompleted)
        {
            OperationCompleted = operationCompleted;
            _computerResults = computerResults;
        }

        public bool OperationCompleted { get; private set; }
        /// <summary>
        /// Returns the same array instance given to the constructor, not a copy.
        /// </summary>
        public ComputerDescentResultModel[] Results { get { return _computerResults; } }
    }
}
