/*
 * Identifies module kinds, each value carrying several alias names. Because aliases share a value,
 * a value such as 1 maps back to only one name for EPMA, DPS, ExternalPA and External_A.
 */
namespace BRILERO.Module.Base
{
    public enum ModuleType
    {
        Unknown = 0,
        None = 0,
        EPMA = 1,
        DPS = 1,
        ExternalPA = 1,
        External_A = 1,
        EPMB = 2, 
        DPS_EX = 2,
        ExternalPB = 2,
        External_B = 2,
        EMHA = 3,
        Humidity = 3,
        ExternalHA = 3,
        External_HA = 3,
        EMHB = 4,
        MultiHumidity = 4,
        ExternalHB = 4,
        External_HB = 4,
        ATM = 5,
        PNEUMATIC_UNIT = 5,
        BMP = 5,
        Temperature = 6,
        ACDC = 7,
        TemperatureDifferential = 8,
        TM = 8
    }
}
