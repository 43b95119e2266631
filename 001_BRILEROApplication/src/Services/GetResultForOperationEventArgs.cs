/*
 * Wraps one descent result for event handlers; the value is fixed at construction and exposed
 * read-only.
 */
using BRILERO.Application.Models;
using BRILERO.Core.Common.Extensions;

namespace BRILERO.Application.Services
{
    public class GetResultForOperationEventArgs : DomainEventArgs
    {
        private readonly DescentResultModel _result;

        public DescentResultModel Result { get { return _result; } }

        /// <summary>
        /// Stores the argument as given, with no null check.
        /// </summary>
        public GetResultForOperationEventArgs(DescentResultModel result)       
        {
            _result = result;
        }        
    }
}
