// Stand-in for Xmas11.Comm.Devices.DPCEX.ConST320EX: its category is read from the identity it reports
// ("... PTR ..." or "... PGC ...", otherwise DPC).
using Bots.TestBench.Device.Upgrade;

namespace Xmas11.Comm.Devices.DPCEX
{
    /// <summary>
    /// The ConST320EX device family.
    /// </summary>
    public class ConST320EX : UpgradeDevice
    {
        /// <summary>
        /// Product category.
        /// </summary>
        public CategoryEnum Category { get; private set; }

        /// <summary>
        /// Opens the device and reads its category.
        /// </summary>
        public override bool Open()
        {
            bool open = base.Open();
            Category = CurrentVersion.Contains("PTR") ? CategoryEnum.PTR : CurrentVersion.Contains("PGC") ? CategoryEnum.PGC : CategoryEnum.DPC;
            return open;
        }
    }
}
