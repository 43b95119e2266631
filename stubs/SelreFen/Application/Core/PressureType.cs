// Stand-in for SelreFen.Application.Core.PressureType (SelreFen framework). Defined here only: 017
// imports both BRILERO.Module.Common and SelreFen.Application.Core. The upper-case names are the ones
// the SCPI commands use, with the same values; declared in this order, they are the ones ToString gives under Mono (the
// SCPI PTYPe? reply).
namespace SelreFen.Application.Core
{
    /// <summary>
    /// How a pressure is referenced.
    /// </summary>
    public enum PressureType
    {
        UnKnown = -1,
        Gauge = 0,
        GAUGE = 0,
        Absolute = 1,
        ABS = 1,
        DIFFERENTIAL = 2,
        UnDefined = 3,
    }
}
