using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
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
    /// AppManager as the main window drives it: settings load, scan, and the shipped settings files beside the program.
    /// </summary>
    public class AppManagerTests
    {
        private static readonly string Root = Path.GetDirectoryName(typeof(AppManager).Assembly.Location);

        public AppManagerTests()
        {
            WpfSurface.Install();
        }

        /// <summary>
        /// A new AppManager in place of the program's single one.
        /// </summary>
        private static AppManager NewManager()
        {
            typeof(AppManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return AppManager.Instance;
        }

        [Fact]
        public void InitLoadsSettingsInPriorityOrder()
        {
            AppManager manager = NewManager();
            manager.Init();
            // Stored priorities CONST602 5, ConST320EX 2, DPSEX 9; connection groups in file order.
            Assert.Equal(new[] { "ConST320EX", "CONST602", "DPSEX" }, manager.ModuleUpgradeSettings.Select(s => s.Name));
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
                File.WriteAllText(portMap, "COM1=127.0.0.1:" + module.Port + "\n");
                try
                {
                    AppManager manager = NewManager();
                    manager.Init();
                    ((EthernetConfig)manager.CommunicationSettings[1].CommConfigs[0]).Port = instrument.Port;
                    ManualResetEventSlim scanned = new ManualResetEventSlim();
                    manager.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == "Mgs" && manager.Mgs == "StatusMessage_Scanned")
                        {
                            scanned.Set();
                        }
                    };
                    manager.StartScanModule();
                    Assert.True(scanned.Wait(30000));

                    // COM2 (4800 baud) has nothing on it; the instrument on Ethernet is taken for DPSEX, then its
                    // BRILERO-HOST identity gets the CONST602 setting; COM1's version names its module.
                    Assert.Equal(2, manager.UpgradeModules.Count);
                    UpgradeDevice host = manager.UpgradeModules.Single(m => m.UpgradeDevice.CommConfig is EthernetConfig).UpgradeDevice;
                    Assert.Equal("CONST602", host.UpgradeSetting.Name);
                    Assert.Equal("BRILERO-HOST 1.2.3.4", host.CurrentVersion);
                    Assert.NotSame(manager.ModuleUpgradeSettings.First(s => s.Name == "CONST602"), host.UpgradeSetting);
                    UpgradeDevice serial = manager.UpgradeModules.Single(m => m.UpgradeDevice.CommConfig is SerialPortConfig).UpgradeDevice;
                    Assert.IsType<ConST320EX>(serial);
                    Assert.Equal("ConST320EX", serial.UpgradeSetting.Name);
                    Assert.Equal("DPCEX", serial.UpgradeSetting.SelectedItem);
                    Assert.All(manager.UpgradeModules, m => Assert.True(m.ISelected));
                }
                finally
                {
                    File.Delete(portMap);
                }
            }
        }

        [Fact]
        public void MissingCommunicationSettingsFileFailsInit()
        {
            string file = Path.Combine(Root, "Settings", "CommunicationSettings.xml");
            File.Move(file, file + ".away");
            try
            {
                AppManager manager = NewManager();
                Assert.Throws<FileNotFoundException>(() => manager.Init());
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
