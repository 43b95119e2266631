// Stands in for SelreFen.Protocols.SCPI.QuestionableDataStatusEnableRegister: the enable register of the questionable data status (battery charge, low battery, overload).
using System;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// The enable register of the questionable data status (battery charge, low battery, overload).
    /// </summary>
    [Flags]
    public enum QuestionableDataStatusEnableRegister
    {
        BTC_Enable = 0x01,
        LOW_Enable = 0x02,
        OVL_Enable = 0x04,
    }
}
