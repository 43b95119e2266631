using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.MVVM.Windows.Mvvm;

namespace Bots.Terminal.App.Models
{
    /// <summary>
    /// A found device in the module list.
    /// </summary>
    public class UpgradeModule : SimpleViewModel
    {
        private bool _ISelected;

        /// <summary>
        /// The device.
        /// </summary>
        public UpgradeDevice UpgradeDevice { get; set; }

        /// <summary>
        /// True when the module is ticked for upgrading.
        /// </summary>
        public bool ISelected
        {
            get { return _ISelected; }
            set { SetPropertyValue(ref _ISelected, value, () => ISelected); }
        }

        /// <summary>
        /// Position in the list when added.
        /// </summary>
        public int Index { get; set; }
    }
}
