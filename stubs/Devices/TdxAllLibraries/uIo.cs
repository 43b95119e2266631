// Stand-in for TdxAllLibraries.uIo (Toradex CE libraries): a pin, by type (32 = GPIO) and number.
namespace BRILERO.Core.Platform.TdxAllLibraries
{
    public struct uIo
    {
        public ushort type;
        public ushort number;
    }
}
