// Stand-in for Bots.TestBench.Device.Upgrade.UpgradeSetting: a module's upgrade setting kept in an XML file.
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Xml.Serialization;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Util;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// Name and packages of an upgradable module.
    /// </summary>
    [Serializable]
    public class UpgradeSetting : SimpleViewModel, ICloneable
    {
        private string _SelectedItem;

        /// <summary>
        /// Module name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Name of the package item in use.
        /// </summary>
        public string SelectedItem
        {
            get { return _SelectedItem; }
            set { SetPropertyValue(ref _SelectedItem, value, () => SelectedItem); }
        }

        /// <summary>
        /// The module's packages.
        /// </summary>
        public ObservableCollection<UpgradeFile> UpgradeFiles { get; set; } = new ObservableCollection<UpgradeFile>();

        /// <summary>
        /// The file the setting was loaded from.
        /// </summary>
        [XmlIgnore]
        public string FileSettingPath { get; set; }

        /// <summary>
        /// Loads a setting from its XML file.
        /// </summary>
        public static T Load<T>(string path) where T : UpgradeSetting
        {
            T setting = XmlSerializeUtil.XmlDeserializeFromFile<T>(path, Encoding.UTF8);
            setting.FileSettingPath = path;
            return setting;
        }

        /// <summary>
        /// Writes the setting back to its file.
        /// </summary>
        public void Save()
        {
            XmlSerializeUtil.XmlSerializeToFile(this, FileSettingPath, Encoding.UTF8);
        }

        /// <summary>
        /// A deep copy.
        /// </summary>
        public object Clone()
        {
            return ObjeckEX.Clone(this);
        }

        /// <summary>
        /// Looks up each package.
        /// </summary>
        public void InitUpgradeFile()
        {
            foreach (UpgradeFile file in UpgradeFiles)
            {
                file.InitFile();
            }
        }
    }
}
