namespace BRILERO.Module.Base
{
    public enum ModuleType
    {
        Unknown = 0,
        EPMA = 1,
        EPMB = 2, 
        EMHA = 3,
        EMHB = 4,
        ATM = 5,
        Temperature = 6,
        ACDC = 7,
        TemperatureDifferential = 8
    }
}
