namespace BRILERO.Module.Base
{
    public enum FunctionType
    {
        Unknown = -1,
        TM_TC1 = 30,
        TM_RTD1 = 31,
        TM_NONE1 = 32,
        TM_TC2 = 40,
        TM_RTD2 = 41,
        TM_NONE2 = 42,
        PM_ExtA = 50,
        PM_ExtB = 51,
        PM_ATM = 52,
        HM_ExtA = 60,
        HM_ExtB = 61,
        TM_Diff = 70
    }
}
