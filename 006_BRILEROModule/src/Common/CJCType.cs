/*
 * Three CJC modes with aliases: 0 internal or auto, 1 fixed, 2 external.
 */
namespace BRILERO.Module.Common
{
    public enum CJCType
    {
        Inner = 0,
        Internal = 0,
        INTERNAL = 0,
        InternalMeas = 0,
        Auto = 0,
        Fixed = 1,
        Ext = 2,
        External = 2,
        Electric = 2,
        EXT = 2
    }
}
