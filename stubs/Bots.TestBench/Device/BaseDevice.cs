// Stand-in for Bots.TestBench.Device.Base.BaseDevice: a device is connected while it answers its identity on
// its comm config (the instruments themselves are not rebuilt).
using System.Collections.ObjectModel;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.MVVM.Windows.Mvvm;

namespace Bots.TestBench.Device.Base
{
    /// <summary>
    /// A device on one of its comm configs.
    /// </summary>
    public class BaseDevice : SimpleViewModel
    {
        private bool _IsConnected;
        private string _CurrentVersion = string.Empty;

        /// <summary>
        /// The configs the device may be reached on.
        /// </summary>
        public ObservableCollection<CommConfig> CommConfigs { get; set; }

        /// <summary>
        /// The config in use.
        /// </summary>
        public CommConfig CommConfig { get; set; }

        /// <summary>
        /// USB location of a serial device.
        /// </summary>
        public string DeviceLocation { get; set; }

        /// <summary>
        /// True while the device is open.
        /// </summary>
        public bool IsConnected
        {
            get { return _IsConnected; }
            protected set { SetPropertyValue(ref _IsConnected, value, () => IsConnected); }
        }

        /// <summary>
        /// The identity the device last reported.
        /// </summary>
        public string CurrentVersion
        {
            get { return _CurrentVersion; }
            protected set { SetPropertyValue(ref _CurrentVersion, value, () => CurrentVersion); }
        }

        /// <summary>
        /// Opens the device: true when it answers its identity.
        /// </summary>
        public virtual bool Open()
        {
            CurrentVersion = CommConfig == null ? string.Empty : CommConfig.GetScanResult();
            IsConnected = CurrentVersion.Length > 0;
            return IsConnected;
        }

        /// <summary>
        /// Closes the device.
        /// </summary>
        public virtual void Close()
        {
            IsConnected = false;
        }
    }
}
