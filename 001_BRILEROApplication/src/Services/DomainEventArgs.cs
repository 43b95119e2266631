/*
 * Base result type that adds one settable Exception to EventArgs; it stays null unless assigned.
 */
using System;

namespace BRILERO.Application.Services
{
    public class DomainEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }
}
