// Stand-in for TdxAllLibraries.tIoLevel (Toradex CE libraries): a pin's level.
namespace BRILERO.Core.Platform.TdxAllLibraries
{
    public enum tIoLevel
    {
        ioLow = 0,
        ioHigh = 1,
    }
}
