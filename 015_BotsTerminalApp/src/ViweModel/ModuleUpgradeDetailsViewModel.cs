/*
 * Drives the upgrade window for one UpgradeModule. It wires commands to connect, configure,
 * upgrade, stop and refresh that module's device, and it starts a background refresh of the
 * current and package versions as soon as it is constructed. Slow device calls run through
 * Task.Run, and status text goes to UpgradeInfo.ProgressBarValueStr. Starting, stopping and
 * shutdown are delegated to the AppManager singleton. Settings and main information are edited on
 * copies in modal dialogs and written back only after a true result. Closing takes two passes: the
 * first closing event is cancelled, upgrading is stopped behind a progress dialog, and then the
 * window is closed again.
 */
using Bots.Terminal.App.Models;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Metro.Controls;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("ModuleUpgradeDetailsViewModel")]
    public class ModuleUpgradeDetailsViewModel : TestBench.MVVM.Windows.Mvvm.ViewModel
    {
        [Import]
        IUIVisualizer _uiVisualizer = null;
        public UpgradeModule _UpgradeModule;
        public UpgradeModule UpgradeModule
        {
            get { return _UpgradeModule; }
            set { SetPropertyValue(ref _UpgradeModule, value, () => UpgradeModule); }
        }



        /// <summary>
        /// 连接
        /// </summary>
        public IDelegateCommand DeviceConnectCommand { get; private set; }
        /// <summary>
        /// 断开
        /// </summary>
        public IDelegateCommand DeviceDisconnectCommand { get; private set; }
        /// <summary>
        /// 打开升级配置
        /// </summary>
        public IDelegateCommand UpgradeSettingViewCommand { get; private set; }
        /// <summary>
        /// 开始升级
        /// </summary>
        public IDelegateCommand DeviceUpgradeCommand { get; private set; }
        /// <summary>
        /// 终止升级
        /// </summary>
        public IDelegateCommand DeviceStopUpgradeCommand { get; private set; }
        /// <summary>
        /// 终端主要信息初始化命令
        /// </summary>
        public IDelegateCommand MainInformationInitializationCommand { get; private set; }
        /// <summary>
        /// 刷新 终端主要信息命令
        /// </summary>
        public IDelegateCommand MainInformationRefreshCommand { get; private set; }
        /// <summary>
        /// 刷新 升级版本命令
        /// </summary>
        public IDelegateCommand UpdateVersionRefreshCommand { get; private set; }

        /// <summary>
        /// 关闭
        /// </summary>
        public IDelegateCommand CloseCommand { get; private set; }
        /// <summary>
        /// 加载关闭
        /// </summary>
        public IDelegateCommand ClosingCommand { get; private set; }


        /// <summary>
        /// 窗口关闭
        /// </summary>
        private bool IsClosed = false;

        /// <summary>
        /// upgrade must be non-null and carry an UpgradeDevice, because the command predicates and
        /// the startup task dereference UpgradeModule.UpgradeDevice without checks.
        /// </summary>
        public ModuleUpgradeDetailsViewModel(UpgradeModule upgrade)
        {
            UpgradeModule = upgrade;

            // Connect and disconnect take the module as their command parameter. Connect is
            // enabled only while the device is disconnected and disconnect only while it is
            // connected; a null parameter disables both.
            DeviceConnectCommand = new DelegateCommand<UpgradeModule>(DeviceConnect, (UpgradeModule upgradeModule) =>
            {
                if (upgradeModule == null)
                {
                    return false;
                }
                return !upgradeModule.UpgradeDevice.IsConnected;
            });
            DeviceDisconnectCommand = new DelegateCommand<UpgradeModule>(DeviceDisconnect, (UpgradeModule upgradeModule) =>
            {
                if (upgradeModule == null)
                {
                    return false;
                }
                return UpgradeModule.UpgradeDevice.IsConnected;
            });
            UpgradeSettingViewCommand = new DelegateCommand(OpenUpgradeSettingView);
            DeviceUpgradeCommand = new DelegateCommand(DeviceUpgrade);
            DeviceStopUpgradeCommand = new DelegateCommand(DeviceStopUpgrade);
            // These three commands are disabled while the device is upgrading, and their handlers
            // repeat the IsUpgrading check before doing any work.
            MainInformationInitializationCommand = new DelegateCommand(MainInformationInitialization, () => { return !UpgradeModule.UpgradeDevice.IsUpgrading; });
            MainInformationRefreshCommand = new DelegateCommand(MainInformationRefresh, () => { return !UpgradeModule.UpgradeDevice.IsUpgrading; });
            UpdateVersionRefreshCommand = new DelegateCommand(UpdateVersionRefresh, () => { return !UpgradeModule.UpgradeDevice.IsUpgrading; });



            // CloseCommand only requests the close. ClosingCommand receives the window's
            // CancelEventArgs, which lets OnClosing veto the close.
            CloseCommand = new DelegateCommand(Close);
            ClosingCommand = new DelegateCommand<CancelEventArgs>(OnClosing);


            // 初始化数据
            Task.Run(() =>
            {
                #region 刷新当前版本
                // 刷新当前版本
                UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = System.Windows.Application.Current.FindResource("LoadingCurrentVersion").ToString();
                // The current version is read first and the package version second, so
                // IsMatchVersion is only consulted after both refreshes have finished.
                UpgradeModule.UpgradeDevice.RefreshCurrentVersion();
                #endregion

                #region 刷新文件版本
                //刷新文件版本
                UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = string.Empty;
                UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = System.Windows.Application.Current.FindResource("LoadingPackage").ToString();
                UpgradeModule.UpgradeDevice.RefreshUpdateVersion();

                // On a mismatch the status line keeps a prompt from the LookDeviceSceen resource;
                // on a match it is cleared.
                if (!UpgradeModule.UpgradeDevice.IsMatchVersion)
                {
                    UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = System.Windows.Application.Current.FindResource("LookDeviceSceen").ToString();
                }
                else
                {
                    UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = string.Empty;
                }
                #endregion
            });
        }


        public virtual void DeviceConnect(UpgradeModule upgradeModule)
        {
            // 打开设备
            upgradeModule.UpgradeDevice.Open();
        }


        protected void DeviceDisconnect(UpgradeModule upgradeModule)
        {
            // 关闭设备
            upgradeModule.UpgradeDevice.Close();
        }

        /// <summary>
        /// 开始升级
        /// </summary>
        protected void DeviceUpgrade()
        {
            // The AppManager receives the visualizer together with this module; the UpgradeInfo it
            // returns is not used further here.
            UpgradeInfo a = AppManager.Instance.StartUpgrade(_uiVisualizer, UpgradeModule);
        }

        protected void DeviceStopUpgrade()
        {
            AppManager.Instance.StopUpgrade(UpgradeModule);
        }

        /// <summary>
        /// 打开升级配置窗体
        /// </summary>
        private void OpenUpgradeSettingView()
        {
            if (!UpgradeModule.UpgradeDevice.IsUpgrading)
            {
                // The dialog edits a clone, so cancelling leaves the device's live setting
                // untouched. Nothing happens at all while an upgrade is running.
                ModuleUpgradeConfigViewModel vm = new ModuleUpgradeConfigViewModel()
                {
                    UpgradConfig = UpgradeModule.UpgradeDevice.UpgradeSetting.Clone() as UpgradeSetting
                };

                bool? dialogResult = _uiVisualizer.ShowDialog("Bots.Terminal_ModuleUpgradeConfig", vm);
                if (dialogResult == true)
                {
                    // On OK the edited clone replaces the device setting on a worker thread, and
                    // only the package version is refreshed, not the current version.
                    Task.Run(() =>
                    {
                        // 重新赋值升级设置
                        UpgradeModule.UpgradeDevice.UpgradeSetting = vm.UpgradConfig;
                        #region 刷新文件版本
                        //刷新文件版本
                        UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LoadingPackage").ToString();
                        UpgradeModule.UpgradeDevice.RefreshUpdateVersion();

                        if (!UpgradeModule.UpgradeDevice.IsMatchVersion)
                        {
                            UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LookDeviceSceen").ToString();
                        }
                        else
                        {
                            UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = string.Empty;
                        }
                        #endregion
                    });
                }
            }
        }

        /// <summary>
        /// 终端主要信息初始化
        /// </summary>
        private void MainInformationInitialization()
        {
            if (!UpgradeModule.UpgradeDevice.IsUpgrading)
            {
                // The dialog works on a copy of MainInfoList, so its edits reach the device only
                // through the OK branch below.
                ModuleInitializationViewModel vm = new ModuleInitializationViewModel()
                {
                    MainInfos = TestBench.Util.ObjeckEX.Clone(UpgradeModule.UpgradeDevice.UpgradeInfo.MainInfoList)
                };

                bool? dialogResult = _uiVisualizer.ShowDialog("Bots.Terminal_ModuleInitialization", vm);
                if (dialogResult == true)
                {
                    Task.Run(() =>
                    {
                        // Order matters here: the edited entries are added to UpgradeInfo first,
                        // then initialization runs on the device, and finally the main information
                        // is read back.
                        UpgradeModule.UpgradeDevice.UpgradeInfo.AddMainInfos(vm.MainInfos);
                        UpgradeModule.UpgradeDevice.InitializationMainInformation();
                        UpgradeModule.UpgradeDevice.RefreshMainInformation();
                    });
                }
            }
        }


        /// <summary>
        /// 刷新终端主要信息
        /// </summary>
        private void MainInformationRefresh()
        {
            // The read runs on a worker thread so the UI stays responsive; it is skipped while an
            // upgrade is running.
            if (!UpgradeModule.UpgradeDevice.IsUpgrading)
            {
                Task.Run(() =>
                {
                    UpgradeModule.UpgradeDevice.RefreshMainInformation();
                });
            }
        }
        /// <summary>
        /// Refreshes both the current and the package version, in the same order as the
        /// constructor's startup task, but without first showing the LoadingCurrentVersion text.
        /// </summary>
        private void UpdateVersionRefresh()
        {
            if (!UpgradeModule.UpgradeDevice.IsUpgrading)
            {
                #region 刷新文件版本
                Task.Run(() =>
                {
                    #region 刷新当前版本
                    // 刷新当前版本
                    UpgradeModule.UpgradeDevice.RefreshCurrentVersion();
                    #endregion

                    #region 刷新升级版本
                    UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LoadingPackage").ToString();
                    UpgradeModule.UpgradeDevice.RefreshUpdateVersion();
                    if (!UpgradeModule.UpgradeDevice.IsMatchVersion)
                    {
                        UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = Application.Current.FindResource("LookDeviceSceen").ToString();
                    }
                    else
                    {
                        UpgradeModule.UpgradeDevice.UpgradeInfo.ProgressBarValueStr = string.Empty;
                    }
                    #endregion
                });
                #endregion
            }
        }


        /// <summary>
        /// 关闭
        /// </summary>
        private void Close()
        {
            // Passes false as the close result; the actual shutdown work is done in OnClosing.
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="e"></param>
        private async void OnClosing(CancelEventArgs e)
        {
            // First pass: the event must be cancelled before the first await, because an async
            // void handler returns to the window at that point. Once ConfirmClose yields true,
            // IsClosed is set and the window is closed again, so the re-entered pass skips this
            // block.
            if (!IsClosed)
            {
                e.Cancel = true;
                bool reslut = await ConfirmClose();
                if (reslut)
                {
                    IsClosed = true;
                    BindingWin.Close();
                }
            }

            AppManager.Instance.Close();
            AppManager.Instance.CancellationUpgradeDetailsViewModel(this);
        }

        /// <summary>
        /// Always resolves to true. When a window is bound, it must be a MetroWindow, and it shows
        /// an indeterminate progress dialog until stopping the upgrade completes.
        /// </summary>
        private async Task<bool> ConfirmClose()
        {
            if (BindingWin != null)
            {
                TestBench.Metro.Controls.MetroWindow win = BindingWin as TestBench.Metro.Controls.MetroWindow;
                TestBench.Metro.Controls.Dialogs.ProgressDialogController controller = await TestBench.Metro.Controls.Dialogs.DialogManager.ShowProgressAsync(win, Application.Current.FindResource("MessageTitel_Closing").ToString(), Application.Current.FindResource("MessageContent_StopUpgrading").ToString(),false, null);
                controller.SetIndeterminate();
                // StopUpgrading runs off the UI thread so the progress dialog stays responsive
                // while the call blocks.
                await Task.Run(() =>
                {
                    AppManager.Instance.StopUpgrading();
                });
                await controller.CloseAsync();
                return true;

            }
            return true;
        }
    }
}
