// Stand-in for Bots.TestBench.Device.Upgrade.MainInfo.
using System;
using Bots.TestBench.MVVM.Windows.Mvvm;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// One named item of a device's main information.
    /// </summary>
    [Serializable]
    public class MainInfo : SimpleViewModel
    {
        private string _Value;

        /// <summary>
        /// Item name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Item value.
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set { SetPropertyValue(ref _Value, value, () => Value); }
        }
    }
}
