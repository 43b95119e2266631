/*
 * Backs the module-upgrade configuration dialog, which edits an UpgradeSetting the caller assigns
 * before showing it (the details view model passes a clone). Assigning a non-null setting also
 * loads the window title from application resources. The per-file commands receive the UpgradeFile
 * as a parameter. A local choice goes through a Windows Forms file dialog and a remote choice
 * through a nested RemoteUpgradeFileSelectViewModel dialog; on success either one marks the file
 * as manually selected and calls InitFile. OKCommand closes with true so the caller adopts the
 * edited setting.
 */
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Device.Upgrade;
using System.ComponentModel.Composition;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("ModuleUpgradeConfigViewModel")]
    public class ModuleUpgradeConfigViewModel : TestBench.MVVM.Windows.Mvvm.ViewModel
    {
        [Import]
        IUIVisualizer _uiVisualizer = null;

        private string _WinTitle;
        /// <summary>
        /// 窗体标题
        /// </summary>
        public string WinTitle
        {
            get { return _WinTitle; }
            set { SetPropertyValue(ref _WinTitle, value, () => WinTitle); }
        }

        public UpgradeSetting _UpgradConfig;
        public UpgradeSetting UpgradConfig
        {
            get { return _UpgradConfig; }
            set
            {
                // The title is refreshed only when SetPropertyValue returns true and the new value
                // is not null; assigning null keeps the previous title.
                if (SetPropertyValue(ref _UpgradConfig, value, () => UpgradConfig))
                {
                    if (_UpgradConfig != null)
                    {
                        WinTitle = System.Windows.Application.Current.FindResource("ModuleUpgradeConfig_Title").ToString();
                    }
                }
            }
        }

        /// <summary>
        /// 升级文件更新检查
        /// </summary>
        public IDelegateCommand UpdateFileCheckCommand { get; private set; }
        /// <summary>
        /// 本地升级文件选择
        /// </summary>
        public IDelegateCommand SelectLocalFileCommand { get; private set; }
        /// <summary>
        /// 远程升级文件选择
        /// </summary>
        public IDelegateCommand SelectRemoteFileCommand { get; private set; }

        /// <summary>
        /// OK
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 升级模块
        /// </summary>
        public ModuleUpgradeConfigViewModel()
        {
            // The two select commands take the UpgradeFile as their parameter, so one command
            // instance serves every file row bound to it.
            UpdateFileCheckCommand = new DelegateCommand(UpdateFileCheck);
            SelectLocalFileCommand = new DelegateCommand<UpgradeFile>(SelectLocalFile);
            SelectRemoteFileCommand = new DelegateCommand<UpgradeFile>(SelectRemoteFile);

            OKCommand = new DelegateCommand(OnOK);
        }

        /// <summary>
        /// 升级文件更新检查
        /// </summary>
        private void UpdateFileCheck()
        {
            // UpgradConfig must already be assigned when this command runs; the whole check is
            // delegated to the setting object.
            UpgradConfig.InitUpgradeFile();
        }

        /// <summary>
        /// 选择文件
        /// </summary>
        /// <param name="file"></param>
        private void SelectLocalFile(UpgradeFile file)
        {
            System.Windows.Forms.OpenFileDialog dialoge = new System.Windows.Forms.OpenFileDialog();
            dialoge.Multiselect = false;
            dialoge.Title = System.Windows.Application.Current.FindResource("Text_Select").ToString();
            // An empty or null FileFilter leaves the dialog's default filter in place.
            if (!string.IsNullOrEmpty(file.FileFilter))
            {
                dialoge.Filter = file.FileFilter;
            }
            // Start folder: an existing file opens its folder with the file preselected, and an
            // existing directory opens as it is. Otherwise the dialog starts in LocalCachePath
            // with every '/' character removed.
            if (System.IO.File.Exists(file.LocalFilePath))
            {
                dialoge.InitialDirectory = System.IO.Path.GetDirectoryName(file.LocalFilePath);
                dialoge.FileName = System.IO.Path.GetFileName(file.LocalFilePath);
            }
            else if (System.IO.Directory.Exists(file.LocalFilePath))
            {
                dialoge.InitialDirectory = file.LocalFilePath;
            }
            else
            {
                dialoge.InitialDirectory = file.LocalCachePath.Replace("/", "");
            }

            // Cancelling leaves the file untouched. On OK, the chosen path and its bare name are
            // stored before InitFile runs, so InitFile sees the new path.
            if (dialoge.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                file.LocalFilePath = dialoge.FileName;
                file.FileName = System.IO.Path.GetFileName(file.LocalFilePath);
                file.IsManualSelected = true;
                file.InitFile();
            }
        }

        /// <summary>
        /// 选择文件
        /// </summary>
        /// <param name="file"></param>
        private void SelectRemoteFile(UpgradeFile file)
        {
            // The nested view model writes RemoteFilePath and FileName directly into this same
            // UpgradeFile instance, so after a true result only the flag and InitFile remain to be
            // done here.
            RemoteUpgradeFileSelectViewModel vm = new RemoteUpgradeFileSelectViewModel(file);
            bool? dialogResult = _uiVisualizer.ShowDialog("Bots.Terminal_RemoteUpgradeFileSelect", vm);
            if (dialogResult == true)
            {
                file.IsManualSelected = true;
                file.InitFile();
            }
        }

        private void OnOK()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void Close()
        {
            RaiseCloseRequest(true);
        }
    }
}
