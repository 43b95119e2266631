/*
 * Serializable pressure model categories; Unkown and Unknown are the same value 0.
 */
using System;

namespace BRILERO.Module.Base
{
    [Serializable]
    public enum PressureModelCategory
    {
        Unkown = 0,
        Unknown = 0,
        CDP = 1,
        DPS = 2,
        PMK = 3,
        DPG = 4,
        DPS_EX = 5,
        NotSupported = 6
    }
}
