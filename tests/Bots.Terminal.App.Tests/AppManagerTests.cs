/*
 * Tests AppManager against the settings files beside the test assembly and against the
 * instrument's SCPI command table served on a loopback TCP port. A lazy value registers the
 * commands and opens that port once per process. Each test builds a new AppManager by clearing the
 * singleton through reflection. Scan and Upgrade wrap the asynchronous operations: they attach to
 * PropertyChanged before starting, then wait up to 30 seconds for the value that marks the end.
 * Tests that write files, move them or replace the listener's command handler undo that in
 * finally.
 */
using BRILERO.SCPI;
using Bots.Terminal.App.Models;
using Bots.Terminal.App.ViweModel;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using SelreFen.Comm.Core;
using SelreFen.Protocols.SCPI;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xmas11.Comm.Devices.DPCEX;
using Xunit;

namespace Bots.Terminal.App.Tests
{
    /// <summary>
    /// AppManager as the main window drives it: settings load, scan, upgrade, and the shipped settings files beside the
    /// program. The upgrades go to the instrument's own SCPI command table, listening on a loopback port.
    /// </summary>
    public class AppManagerTests
    {
        /// <summary>
        /// Root is the folder of the assembly holding AppManager, where the settings, ports.config
        /// and the FirmwareProgram folder are looked up.
        /// </summary>
        private static readonly string Root = Path.GetDirectoryName(typeof(AppManager).Assembly.Location);
        /// <summary>
        /// Lazy runs the body at most once: the first test that needs the instrument creates the
        /// card folder, registers the commands and starts the server on a free port, and later
        /// tests reuse that port.
        /// </summary>
        private static readonly Lazy<int> InstrumentPort = new Lazy<int>(() =>
        {
            Directory.CreateDirectory("/SD Card"); // the memory card is in
            SCPICommand.InitialApplicationCommands();
            return ScpiListener.Entity.StartTcpServer(0);
        });
        private const string UpdateFile = "/SD Card/ZipPath/BRILERO.ddtupdate";

        public AppManagerTests()
        {
            WpfSurface.Install();
        }

        /// <summary>
        /// A new AppManager in place of the program's single one.
        /// </summary>
        private static AppManager NewManager()
        {
            // Clearing the private static instance makes AppManager.Instance build a new manager,
            // so no settings or modules carry over from an earlier test.
            typeof(AppManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return AppManager.Instance;
        }

        /// <summary>
        /// Scans as the Scan button does, until the scan is over.
        /// </summary>
        private static void Scan(AppManager manager)
        {
            ManualResetEventSlim scanned = new ManualResetEventSlim();
            // The handler is attached before StartScanModule so that the end message cannot pass
            // before anyone listens.
            manager.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "Mgs" && manager.Mgs == "StatusMessage_Scanned")
                {
                    scanned.Set();
                }
            };
            manager.StartScanModule();
            Assert.True(scanned.Wait(30000));
        }

        /// <summary>
        /// The instrument as the scan lists it, on its Ethernet connection.
        /// </summary>
        private static UpgradeModule ScanInstrument()
        {
            AppManager manager = NewManager();
            manager.Init();
            ((EthernetConfig)manager.CommunicationSettings[1].CommConfigs[0]).Port = InstrumentPort.Value;
            Scan(manager);
            // Single fails unless the scan found exactly one module on Ethernet.
            return manager.UpgradeModules.Single(m => m.UpgradeDevice.CommConfig is EthernetConfig);
        }

        /// <summary>
        /// Starts the module's upgrade as the Upgrade button does, and waits for its end.
        /// </summary>
        private static void Upgrade(UpgradeModule module)
        {
            ManualResetEventSlim ended = new ManualResetEventSlim();
            module.UpgradeDevice.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "IsUpgrading" && !module.UpgradeDevice.IsUpgrading)
                {
                    ended.Set();
                }
            };
            AppManager.Instance.StartUpgrade(null, module);
            Assert.True(ended.Wait(30000));
        }

        /// <summary>
        /// A package of three and a bit chunks.
        /// </summary>
        private static byte[] Package()
        {
            // 3 * 4096 + 100 = 12388 bytes: three full 4096-byte chunks and a fourth of 100 bytes.
            byte[] package = new byte[3 * 4096 + 100];
            // The fixed seed gives the same bytes on every call, so a second call can be compared
            // with what reached the instrument.
            new Random(23).NextBytes(package);
            return package;
        }

        [Fact]
        public void InitLoadsSettingsInPriorityOrder()
        {
            AppManager manager = NewManager();
            manager.Init();
            // Stored priorities CONST602 5, ConST320EX 2, DPSEX 9; connection groups in file order.
            Assert.Equal(new[] { "ConST320EX", "CONST602", "DPSEX" }, manager.ModuleUpgradeSettings.Select(s => s.Name));
            // Priorities are renumbered 0 to n-1 in sorted order, so the stored 2, 5 and 9 become
            // 0, 1 and 2.
            Assert.Equal(new[] { 0, 1, 2 }, manager.ModuleUpgradeSettings.Select(s => s.Priority));
            Assert.Equal(new[] { "Serial ports", "Ethernet" }, manager.CommunicationSettings.Select(c => c.Name));
            Assert.Equal(new[] { 0, 1 }, manager.CommunicationSettings.Select(c => c.Priority));
            Assert.True(manager.ModuleUpgradeSettings.First(s => s.Name == "ConST320EX").RemoteServiceEnable);
        }

        [Fact]
        public void ScanProbesLoopbackPortsAndPicksTheMatchingSetting()
        {
            string portMap = Path.Combine(Root, "ports.config");
            using (IdentityHost instrument = new IdentityHost("BRILERO-HOST 1.2.3.4"))
            using (IdentityHost module = new IdentityHost("ConST320EX V2.10"))
            {
                // The port map is written before the manager is created, so the scan finds the
                // module on COM1 at the loopback port; the finally block deletes it.
                File.WriteAllText(portMap, "COM1=127.0.0.1:" + module.Port + "\n");
                try
                {
                    AppManager manager = NewManager();
                    manager.Init();
                    ((EthernetConfig)manager.CommunicationSettings[1].CommConfigs[0]).Port = instrument.Port;
                    Scan(manager);

                    // COM2 (4800 baud) has nothing on it; the instrument on Ethernet is taken for DPSEX, then its
                    // BRILERO-HOST identity gets the CONST602 setting; COM1's version names its module.
                    Assert.Equal(2, manager.UpgradeModules.Count);
                    UpgradeDevice host = manager.UpgradeModules.Single(m => m.UpgradeDevice.CommConfig is EthernetConfig).UpgradeDevice;
                    Assert.Equal("CONST602", host.UpgradeSetting.Name);
                    Assert.Equal("BRILERO-HOST 1.2.3.4", host.CurrentVersion);
                    // The device holds its own copy of the setting, so editing it leaves the
                    // manager's list unchanged.
                    Assert.NotSame(manager.ModuleUpgradeSettings.First(s => s.Name == "CONST602"), host.UpgradeSetting);
                    UpgradeDevice serial = manager.UpgradeModules.Single(m => m.UpgradeDevice.CommConfig is SerialPortConfig).UpgradeDevice;
                    Assert.IsType<ConST320EX>(serial);
                    Assert.Equal("ConST320EX", serial.UpgradeSetting.Name);
                    Assert.Equal("DPCEX", serial.UpgradeSetting.SelectedItem);
                    // Every module the scan lists starts out selected.
                    Assert.All(manager.UpgradeModules, m => Assert.True(m.ISelected));
                }
                finally
                {
                    File.Delete(portMap);
                }
            }
        }

        [Fact]
        public void PackageChosenOnTheRemoteServiceIsFetchedAndReachesTheInstrumentWholeAndIsStarted()
        {
            // A temporary folder takes the place of the remote service, with a subfolder named
            // after the CONST602 setting.
            string store = Path.Combine(Path.GetTempPath(), "remote-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(store, "CONST602"));
            File.WriteAllBytes(Path.Combine(store, "CONST602", "BRILERO_V9.zip"), Package());
            try
            {
                UpgradeModule module = ScanInstrument();
                UpgradeDevice host = module.UpgradeDevice;
                // As the details window applies its Settings dialog: an edited copy of the setting, its file chosen
                // on the remote service as SelectRemoteFile does.
                UpgradeSetting edited = (UpgradeSetting)host.UpgradeSetting.Clone();
                UpgradeFile file = edited.UpgradeFiles[0];
                // The trailing slash makes the folder a base URI, so file names resolve inside it.
                file.RemoteServicePath = new Uri(store + "/").AbsoluteUri;
                RemoteUpgradeFileSelectViewModel remote = new RemoteUpgradeFileSelectViewModel(file);
                remote.LoadCmd.Execute(null);
                // SpinUntil polls for up to 10 seconds until loading ends with at least one file
                // listed.
                Assert.True(SpinWait.SpinUntil(() => !remote.IsLoadding && remote.RemoteUpgradeFiles.Any(), 10000));
                remote.Current = remote.RemoteUpgradeFiles.Single();
                remote.OKCommand.Execute(null);
                file.IsManualSelected = true;
                file.InitFile();
                // The edited copy is applied first, and RefreshUpdateVersion then takes the chosen
                // file's name without its extension.
                host.UpgradeSetting = edited;
                host.RefreshUpdateVersion();
                Assert.Equal("BRILERO_V9", host.UpdateVersion);
                // The error queue is emptied so that the SYST:ERR? polling below sees only errors
                // from this upgrade.
                ScpiListener.Entity.Execute("*CLS");

                Upgrade(module);

                Assert.Equal("Upgrade started on the device", host.UpgradeInfo.ProgressBarValueStr);
                // A fresh Package() must equal the file written to the card, so every chunk
                // arrived, in order.
                Assert.Equal(Package(), File.ReadAllBytes(UpdateFile));
                // UPDate:STARt ran: with no home screen in this process the instrument queues that it could not start.
                string error = null;
                // The loop polls for up to 10 seconds, keeping the first reply that is not "No
                // error".
                Assert.True(SpinWait.SpinUntil(() => (error = ScpiListener.Entity.Execute("SYST:ERR?")) != "0,\"No error\"", 10000));
                Assert.StartsWith("-256,", error);
                Assert.Contains("UPD:STAR", error);
            }
            finally
            {
                Directory.Delete(store, true);
                // The cache folder is deleted only if the fetch created it.
                if (Directory.Exists(Path.Combine(Root, "FirmwareProgram", "Cache")))
                {
                    Directory.Delete(Path.Combine(Root, "FirmwareProgram", "Cache"), true);
                }
                File.Delete(UpdateFile);
            }
        }

        [Fact]
        public void RefusedChunkEndsTheUpgradeAsFailed()
        {
            string folder = Path.Combine(Root, "FirmwareProgram", "CONST602");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "BRILERO_V9.zip"), Package());
            Func<string, IClient, bool> hook = null;
            try
            {
                UpgradeModule module = ScanInstrument();
                Assert.Equal("BRILERO_V9", module.UpgradeDevice.UpdateVersion);
                // The original handler is kept so the wrapper can call it and the finally block
                // can put it back.
                hook = ScpiListener.Entity.ProcessCommandHandle;
                // The second chunk is damaged on the way: the instrument's CRC check refuses it.
                int chunks = 0;
                // Only the second UPD:DATA line is changed, with its last comma-separated field
                // replaced by 1; every other line passes through unchanged, and chunks counts each
                // data line.
                ScpiListener.Entity.ProcessCommandHandle = (line, client) =>
                    hook(line.StartsWith("UPD:DATA") && ++chunks == 2 ? line.Substring(0, line.LastIndexOf(',')) + ",1" : line, client);
                ScpiListener.Entity.Execute("*CLS");

                Upgrade(module);

                // The refused chunk starts at byte 4096, because it is the second 4096-byte chunk.
                Assert.Equal("Upgrade failed: chunk at byte 4096 refused", module.UpgradeDevice.UpgradeInfo.ProgressBarValueStr);
                // A count of two shows that no chunk was sent after the refusal.
                Assert.Equal(2, chunks);
                // Exactly one error, -230, is queued, and the next read finds the queue empty.
                Assert.StartsWith("-230,", ScpiListener.Entity.Execute("SYST:ERR?"));
                Assert.Equal("0,\"No error\"", ScpiListener.Entity.Execute("SYST:ERR?"));
            }
            finally
            {
                if (hook != null)
                {
                    ScpiListener.Entity.ProcessCommandHandle = hook;
                }
                Directory.Delete(folder, true);
                File.Delete(UpdateFile);
            }
        }

        [Fact]
        public void MissingCommunicationSettingsFileFailsInit()
        {
            string file = Path.Combine(Root, "Settings", "CommunicationSettings.xml");
            // The file is moved aside rather than deleted, and the finally block moves it back.
            File.Move(file, file + ".away");
            try
            {
                AppManager manager = NewManager();
                Assert.Throws<FileNotFoundException>(() => manager.Init());
                // The three module settings are already loaded when Init throws, while the
                // communication settings stay empty.
                Assert.Equal(3, manager.ModuleUpgradeSettings.Count);
                Assert.Empty(manager.CommunicationSettings);
            }
            finally
            {
                File.Move(file + ".away", file);
            }
        }
    }
}
