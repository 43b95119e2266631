// Stand-in for Bots.TestBench.Device.Upgrade.UpgradeDevice: the upgrade steps of a device. An instrument that
// answers "BRILERO-HOST ..." gets its package over its own link with its SCPI update commands; for the other
// device types, whose protocols are not known here, an upgrade or initialisation is recorded (Trace), not sent.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Util;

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
        private volatile bool stopRequested;

        /// <summary>
        /// Bytes of the package sent in one UPDate:DATA line.
        /// </summary>
        private const int ChunkSize = 4096;

        /// <summary>
        /// The name the instrument keeps the package under in its update folder, the one UPDate:STARt runs.
        /// </summary>
        private const string InstrumentPackageName = "BRILERO.ddtupdate";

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
        /// Takes the setting's package again (a new setting, or another file chosen in it) and reads its version.
        /// </summary>
        public void RefreshUpdateVersion()
        {
            LoadUpgradeFile();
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
        /// Upgrades the device with the package: the instrument over its link, any other device recorded.
        /// IsUpgrading holds until it ends; the progress text shows the chunks sent, then the result.
        /// </summary>
        public void Upgrade()
        {
            stopRequested = false;
            IsUpgrading = true;
            try
            {
                if (CurrentVersion.StartsWith("BRILERO-HOST"))
                {
                    UpgradeInfo.ProgressBarValueStr = SendToInstrument();
                }
                else
                {
                    Trace.WriteLine(string.Format("Upgrade {0} with {1}", CommConfig.ToCommConfigKey(), UpgradeFile == null ? null : UpgradeFile.FileName));
                    UpgradeInfo.ProgressBarValueStr = UpdateVersion;
                }
            }
            catch (Exception e)
            {
                UpgradeInfo.ProgressBarValueStr = "Upgrade failed: " + e.Message;
            }
            finally
            {
                IsUpgrading = false;
            }
        }

        /// <summary>
        /// Stops the upgrade before its next chunk.
        /// </summary>
        public void StopUpgrade()
        {
            stopRequested = true;
        }

        /// <summary>
        /// Sends the package to the instrument: UPDate:INIt clears its update folder, UPDate:DATA chunks (base64 and
        /// their CRC-16/ARC, each answered 1) fill it, UPDate:INFo? must give the package's size, then UPDate:STARt
        /// runs it. Gives the result text.
        /// </summary>
        private string SendToInstrument()
        {
            if (UpgradeFile == null)
            {
                return "Upgrade failed: no package";
            }
            // The chosen file, else the package of that name in the setting's folder (under the program's folder), else
            // the package chosen on the remote service, fetched into the cache folder first.
            string package = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UpgradeFile.LocalFilePath ?? string.Empty);
            if (Directory.Exists(package))
            {
                package = Path.Combine(package, UpgradeFile.FileName ?? string.Empty);
            }
            if (Path.GetFileName(package) != UpgradeFile.FileName || !File.Exists(package))
            {
                package = UpgradeFileHelper.Download(UpgradeFile);
            }
            if (package == null || !File.Exists(package))
            {
                return "Upgrade failed: no package";
            }
            byte[] data = File.ReadAllBytes(package);
            using (TcpClient client = CommConfig.Connect())
            {
                if (client == null)
                {
                    return "Upgrade failed: the device does not answer";
                }
                client.NoDelay = true;
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 10000;
                StreamReader reader = new StreamReader(stream);
                StreamWriter writer = new StreamWriter(stream) { NewLine = "\n", AutoFlush = true };
                writer.WriteLine("UPD:INIT");
                if (reader.ReadLine() != "1")
                {
                    return "Upgrade failed: the update folder was not cleared";
                }
                for (int offset = 0; offset < data.Length; offset += ChunkSize)
                {
                    if (stopRequested)
                    {
                        return "Upgrade stopped";
                    }
                    int count = Math.Min(ChunkSize, data.Length - offset);
                    writer.WriteLine(string.Format("UPD:DATA {0},{1},{2}", InstrumentPackageName, Convert.ToBase64String(data, offset, count), Crc16(data, offset, count)));
                    if (reader.ReadLine() != "1")
                    {
                        return string.Format("Upgrade failed: chunk at byte {0} refused", offset);
                    }
                    UpgradeInfo.ProgressBarValueStr = string.Format("{0}%", (offset + count) * 100L / data.Length);
                }
                writer.WriteLine(string.Format("UPD:INF? \"{0}\"", InstrumentPackageName));
                if (reader.ReadLine() != data.Length.ToString())
                {
                    return "Upgrade failed: the package arrived incomplete";
                }
                writer.WriteLine("UPD:STAR");
                return "Upgrade started on the device";
            }
        }

        /// <summary>
        /// CRC-16/ARC (polynomial 0xA001 reflected, initial 0) of count bytes from offset.
        /// </summary>
        private static ushort Crc16(byte[] data, int offset, int count)
        {
            ushort crc = 0;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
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
