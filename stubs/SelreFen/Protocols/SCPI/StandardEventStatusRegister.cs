// Stands in for SelreFen.Protocols.SCPI.StandardEventStatusRegister: the IEEE-488.2 standard event status register (*ESR?).
using System;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// The IEEE-488.2 standard event status register (*ESR?).
    /// </summary>
    [Flags]
    public enum StandardEventStatusRegister
    {
        OperationComplete = 0x01,
        DeviceDependentError = 0x08,
        ExecutionError = 0x10,
        CommandError = 0x20,
        PowerOn = 0x80,
    }
}
