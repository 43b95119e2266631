// Stand-in for Bots.TestBench.Device.Upgrade.UpgradeFile: one upgrade package of a setting, local or on the
// remote file service.
using System;
using System.IO;
using System.Linq;
using Bots.TestBench.MVVM.Windows.Mvvm;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// An upgrade package: where it is, and the version read from its name.
    /// </summary>
    [Serializable]
    public class UpgradeFile : SimpleViewModel
    {
        private string _LocalFilePath;
        private string _FileName;
        private string _RemoteFilePath = string.Empty;

        /// <summary>
        /// Item name, the value of UpgradeSetting.SelectedItem that picks this file.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Open-file dialog filter.
        /// </summary>
        public string FileFilter { get; set; }

        /// <summary>
        /// The package, or the folder to take the newest package from.
        /// </summary>
        public string LocalFilePath
        {
            get { return _LocalFilePath; }
            set { SetPropertyValue(ref _LocalFilePath, value, () => LocalFilePath); }
        }

        /// <summary>
        /// Folder of downloaded packages.
        /// </summary>
        public string LocalCachePath { get; set; }

        /// <summary>
        /// Package file name.
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set { SetPropertyValue(ref _FileName, value, () => FileName); }
        }

        /// <summary>
        /// True when the user chose the package.
        /// </summary>
        public bool IsManualSelected { get; set; }

        /// <summary>
        /// Remote folder of packages.
        /// </summary>
        public string RemoteURL { get; set; }

        /// <summary>
        /// Remote service user.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Remote service password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Remote service address.
        /// </summary>
        public string RemoteServicePath { get; set; }

        /// <summary>
        /// Package extension, e.g. ".bin".
        /// </summary>
        public string FileExtension { get; set; }

        /// <summary>
        /// Further remote searches, "dir|extension" joined by ';'.
        /// </summary>
        public string ExtendRemoteURL { get; set; }

        /// <summary>
        /// Download address of the chosen remote package.
        /// </summary>
        public string RemoteFilePath
        {
            get { return _RemoteFilePath; }
            set { SetPropertyValue(ref _RemoteFilePath, value, () => RemoteFilePath); }
        }

        /// <summary>
        /// Package version: its file name without extension.
        /// </summary>
        public string Version
        {
            get { return string.IsNullOrEmpty(FileName) ? string.Empty : Path.GetFileNameWithoutExtension(FileName); }
        }

        /// <summary>
        /// Takes the newest package of the local folder unless one was chosen.
        /// </summary>
        public void InitFile()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LocalFilePath ?? string.Empty);
            if (!IsManualSelected && Directory.Exists(folder))
            {
                FileName = Directory.GetFiles(folder, "*" + FileExtension).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal).LastOrDefault();
            }
        }
    }
}
