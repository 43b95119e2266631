// Stand-in for Bots.TestBench.Device.Upgrade.UpgradeDevice: the upgrade steps of a device. The instruments are
// not rebuilt, so an upgrade or initialisation is recorded (Trace) and not sent.
using System.Diagnostics;
using System.Linq;
using Bots.TestBench.Device.Base;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// A device that is upgraded with the package of its upgrade setting.
    /// </summary>
    public class UpgradeDevice : BaseDevice
    {
        private bool _IsUpgrading;
        private bool _IsMatchVersion;
        private UpgradeSetting _UpgradeSetting;
        private string _UpdateVersion = string.Empty;

        /// <summary>
        /// True while an upgrade runs.
        /// </summary>
        public bool IsUpgrading
        {
            get { return _IsUpgrading; }
            private set { SetPropertyValue(ref _IsUpgrading, value, () => IsUpgrading); }
        }

        /// <summary>
        /// True when a package version is there for the device.
        /// </summary>
        public bool IsMatchVersion
        {
            get { return _IsMatchVersion; }
            private set { SetPropertyValue(ref _IsMatchVersion, value, () => IsMatchVersion); }
        }

        /// <summary>
        /// Version of the package in use.
        /// </summary>
        public string UpdateVersion
        {
            get { return _UpdateVersion; }
            private set { SetPropertyValue(ref _UpdateVersion, value, () => UpdateVersion); }
        }

        /// <summary>
        /// Progress and main information.
        /// </summary>
        public UpgradeInfo UpgradeInfo { get; private set; } = new UpgradeInfo();

        /// <summary>
        /// The device's upgrade setting.
        /// </summary>
        public UpgradeSetting UpgradeSetting
        {
            get { return _UpgradeSetting; }
            set { SetPropertyValue(ref _UpgradeSetting, value, () => UpgradeSetting); }
        }

        /// <summary>
        /// The package in use.
        /// </summary>
        public UpgradeFile UpgradeFile { get; private set; }

        /// <summary>
        /// Sets the progress and information holder.
        /// </summary>
        public void SetUpgradeInfo(UpgradeInfo info)
        {
            UpgradeInfo = info;
        }

        /// <summary>
        /// Sets the upgrade setting.
        /// </summary>
        public void SetUpgradeSetting(UpgradeSetting setting)
        {
            UpgradeSetting = setting;
        }

        /// <summary>
        /// Takes the setting's selected package, else its first.
        /// </summary>
        public void LoadUpgradeFile()
        {
            UpgradeFile = UpgradeSetting.UpgradeFiles.FirstOrDefault(f => f.Name == UpgradeSetting.SelectedItem) ?? UpgradeSetting.UpgradeFiles.FirstOrDefault();
        }

        /// <summary>
        /// True when the device reported its version.
        /// </summary>
        public bool IsVersionMatching()
        {
            return CurrentVersion.Length > 0;
        }

        /// <summary>
        /// True when the device is idle and has a package.
        /// </summary>
        public bool IsUpgradable()
        {
            return !IsUpgrading && UpgradeFile != null;
        }

        /// <summary>
        /// Fills the main information from the device.
        /// </summary>
        public void GetUpgradeInfo()
        {
            UpgradeInfo.AddMainInfos(new[] { new MainInfo { Name = "Version", Value = CurrentVersion }, new MainInfo { Name = "Location", Value = DeviceLocation } });
        }

        /// <summary>
        /// Reads the package version.
        /// </summary>
        public void RefreshUpdateVersion()
        {
            UpdateVersion = UpgradeFile == null ? string.Empty : UpgradeFile.Version;
            IsMatchVersion = UpdateVersion.Length > 0;
        }

        /// <summary>
        /// Reads the device version.
        /// </summary>
        public void RefreshCurrentVersion()
        {
            Open();
        }

        /// <summary>
        /// Upgrades the device with the package (recorded).
        /// </summary>
        public void Upgrade()
        {
            IsUpgrading = true;
            Trace.WriteLine(string.Format("Upgrade {0} with {1}", CommConfig.ToCommConfigKey(), UpgradeFile == null ? null : UpgradeFile.FileName));
            UpgradeInfo.ProgressBarValueStr = UpdateVersion;
            IsUpgrading = false;
        }

        /// <summary>
        /// Stops the upgrade.
        /// </summary>
        public void StopUpgrade()
        {
            IsUpgrading = false;
        }

        /// <summary>
        /// Writes the main information to the device (recorded).
        /// </summary>
        public void InitializationMainInformation()
        {
            Trace.WriteLine(string.Format("Initialize {0}: {1}", CommConfig.ToCommConfigKey(), string.Join(";", UpgradeInfo.MainInfoList.Select(m => m.Name + "=" + m.Value))));
        }

        /// <summary>
        /// Reads the main information again.
        /// </summary>
        public void RefreshMainInformation()
        {
            RefreshCurrentVersion();
            GetUpgradeInfo();
        }
    }
}
