// Stand-in for Bots.TestBench.Device.Upgrade.UpgradeInfo.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bots.TestBench.MVVM.Windows.Mvvm;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// Progress text and main information of an upgrade device.
    /// </summary>
    public class UpgradeInfo : SimpleViewModel
    {
        private string _ProgressBarValueStr = string.Empty;

        /// <summary>
        /// Progress or status text.
        /// </summary>
        public string ProgressBarValueStr
        {
            get { return _ProgressBarValueStr; }
            set { SetPropertyValue(ref _ProgressBarValueStr, value, () => ProgressBarValueStr); }
        }

        /// <summary>
        /// The device's main information.
        /// </summary>
        public ObservableCollection<MainInfo> MainInfoList { get; } = new ObservableCollection<MainInfo>();

        /// <summary>
        /// Sets each item's value by name, adding items not listed yet.
        /// </summary>
        public void AddMainInfos(IEnumerable<MainInfo> infos)
        {
            foreach (MainInfo info in infos.ToList())
            {
                MainInfo item = MainInfoList.FirstOrDefault(m => m.Name == info.Name);
                if (item == null)
                {
                    MainInfoList.Add(new MainInfo { Name = info.Name, Value = info.Value });
                }
                else
                {
                    item.Value = info.Value;
                }
            }
        }
    }
}
