/*
 * Lets the user pick a file on the remote upgrade service for one UpgradeFile. LoadCmd queries on
 * a worker thread: once for the file's RemoteURL and FileExtension, and once for each
 * 'directory|extension' entry in ExtendRemoteURL. All JSON results are merged into
 * RemoteUpgradeFiles, and the row whose FileGUID matches the file's current download link is
 * preselected. OK, or a double-click on a selected row, rewrites RemoteFilePath and FileName and
 * closes with true only when the selection differs from the current link.
 */
using Bots.Terminal.App.Models;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Bots.TestBench.Util;
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Bots.Terminal.App.ViweModel
{
    [ExportViewModel("RemoteUpgradeFileSelectViewModel")]
    public class RemoteUpgradeFileSelectViewModel : TestBench.MVVM.Windows.Mvvm.ViewModel
    {
        [Import]
        IUIVisualizer _uiVisualizer = null;
        private TestBench.Device.Upgrade.UpgradeFile _UpgradeFile;


        /// <summary>
        /// Gates LoadCmd: true from the start of a load until it finishes or fails.
        /// </summary>
        private bool _isLoadding = false;
        /// <summary>
        /// 如果为false,说明没有加载数据，基本用于加载数据命令的是否可用。
        /// </summary>
        public bool IsLoadding
        {
            get { return _isLoadding; }
            set { SetPropertyValue(ref _isLoadding, value, () => IsLoadding); }
        }



        /// <summary>
        /// 升级文件
        /// </summary>
        public TestBench.Device.Upgrade.UpgradeFile UpgradeFile
        {
            get { return _UpgradeFile; }
            set { SetPropertyValue(ref _UpgradeFile, value, () => UpgradeFile); }
        }

        private IList<RemoteUpgradeFileDTO> _RemoteUpgradeFiles;
        /// <summary>
        /// 远程升级文件列表
        /// </summary>
        public IList<RemoteUpgradeFileDTO> RemoteUpgradeFiles
        {
            get { return _RemoteUpgradeFiles; }
            set { SetPropertyValue(ref _RemoteUpgradeFiles, value, () => RemoteUpgradeFiles); }
        }

        private RemoteUpgradeFileDTO _current;
        /// <summary>
        /// 远程升级文件
        /// </summary>
        public RemoteUpgradeFileDTO Current
        {
            get { return _current; }
            set { SetPropertyValue(ref _current, value, () => Current); }
        }


        #region 初始化数据

        private ICommand _loadCmd;
        public ICommand LoadCmd
        {
            get
            {
                // Created on first access; CanExecute is false while IsLoadding is true.
                return _loadCmd ?? (_loadCmd = new DelegateCommand(() => { LoadDataAsync(); }, () => !IsLoadding));
            }
        }

        #endregion

        private IDelegateCommand _dataGridMouseDoubleClickCommand;
        public IDelegateCommand DataGridMouseDoubleClickCommand
        {
            get { return _dataGridMouseDoubleClickCommand ?? (_dataGridMouseDoubleClickCommand = new DelegateCommand(DataGridMouseDouble)); }
        }

        /// <summary>
        /// OK
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="upgradeFile"></param>
        public RemoteUpgradeFileSelectViewModel(TestBench.Device.Upgrade.UpgradeFile upgradeFile)
        {
            // The instance is shared with the caller, and OnOK writes the chosen link and name
            // straight into it.
            UpgradeFile = upgradeFile;

            OKCommand = new DelegateCommand(OnOK);
        }

        #region 初始化数据
        /// <summary>
        /// async void so the command can call it without awaiting; an exception thrown inside
        /// LoadData is caught here and IsLoadding is reset.
        /// </summary>
        async void LoadDataAsync()
        {
            // Set before the worker starts and cleared in finally, so LoadCmd is re-enabled even
            // after a failure. The count that LoadData returns is not used.
            IsLoadding = true;
            try
            {
                int result = await System.Threading.Tasks.Task.Run<int>(() => LoadData());
            }
            catch (Exception)
            {
            }
            finally
            {
                IsLoadding = false;
            }
        }

        private int LoadData()
        {
            List<RemoteUpgradeFileDTO> remoteFiles = new List<RemoteUpgradeFileDTO>();
            // Normalizes the directory: '/' becomes '\' and empty segments from leading, trailing
            // or doubled separators are dropped. Example: "/pkg//fw/" gives "pkg\fw".
            string remoteDir = String.Join(@"\", UpgradeFile.RemoteURL.Replace("/", @"\").Split(new char[] { '\\' }).Where(a => !string.IsNullOrEmpty(a)).ToArray());
            //根据路径和文件类型搜索文件列表
            string fileResult = TestBench.Util.UpgradeFileHelper.GetFiles(UpgradeFile.UserName, UpgradeFile.Password, UpgradeFile.RemoteServicePath, "", remoteDir, UpgradeFile.FileExtension, "", "", "", "", "", "", "");
            // An empty response adds nothing. Otherwise the text is parsed as a list of
            // RemoteUpgradeFileDTO, ignoring type names and skipping null values; a null parse
            // result is also skipped.
            if (!string.IsNullOrEmpty(fileResult))
            {
                var setting = new Xmas11.Json.JsonSerializerSettings()
                {
                    NullValueHandling = Xmas11.Json.NullValueHandling.Ignore,
                    TypeNameHandling = Xmas11.Json.TypeNameHandling.None,
                };
                List<RemoteUpgradeFileDTO> addFiles = Xmas11.Json.JsonConvert.DeserializeObject<List<RemoteUpgradeFileDTO>>(fileResult, setting);
                if (addFiles != null)
                {
                    remoteFiles.AddRange(addFiles);
                }
            }

            if (!string.IsNullOrEmpty(UpgradeFile.ExtendRemoteURL))
            {
                // Entries are separated by ';' and each must read 'directory|extension'. Entries
                // with fewer than two '|' parts are skipped, and any parts after the second are
                // ignored. Example: "a/b|.bin;c|.hex" runs two more searches, in a\b for .bin and
                // in c for .hex.
                string[] extends = UpgradeFile.ExtendRemoteURL.Split(';');
                if (extends != null && extends.Length > 0)
                {
                    foreach (var extend in extends)
                    {
                        if (!string.IsNullOrEmpty(extend))
                        {
                            string[] items = extend.Split('|');
                            if (items != null && items.Length > 1)
                            {
                                string item_remoteDir = String.Join(@"\", items[0].Replace("/", @"\").Split(new char[] { '\\' }).Where(a => !string.IsNullOrEmpty(a)).ToArray());
                                string item_FileExtension = items[1];

                                //根据路径和文件类型搜索文件列表
                                string item_fileResult = TestBench.Util.UpgradeFileHelper.GetFiles(UpgradeFile.UserName, UpgradeFile.Password, UpgradeFile.RemoteServicePath, "", item_remoteDir, item_FileExtension, "", "", "", "", "", "", "");
                                if (!string.IsNullOrEmpty(item_fileResult))
                                {
                                    var item_setting = new Xmas11.Json.JsonSerializerSettings()
                                    {
                                        NullValueHandling = Xmas11.Json.NullValueHandling.Ignore,
                                        TypeNameHandling = Xmas11.Json.TypeNameHandling.None,
                                    };
                                    List<RemoteUpgradeFileDTO> item_addFiles = Xmas11.Json.JsonConvert.DeserializeObject<List<RemoteUpgradeFileDTO>>(item_fileResult, item_setting);
                                    if (item_addFiles != null)
                                    {
                                        remoteFiles.AddRange(item_addFiles);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Assigned once, after every search has finished, so the list is published in a single
            // step from the worker thread.
            RemoteUpgradeFiles = remoteFiles;

            if (RemoteUpgradeFiles.Count() > 0)
            {
                // The current selection is found by taking everything after
                // "api/upgradeFile/Download/" in RemoteFilePath as the GUID. Example:
                // "svc/api/upgradeFile/Download/abc" yields "abc". The check is IndexOf > 0, so a
                // path that starts with that text yields no preselection.
                if (UpgradeFile.RemoteFilePath.IndexOf("api/upgradeFile/Download/") > 0)
                {
                    string currentGUID = UpgradeFile.RemoteFilePath.Substring(UpgradeFile.RemoteFilePath.IndexOf("api/upgradeFile/Download/") + "api/upgradeFile/Download/".Length);
                    if (!string.IsNullOrEmpty(currentGUID))
                    {
                        foreach (var item in RemoteUpgradeFiles)
                        {
                            if (item.FileGUID == currentGUID)
                            {
                                Current = item;
                                break;
                            }
                        }
                    }
                }
            }
            return RemoteUpgradeFiles.Count();
        }
        #endregion

        /// <summary>
        /// Does nothing without a selected row; otherwise it follows exactly the same rules as OK.
        /// </summary>
        private void DataGridMouseDouble()
        {
            if (Current != null)
            {
                OnOK();
            }
        }

        private void OnOK()
        {
            // The new link is RemoteServicePath + "api/upgradeFile/Download/" + FileGUID. When
            // nothing is selected, or the selected file is already the linked one, the dialog
            // closes with false and the caller skips InitFile.
            if (Current != null && UpgradeFile.RemoteFilePath != UpgradeFile.RemoteServicePath + "api/upgradeFile/Download/" + Current.FileGUID)
            {
                UpgradeFile.RemoteFilePath = UpgradeFile.RemoteServicePath + "api/upgradeFile/Download/" + Current.FileGUID;
                UpgradeFile.FileName = Current.FileFullName;
                RaiseCloseRequest(true);
            }
            else
            {
                RaiseCloseRequest(false);
            }
        }
    }
}
