// Stands in for SelreFen.Protocols.SCPI.StatusByteEnableRegister: the IEEE-488.2 service request enable register (*SRE), bits as in the status byte.
using System;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// The IEEE-488.2 service request enable register (*SRE), bits as in the status byte.
    /// </summary>
    [Flags]
    public enum StatusByteEnableRegister
    {
        EAV_Enable = 0x04,
        QS_Enable = 0x08,
        ESB_Enable = 0x20,
        MSS_Enable = 0x40,
        OPER_Enable = 0x80,
    }
}
