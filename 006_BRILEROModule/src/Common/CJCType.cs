namespace BRILERO.Module.Common
{
    public enum CJCType
    {
        Inner = 0,
        Fixed = 1,
        Ext = 2
    }
}
