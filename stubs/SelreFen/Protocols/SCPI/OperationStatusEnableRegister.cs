// Stands in for SelreFen.Protocols.SCPI.OperationStatusEnableRegister: the enable register of the operation status.
using System;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// The enable register of the operation status.
    /// </summary>
    [Flags]
    public enum OperationStatusEnableRegister
    {
        SENSE_Enable = 0x10,
    }
}
