// Stands in for SelreFen.Protocols.SCPI.StandardEventStatusEnableRegister: the IEEE-488.2 standard event status enable register (*ESE).
using System;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// The IEEE-488.2 standard event status enable register (*ESE).
    /// </summary>
    [Flags]
    public enum StandardEventStatusEnableRegister
    {
        OPC_Enable = 0x01,
        DDE_Enable = 0x08,
        EXE_Enable = 0x10,
        CME_Enable = 0x20,
        PON_Enable = 0x80,
    }
}
