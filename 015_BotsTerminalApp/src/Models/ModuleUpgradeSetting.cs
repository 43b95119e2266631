using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Bots.Terminal.App.Models
{
    /// <summary>
    /// Upgrade setting of one module type (FirmwareProgram\UpgradeSetting*.xml): the device class that talks
    /// to it, the connections it answers on and its packages.
    /// </summary>
    [Serializable]
    public class ModuleUpgradeSetting : UpgradeSetting
    {
        #region Property
        /// <summary>
        /// Scan order: stored in the file, renumbered 0..n-1 on load.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// True when packages come only from the local folder (no remote file service).
        /// </summary>
        public bool IsLocal { get; set; }

        /// <summary>
        /// Assembly of the device class.
        /// </summary>
        public string DeviceAssembly { get; set; }

        /// <summary>
        /// Simple name of the device class.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Connections the module answers on.
        /// </summary>
        public List<CommConfig> CommConfigs { get; set; } = new List<CommConfig>();

        /// <summary>
        /// The package items shown in the view.
        /// </summary>
        [XmlIgnore]
        public IEnumerable ItemsSource
        {
            get { return UpgradeFiles; }
        }

        /// <summary>
        /// Picture of the module, the .png beside the setting file; null when there is none.
        /// </summary>
        [XmlIgnore]
        public string ModuleImage { get; private set; }

        /// <summary>
        /// True when packages may be chosen on the remote file service.
        /// </summary>
        [XmlIgnore]
        public bool RemoteServiceEnable { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Finds the module's picture.
        /// </summary>
        public void GetModuleImage()
        {
            string image = Path.ChangeExtension(FileSettingPath, ".png");
            ModuleImage = File.Exists(image) ? image : null;
        }

        /// <summary>
        /// Enables or disables the remote file service.
        /// </summary>
        public void SetRemoteServiceEnable(bool enable)
        {
            RemoteServiceEnable = enable;
        }
        #endregion
    }
}
