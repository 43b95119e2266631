/*
 * Singleton manager that loads module upgrade settings and communication settings from XML beside
 * the executable, scans the configured communication links for attached devices, and keeps the
 * list of upgradeable modules that the UI binds to. Init has to run before StartScanModule,
 * because a scan reads CommunicationSettings and matches each probe result against
 * ModuleUpgradeSettings. A scan runs on a background task. It first closes and drops idle modules
 * and modules whose link is no longer configured, then probes each remaining new link. For each
 * link it creates a device of the type named by the matching setting and adds it as an
 * UpgradeModule if the version and upgradability checks pass. DicUpgradeModules and UpgradeModules
 * are kept in step by ToCommConfigKey and changed only under a lock on the dictionary, while
 * upgrades start and stop per module on background tasks.
 */
using Bots.Terminal.App.Helper;
using Bots.Terminal.App.Models;
using Bots.Terminal.App.ViweModel;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.MVVM.Core.Extensions;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Util;
using Bots.TestBench.Util.IO;
using Bots.TestBench.Util.IO.Zip;
using Bots.TestBench.Util.USBInstall;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Text;
using System.Windows.Data;
using Xmas11.Tool;
using Xmas11.Comm.Devices.DPCEX;
using Bots.TestBench.Device;
using System.Windows;
using System.Threading;

namespace Bots.Terminal.App
{
    /// <summary>
    /// 单实例程序管理器
    /// </summary>
    public class AppManager : SimpleViewModel
    {
        #region Fileds
        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        private static readonly object obj = new object();
        /// <summary>
        /// Marked volatile so that a thread reading a non-null instance outside the lock sees a
        /// fully constructed object.
        /// </summary>
        private static volatile AppManager instance;

        /// <summary>
        /// Holds the last scan task. StartScanModule starts a new scan only when this is null or
        /// has RanToCompletion.
        /// </summary>
        private Task task_scanModule;
        private ObservableCollection<ModuleUpgradeSetting> _ModuleUpgradeSettings = new ObservableCollection<ModuleUpgradeSetting>();
        private ObservableCollection<CommunicationSetting> _CommunicationSettings = new ObservableCollection<CommunicationSetting>();
        /// <summary>
        /// One detail view model per communication key. A second registration for the same key is
        /// refused and the existing window is brought forward instead.
        /// </summary>
        private Dictionary<string, ModuleUpgradeDetailsViewModel> DicUpgradeDetailsViewModel = new Dictionary<string, ModuleUpgradeDetailsViewModel>();
        /// <summary>
        /// Maps a link key to its module and mirrors UpgradeModules. It is used to find and replace
        /// the entry for a link, and to find entries whose link has disappeared.
        /// </summary>
        private Dictionary<string, UpgradeModule> DicUpgradeModules = new Dictionary<string, UpgradeModule>();
        private ObservableCollection<UpgradeModule> _UpgradeModules = new ObservableCollection<UpgradeModule>();
        /// <summary>
        /// Read from application resources when the singleton is built. The first use of Instance
        /// therefore needs a running Application that defines this key, otherwise FindResource
        /// throws.
        /// </summary>
        private string _Mgs = Application.Current.FindResource("StatusMessage_OK").ToString();
        private bool _IsModuleScaning = false;
        /// <summary>
        /// Stop flag. It is checked between scan phases and before each link is probed, and
        /// StartScanModule clears it before and after every scan.
        /// </summary>
        private bool _RequestModuleScanStop = false;
        /// <summary>
        /// Progress counters for the UI. Both are set to 1 while a scan is preparing and again when
        /// it finishes.
        /// </summary>
        private int _ModuleScanCount = 0;
        private int _ModuleScanIndex = 0;
        private bool _AllIsSelect = false;

        /// <summary>
        /// Scan gate: 0 when idle, 1 while ScanModule runs. It is swapped atomically so that
        /// overlapping scans cannot both proceed.
        /// </summary>
        int interLockedNumber=0;
        Semaphore upgradeSemaphore = new Semaphore(15,15);
        #endregion

        #region Constructor
        private AppManager()
        {
        }
        #endregion

        #region Property
        /// <summary>
        /// Double-checked locking: the unlocked null test avoids taking the lock on every read, and
        /// the second test inside the lock stops two threads that both saw null from creating two
        /// instances.
        /// </summary>
        public static AppManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (obj)
                    {
                        if (instance == null)
                        {
                            instance = new AppManager();
                        }
                    }
                }
                return instance;
            }
        }
        private static string RootPath
        {
            get
            {
                // Uses the folder of the executing assembly rather than the current directory, so
                // settings are found wherever the program is launched from.
                var loc = Assembly.GetExecutingAssembly().Location;
                return Path.GetDirectoryName(loc);
            }
        }
        private static string CommunicationSettingsPath
        {
            get
            {
                return Path.Combine(RootPath, "Settings/CommunicationSettings.xml");
            }
        }
        public ObservableCollection<ModuleUpgradeSetting> ModuleUpgradeSettings
        {
            get { return _ModuleUpgradeSettings; }
            set { SetPropertyValue(ref _ModuleUpgradeSettings, value, () => ModuleUpgradeSettings); }
        }
        public ObservableCollection<CommunicationSetting> CommunicationSettings
        {
            get { return _CommunicationSettings; }
            set { SetPropertyValue(ref _CommunicationSettings, value, () => CommunicationSettings); }
        }
        public ObservableCollection<UpgradeModule> UpgradeModules
        {
            get { return _UpgradeModules; }
            set { SetPropertyValue(ref _UpgradeModules, value, () => UpgradeModules); }
        }
        public string Mgs
        {
            get { return _Mgs; }
            set { SetPropertyValue(ref _Mgs, value, () => Mgs); }
        }
        public bool IsModuleScaning
        {
            get { return _IsModuleScaning; }
            set { SetPropertyValue(ref _IsModuleScaning, value, () => IsModuleScaning); }
        }
        public bool RequestModuleScanStop
        {
            get { return _RequestModuleScanStop; }
            set { SetPropertyValue(ref _RequestModuleScanStop, value, () => RequestModuleScanStop); }
        }
        public int ModuleScanCount
        {
            get { return _ModuleScanCount; }
            set { SetPropertyValue(ref _ModuleScanCount, value, () => ModuleScanCount); }
        }
        public int ModuleScanIndex
        {
            get { return _ModuleScanIndex; }
            set { SetPropertyValue(ref _ModuleScanIndex, value, () => ModuleScanIndex); }
        }
        public bool AllIsSelect
        {
            get { return _AllIsSelect; }
            // Only when SetPropertyValue reports a change is every module's ISelected set to the
            // new value. Assigning the same value again leaves individual row choices untouched.
            set { if(SetPropertyValue(ref _AllIsSelect, value, () => AllIsSelect))
                {
                    UpgradeModules.ForEach(module =>
                    {
                        module.ISelected = value;
                    });

                } }
        }
        /// <summary>
        /// Pairs a link being probed with IsUsed. Once a device is accepted on that link, IsUsed
        /// stops any later setting from claiming it in the same scan.
        /// </summary>
        public class CommConfigScan
        {
            public CommConfig CommConfig { get; set; }
            public bool IsUsed { get; set; }
            public Semaphore UsedSemaphore { get; set; }

        }

        #endregion

        #region Methods
        /// <summary>
        /// 外发升级软件加载
        /// </summary>
        private void LoadUpdateModuleSettings()
        {

            // Every UpgradeSetting*.xml file in the FirmwareProgram folder becomes one
            // ModuleUpgradeSetting. If there are no files, the collection stays empty and nothing
            // can match during a scan.
            var file_location = Path.Combine(RootPath, "FirmwareProgram");
            var files = FileHelper.GetFiles(file_location, "UpgradeSetting*.xml");
            var moduleSettings = new List<ModuleUpgradeSetting>();
            if (files != null && files.Count > 0)
            {
                foreach (var file in files)
                {
                    moduleSettings.Add(ModuleUpgradeSetting.Load<ModuleUpgradeSetting>(file));
                }
            }
            if (moduleSettings.Count > 0)
            {
                // Sorts by the stored Priority and then renumbers it to the sorted position. For
                // example, priorities 5, 2, 9 load as 1, 0, 2. OrderBy is stable, so equal
                // priorities keep file order.
                moduleSettings = moduleSettings.OrderBy(o => o.Priority).ToList();
                moduleSettings.ForEach(s =>
                {
                    s.GetModuleImage();
                    s.Priority = moduleSettings.IndexOf(s);
                    // The remote service is enabled exactly when the setting is not local.
                    s.SetRemoteServiceEnable(!s.IsLocal);
                    s.InitUpgradeFile();
                    // Uses the string literal as the lock object for each ItemsSource. Because
                    // identical literals are interned, every setting shares the same lock object
                    // for cross-thread binding access.
                    BindingOperations.EnableCollectionSynchronization(s.ItemsSource, "LOCK");
                    ModuleUpgradeSettings.Add(s);
                });
                
            }
        }

        /// <summary>
        /// 通讯配置加载
        /// </summary>
        private void LoadCommunicationSettings()
        {
            // Reads the file as UTF-16. SaveCommunicationSettings writes with the same encoding,
            // so the two must stay matched. Replacing the whole collection raises a change
            // notification for bindings.
            CommunicationSettings = XmlSerializeUtil.XmlDeserializeFromFile<ObservableCollection<CommunicationSetting>>(CommunicationSettingsPath, Encoding.Unicode);
            CommunicationSettings.ForEach(c =>
            {
                // Priority becomes the entry's position in the file, starting at 0.
                c.Priority = CommunicationSettings.IndexOf(c);
            });
        }

        /// <summary>
        /// 扫描更新模块
        /// </summary>
        private void ScanModule()
        {
            // Exchange returns the previous value, so a result of 1 means another scan holds the
            // gate. That caller returns before the try block, so it never resets the gate held by
            // the running scan.
            if (Interlocked.Exchange(ref interLockedNumber, 1) == 1)
                return;
            
            Instance.Mgs = Application.Current.FindResource("StatusMessage_Scanning").ToString();
            ModuleScanCount = 1;
            ModuleScanIndex = 1;
            List<Task> tasks = new List<Task>();
            try
            {
                // The first progress phase counts the communication settings being expanded into
                // links.
                ModuleScanCount = CommunicationSettings.Count();
                ModuleScanIndex = 0;
                // Removes duplicate links across settings by key, and the first occurrence wins.
                // For example, two settings that both produce the same serial link yield one
                // entry.
                Dictionary<string, CommConfig> dicCommConfigs = new Dictionary<string, CommConfig>();
                CommunicationSettings.ForEach(comm =>
                   {
                       ModuleScanIndex++;
                       var list_comm = comm.ToCommConfigs();
                       if (list_comm != null && list_comm.Count > 0)
                       {
                           list_comm.ForEach(c =>
                           {
                               if (!dicCommConfigs.ContainsKey(c.ToCommConfigKey()))
                               {
                                   dicCommConfigs.Add(c.ToCommConfigKey(), c);
                               }
                           });
                       }
                   });
                var list_comm_config = dicCommConfigs.Values.ToList();
                //已经关闭的设备进行清除
                var waitClearModules = UpgradeModules.AsParallel().Where(m => !m.UpgradeDevice.IsUpgrading).ToList();
                if (waitClearModules == null)
                {
                    waitClearModules = new List<UpgradeModule>();
                }
                else if (waitClearModules.Count > 0)
                {
                    waitClearModules.ForEach(m =>
                    {
                        m.UpgradeDevice.Close();
                        RemoveUpgradeModules(m);
                    });
                    waitClearModules.Clear();
                }
                var commConfigKeys = list_comm_config.AsParallel().Select(comm => comm.ToCommConfigKey()).ToList();
                // Also drops modules whose key is no longer among the configured links, even ones
                // that are upgrading. The list is locked because ForAll adds from several threads.
                DicUpgradeModules.AsParallel().ForAll(m =>
                {
                    if (!commConfigKeys.Contains(m.Key))
                    {
                        lock (waitClearModules)
                        {
                            waitClearModules.Add(m.Value);
                        }
                    }
                });
                if (waitClearModules.Count > 0)
                {
                    waitClearModules.ForEach(m =>
                    {
                        m.UpgradeDevice.Close();
                        RemoveUpgradeModules(m);
                    });
                    waitClearModules.Clear();
                }
                // A stop request here leaves the list already cleaned but probes nothing; the
                // finally block still resets the gate and counters.
                if (RequestModuleScanStop)
                {
                    return;
                }
                // Only links with no surviving module are probed. For example, with 5 configured
                // links and 2 still upgrading, 3 are probed.
                list_comm_config = list_comm_config.AsParallel().Where(comm => !DicUpgradeModules.ContainsKey(comm.ToCommConfigKey())).ToList();
                if (list_comm_config.Count <= 0)
                {
                    return;
                }
                if (RequestModuleScanStop)
                {
                    return;
                }
                // The second progress phase counts the links about to be probed.
                ModuleScanCount = list_comm_config.Count;
                ModuleScanIndex = 0;

                Semaphore mySemaphore = new Semaphore(10, 10);
                List<CommConfigScan> commConfigScans = list_comm_config.Select(c => new CommConfigScan() { CommConfig = c, IsUsed = false, UsedSemaphore = new Semaphore(1, 1) }).ToList();
                
                // Links are processed one after another on the scan thread, and each probe blocks
                // until it finishes.
                commConfigScans.ForEach(o =>
                {
                    ModuleScanIndex++;
                    //启动USB安装
                    if(o.CommConfig is USBConfig)
                    {
                        // For USB links, the driver state is checked by Vid and Pid before
                        // probing, and the scan thread waits for the answer.
                        Task<bool> task = USBInstallHelper.CheckStateAsync((o.CommConfig as USBConfig).Vid, (o.CommConfig as USBConfig).Pid);
                        Task.WaitAll(task);
                        if(!task.Result)
                        {
                            // Installation is attempted only when a driver.install archive sits in
                            // the base directory and no extracted driver folder already exists
                            // under the temp path.
                            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "driver.install"))
                            {
                                ZipHelper zipHelper = new ZipHelper();
                                string temppath = "C:/Temp";
                                if (!Directory.Exists(temppath))
                                    Directory.CreateDirectory(temppath);
                                if(!Directory.Exists(temppath + "/driver"))
                                {
                                    // Extract reports success as a bool, and setup runs only when
                                    // it succeeds.
                                    bool readme = zipHelper.Extract(AppDomain.CurrentDomain.BaseDirectory + "driver.install", "<zip-password>", temppath);
                                    if (readme)
                                    {
                                        Instance.Mgs = Application.Current.FindResource("StatusMessage_DeviceStart").ToString();
                                        // Waits for the driver setup, then pauses ten seconds
                                        // before going on to probe this link.
                                        Task.WaitAll(USBInstallHelper.SetupAsync());
                                        Thread.Sleep(10000);
                                        // Deletes only the extracted driver subfolder, so the next
                                        // missing-driver case extracts again.
                                        if (Directory.Exists(temppath + "/driver"))
                                            Directory.Delete(temppath + "/driver", true);
                                        Instance.Mgs = Application.Current.FindResource("StatusMessage_DeviceFinish").ToString();
                                    }
                                }
                                
                            }
                        }
                        else
                        {
                            LogClass.WriteLog("驱动设备已有，无需安装----");
                        }
                    }

                    // Skips the probe when a stop was requested or the link has already been
                    // claimed.
                    if (RequestModuleScanStop || o.IsUsed)
                    {
                        return;
                    }
                    string version = string.Empty;
                    try
                    {
                        // The scan result is a version string, and DeviceVerTypeToModule turns it
                        // into the module name that must equal a setting's Name.
                        version = o.CommConfig.GetScanResult();
                        string moduleName = DeviceVerTypeToModule.Parse(version);
                        // Ethernet links, and serial links at 4800 baud on any port other than
                        // COM1 (compared case-insensitively), are forced to the name DPSEX
                        // whatever the version string says.
                        if (o.CommConfig is EthernetConfig || (o.CommConfig is SerialPortConfig && (o.CommConfig as SerialPortConfig).SPName.ToUpper()!= "COM1" &&(o.CommConfig as SerialPortConfig).Bauds == 4800)) moduleName = "DPSEX";     //要求, IP通迅设备名称固定为"DPSEX"
                        // A return inside this lambda skips only the current setting. Because the
                        // settings are in priority order, the first matching setting to accept the
                        // device claims the link.
                        ModuleUpgradeSettings.ForEach(module =>
                        {
                            if (RequestModuleScanStop) return;
                            if (moduleName != module.Name) return;
                            // The device type is looked up by its simple name in the assembly
                            // named by the setting, and the first match is used. If no type
                            // matches, the setting is passed over.
                            Assembly assembly = Assembly.Load(module.DeviceAssembly);
                            Type type = assembly.GetTypes().Where(t => t.Name == module.DeviceName).FirstOrDefault();
                            // The setting's own CommConfigs must match the probed link, so a name
                            // match alone is not enough.
                            if (type != null && !o.IsUsed && module.CommConfigs.Any(c => c.IsMatch(o.CommConfig)))
                            {
                                BaseDevice device = Activator.CreateInstance(type) as BaseDevice;
                                if (device != null)
                                {
                                    device.CommConfigs = new ObservableCollection<CommConfig> { o.CommConfig };
                                    device.CommConfig = device.CommConfigs.FirstOrDefault();
                                    if (device.CommConfig is SerialPortConfig)
                                    {
                                        // Looks up the USB information entry whose value is this
                                        // serial port name and stores its key as the device
                                        // location. The null-conditional operators only cover a
                                        // null result from GatherUsbInformation.
                                        device.DeviceLocation =USBHelper.GatherUsbInformation()?.Where(key => key.Value == (device.CommConfig as SerialPortConfig).SPName)?.FirstOrDefault().Key;
                                    }
                                    // Every branch below closes the device before the loop moves
                                    // on, so a probe never leaves the link open. An accepted
                                    // module therefore holds a closed device.
                                    if (device.Open())
                                    {
                                        if (device is UpgradeDevice)
                                        {
                                            UpgradeDevice upgradeDevice = device as UpgradeDevice;
                                            upgradeDevice.SetUpgradeInfo(new UpgradeInfo());
                                            // For ConST320EX devices, the category picks the
                                            // setting whose file path contains PTREX or PGCEX.
                                            // Otherwise the matched setting is kept with DPCEX
                                            // selected. Reassigning module changes only this
                                            // lambda's local variable.
                                            if (upgradeDevice is ConST320EX)
                                            {
                                                module.SelectedItem = "DPCEX";
                                                if ((upgradeDevice as ConST320EX).Category == CategoryEnum.PTR)
                                                {
                                                    module=ModuleUpgradeSettings.FirstOrDefault(file=>file.FileSettingPath.Contains("PTREX"));
                                                    module.SelectedItem = "PTREX";
                                                }
                                                else if ((upgradeDevice as ConST320EX).Category == CategoryEnum.PGC)
                                                {
                                                    module = ModuleUpgradeSettings.FirstOrDefault(file => file.FileSettingPath.Contains("PGCEX"));
                                                    module.SelectedItem = "PGCEX";

                                                }
                                            }
                                            // A version string starting with "BRILERO-HOST" overrides
                                            // any earlier choice with the first setting whose name
                                            // contains CONST602.
                                            if (version.StartsWith("BRILERO-HOST"))
                                            {
                                                module = ModuleUpgradeSettings.FirstOrDefault(file => file.Name.ToUpper().Contains("CONST602"));
                                            }
                                            // The device receives a copy made by Clone instead of
                                            // the shared setting, and the upgrade file is loaded
                                            // through it.
                                            UpgradeSetting upSetting = module.Clone() as UpgradeSetting;
                                            upgradeDevice.SetUpgradeSetting(upSetting);
                                            upgradeDevice.LoadUpgradeFile();

                                            // Carries the selection chosen above over to the copy
                                            // the device uses.
                                            upSetting.SelectedItem = module.SelectedItem;  
                                            // A device is accepted only when both checks pass. It
                                            // then claims the link, is added already selected, and
                                            // reads its upgrade info and version before being
                                            // closed.
                                            if (upgradeDevice.IsVersionMatching() && upgradeDevice.IsUpgradable())
                                            {
                                                o.IsUsed = true;
                                                UpgradeModule upgradeModule = new UpgradeModule();
                                                upgradeModule.UpgradeDevice = upgradeDevice;
                                                upgradeModule.ISelected = true;
                                                AddUpgradeModules(upgradeModule);
                                                upgradeDevice.GetUpgradeInfo();
                                                upgradeDevice.RefreshUpdateVersion();
                                                upgradeDevice.Close();
                                            }
                                            else
                                            {
                                                device.Close();
                                            }
                                        }
                                        else
                                        {
                                            device.Close();
                                        }
                                    }
                                    else
                                    {
                                        device.Close();
                                    }
                                }
                            }
                        });
                    }
                    catch (Exception e)
                    {
                        // A failure on one link is logged by message only, and the scan continues
                        // with the next link.
                        LogClass.RuningLog(e.Message);
                    }
                });

            }
            catch (Exception e)
            {
                LogClass.RuningLog(e.Message);
            }
            finally
            {
                // Runs on every path after the gate was taken, including stop requests and early
                // returns. It reopens the gate and resets progress to 1 of 1.
                Interlocked.Exchange(ref interLockedNumber, 0);
                ModuleScanCount = 1;
                ModuleScanIndex = 1;
                Instance.Mgs = Application.Current.FindResource("StatusMessage_Scanned").ToString();
            }
        }

        /// <summary>
        /// Looks the entry up by the device's key, so the instance removed from UpgradeModules is
        /// the one stored in the dictionary. Its detail window is closed before removal.
        /// </summary>
        private void RemoveUpgradeModules(UpgradeModule module)
        {
            DispatcherHelper.CheckInvoke(() =>
            {
                lock (DicUpgradeModules)
                {
                    if (DicUpgradeModules.ContainsKey(module.UpgradeDevice.CommConfig.ToCommConfigKey()))
                    {
                        CloseUpgradeDetailsWin(module.UpgradeDevice.CommConfig.ToCommConfigKey());
                        UpgradeModules.Remove(DicUpgradeModules[module.UpgradeDevice.CommConfig.ToCommConfigKey()]);
                        DicUpgradeModules.Remove(module.UpgradeDevice.CommConfig.ToCommConfigKey());
                    }
                }
            });
        }
        /// <summary>
        /// Empties both the dictionary and the bound list together under the same lock used by add
        /// and remove.
        /// </summary>
        private void ClearUpgradeModules()
        {
            DispatcherHelper.CheckInvoke(() =>
            {
                lock (DicUpgradeModules)
                {
                    DicUpgradeModules.Clear();
                    UpgradeModules.Clear();
                }
            });
        }
        /// <summary>
        /// A module for a key that already exists replaces the old one and moves to the end of the
        /// list. Index records the position at insertion and is not updated by later removals.
        /// </summary>
        private void AddUpgradeModules(UpgradeModule module)
        {
            DispatcherHelper.CheckInvoke(() =>
            {
                lock (DicUpgradeModules)
                {
                    if (DicUpgradeModules.ContainsKey(module.UpgradeDevice.CommConfig.ToCommConfigKey()))
                    {
                        UpgradeModules.Remove(DicUpgradeModules[module.UpgradeDevice.CommConfig.ToCommConfigKey()]);
                        DicUpgradeModules[module.UpgradeDevice.CommConfig.ToCommConfigKey()] = module;
                        UpgradeModules.Add(module);
                        module.Index = UpgradeModules.IndexOf(module);
                    }
                    else
                    {
                        DicUpgradeModules.Add(module.UpgradeDevice.CommConfig.ToCommConfigKey(), module);
                        UpgradeModules.Add(module);
                        module.Index = UpgradeModules.IndexOf(module);
                    }
                }
            });
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Loads both setting sets. This must happen before the first scan, which reads them.
            this.LoadUpdateModuleSettings();
            this.LoadCommunicationSettings();
        }
        /// <summary>
        /// 停止升级
        /// </summary>
        public bool StopUpgrading()
        {
            // Waits only if at least one upgrading module's setting is named ConST320EX or
            // ConST221_2. In that case it stops every upgrading module, then polls once a second
            // with no time limit until none is upgrading. Otherwise it returns at once. The result
            // is always true.
            List<UpgradeModule> modules = UpgradeModules.Where(m => m.UpgradeDevice.IsUpgrading).ToList();
            var specialModule = modules.Where(o => o.UpgradeDevice.UpgradeSetting.Name == "ConST320EX" || o.UpgradeDevice.UpgradeSetting.Name == "ConST221_2").ToList().Count;
            if(specialModule > 0)
            {
                if (modules != null && modules.Count > 0)
                {
                    modules.ForEach(m =>
                    {
                        if (m.UpgradeDevice.IsUpgrading)
                        {
                            m.UpgradeDevice.StopUpgrade();
                        }
                    });
                    Task.Delay(1000).Wait();
                }
                modules = UpgradeModules.Where(m => m.UpgradeDevice.IsUpgrading).ToList();

                while (modules != null && modules.Count > 0)
                {
                    Task.Delay(1000).Wait();
                    modules = UpgradeModules.Where(m => m.UpgradeDevice.IsUpgrading).ToList();
                }
            }
           
            return true;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // Closes the device of every listed module. The list itself is left as it is.
            UpgradeModules.ForEach(m =>
            {
                m.UpgradeDevice.Close();
            });
        }
        /// <summary>
        /// 保存外发升级软件配置
        /// </summary>
        public void SaveUpdateModuleSettings()
        {
            // Each setting saves itself and no combined file is written.
            ModuleUpgradeSettings.ForEach(m =>
            {
                m.Save();
            });
        }
        /// <summary>
        /// 保存通讯配置
        /// </summary>
        public void SaveCommunicationSettings()
        {
            XmlSerializeUtil.XmlSerializeToFile(CommunicationSettings, CommunicationSettingsPath, Encoding.Unicode);
        }

        /// <summary>
        /// 启动模块扫描
        /// </summary>
        public void StartScanModule()
        {
            // A scan that is still running, or one that ended in a fault or cancellation, prevents
            // a new task from starting.
            if (task_scanModule == null || task_scanModule.Status == TaskStatus.RanToCompletion)
            {
                task_scanModule = Task.Run(() =>
                {
                    // IsModuleScaning is true for the whole task. The stop flag is cleared before
                    // and after ScanModule, so a stop request affects only the scan in progress.
                    IsModuleScaning = true;
                    if (RequestModuleScanStop)
                    {
                        RequestModuleScanStop = false;
                    }
                    ScanModule();
                    if (RequestModuleScanStop)
                    {
                        RequestModuleScanStop = false;
                    }
                    IsModuleScaning = false;
                });
            }
        }
        /// <summary>
        /// 停止模块扫描
        /// </summary>
        public void StopScanModule()
        {
            // Sets the flag on a background task and returns at once. The running scan notices it
            // at its next check rather than stopping immediately.
            Task.Run(() =>
            {
                this.RequestModuleScanStop = true;
            });
        }
        /// <summary>
        /// 注册模块升级详情Vm
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public bool RegisterUpgradeDetailsViewModel(ModuleUpgradeDetailsViewModel vm)
        {
            // Returns true when the key is new. Otherwise it restores and focuses the window
            // already registered for that link and returns false, so the caller should not open a
            // second one.
            string key = vm.UpgradeModule.UpgradeDevice.CommConfig.ToCommConfigKey();
            if (!DicUpgradeDetailsViewModel.ContainsKey(key))
            {
                DicUpgradeDetailsViewModel.Add(key, vm);
                return true;
            }
            else
            {
                if (DicUpgradeDetailsViewModel[key].BindingWin != null)
                {
                    DicUpgradeDetailsViewModel[key].BindingWin.Focus();
                    DicUpgradeDetailsViewModel[key].BindingWin.Activate();
                    DicUpgradeDetailsViewModel[key].BindingWin.Show();
                    DicUpgradeDetailsViewModel[key].BindingWin.WindowState = WindowState.Normal;
                }
                return false;
            }
        }
        /// <summary>
        /// 注销模块升级详情Vm
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public bool CancellationUpgradeDetailsViewModel(ModuleUpgradeDetailsViewModel vm)
        {
            // Removes the registration for the module's link and returns false when none exists.
            string key = vm.UpgradeModule.UpgradeDevice.CommConfig.ToCommConfigKey();
            if (DicUpgradeDetailsViewModel.ContainsKey(key))
            {
                DicUpgradeDetailsViewModel.Remove(key);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 关闭模块升级详情界面
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool CloseUpgradeDetailsWin(string key)
        {
            // Closes the bound window if there is one but leaves the registry entry in place, so
            // the key stays registered until it is cancelled.
            if (DicUpgradeDetailsViewModel.ContainsKey(key))
            {
                if (DicUpgradeDetailsViewModel[key].BindingWin != null)
                {
                    DicUpgradeDetailsViewModel[key].BindingWin.Close();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 启动升级
        /// </summary>
        /// <param name="upgradeModule"></param>
        /// <returns></returns>
        public UpgradeInfo StartUpgrade(IUIVisualizer uiVisualizer, UpgradeModule upgradeModule)
        {
            // The returned UpgradeInfo is newly created and not filled by the upgrade. Upgrade
            // runs on a background task and this method returns before it finishes. A module that
            // is already upgrading is not started again.
            UpgradeInfo upgradeInfo = new UpgradeInfo();
            if (!upgradeModule.UpgradeDevice.IsUpgrading)
            {
                Task.Run(() =>
                {
                    upgradeModule.UpgradeDevice.Upgrade();
                });
            }
            return upgradeInfo;
        }
        /// <summary>
        /// 停止升级
        /// </summary>
        /// <param name="upgradeModule"></param>
        /// <returns></returns>
        public void StopUpgrade(UpgradeModule upgradeModule)
        {
            // Stop is requested on a background task and this method does not wait for the upgrade
            // to end.
            Task.Run(() =>
            {
                upgradeModule.UpgradeDevice.StopUpgrade();
            });
        }
        #endregion
    }
}
