// Stand-in for Xmas11.Comm.Devices.DPCEX.CategoryEnum.
namespace Xmas11.Comm.Devices.DPCEX
{
    /// <summary>
    /// Product category of a ConST320EX.
    /// </summary>
    public enum CategoryEnum
    {
        DPC,
        PTR,
        PGC
    }
}
