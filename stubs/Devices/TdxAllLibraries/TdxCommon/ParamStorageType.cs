// Stand-in for TdxAllLibraries.TdxCommon.ParamStorageType (Toradex CE libraries): where a driver
// setting is kept. The simulated drivers keep every setting for the handle's lifetime.
namespace BRILERO.Core.Platform.TdxAllLibraries.TdxCommon
{
    public enum ParamStorageType
    {
        StoreVolatile = 0,
        StoreToRegistry = 1,
    }
}
