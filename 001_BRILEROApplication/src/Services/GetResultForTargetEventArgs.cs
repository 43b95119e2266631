/*
 * Delivers a single computer's descent result to event handlers; the readonly field is set once
 * here and only read afterwards.
 */
using BRILERO.Application.Models;

namespace BRILERO.Application.Services
{
    public class GetResultForTargetEventArgs : DomainEventArgs
    {
        private readonly ComputerDescentResultModel _computerResult;

        public GetResultForTargetEventArgs(ComputerDescentResultModel computerResult)
        {
            _computerResult = computerResult;
        }

        public ComputerDescentResultModel Result
        { 
            get { return _computerResult; }
        }       

    }
}
