// Stand-in for TdxAllLibraries.tIoDirection (Toradex CE libraries): a pin's direction.
namespace BRILERO.Core.Platform.TdxAllLibraries
{
    public enum tIoDirection
    {
        ioInput = 0,
        ioOutput = 1,
    }
}
