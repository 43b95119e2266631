/*
 * Unpacks update packages into a temporary folder and hands them off to an external updater
 * program. An Update overload checks that the package file exists, clears the \Temp\Update folder
 * and extracts into a fresh GUID subfolder. It then calls DoUpdate, or DoUpdateLanguages for
 * language packs, which start the updater executable with one quoted, semicolon-joined argument
 * string. ReUpdate picks a package on the device, extracts it into the ServicePath recorded in
 * UpdateLog.ini and relaunches with the recorded Args. Progress text goes out through the static
 * ShowUpdateMessage delegate, which callers must assign before Update runs because it is invoked
 * without a null check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BRILERO.Core;
using BRILERO.Core.Settings;
using BRILERO.Module;
using BRILERO.Module.Temperature;
using BRILERO.UI.Components.PopupForms;
using BRILERO.Windows;
using Resources.Themes;
using SelreFen.IO.Log;
using SelreFen.IO.Profile;
using SelreFen.IO.Zip;
using SelreFen.OS;

namespace BRILERO.UI.Setup.Service.Update
{
    /// <summary>
    /// Every member is static, so callers use the class without creating an instance.
    /// </summary>
    public class UpdateHelper
    {
        #region Public Properties
        /// <summary>
        /// Update builds its not-found message with the pattern "*.DDTUPDATE"; only the second
        /// Update overload compares extensions, and only against LanguagePackExtension.
        /// </summary>
        public const string AppExtension = ".ddtupdate";
        /// <summary>
        /// The second Update overload compares a package's extension against this value, ignoring
        /// case, to route it to DoUpdateLanguages.
        /// </summary>
        public const string LanguagePackExtension = ".BRILEROLangPack";

        private const string LanguageUpdaterPath = @"\app.languageupdater\";

        /// <summary>
        /// Appended straight after the extraction folder path, so its leading backslash supplies
        /// the separator.
        /// </summary>
        private const string LanguageUpdaterAppPath = @"\app.languageupdater\app.languageupdater.exe";
        #endregion

        #region Public Events
        /// <summary>
        /// Receives a progress string; the Update methods pass an empty string or null to clear the
        /// display.
        /// </summary>
        public delegate void UpdateMessageEventHandler(string message);
        /// <summary>
        /// Starts as null; the Update methods call it unguarded, so a missing handler throws there.
        /// </summary>
        public static UpdateMessageEventHandler ShowUpdateMessage = null;
        #endregion
        #region Public Methods

        /// <summary>
        /// Shows a warning popup when the path is empty or the file is missing. Exceptions are
        /// caught, shown in an error popup and logged as fatal.
        /// </summary>
        public static void Update(string SoureServicePack)
        {
            #region 本地升级包Update_NotFoundServicePackMessage
            try
            {
                //升级操作
                if (SoureServicePack != string.Empty && File.Exists(SoureServicePack))
                {
                    //开始解压
                    ShowUpdateMessage(Resources.StringsManager.GetString(@"Update_ExtractingMessage"));
                    // Pumps pending window messages so the extracting message is painted before
                    // the blocking extraction.
                    Application.DoEvents();

                    //移除已存在的升级包
                    if (Directory.Exists(@"\Temp\Update"))
                    {
                        // Each run deletes the whole update folder, including folders left by
                        // earlier runs, before extracting.
                        Directory.Delete(@"\Temp\Update", true);
                    }

                    //生成新的文件夹
                    var randomName = Guid.NewGuid().ToString();
                    // A new GUID per run keeps each extraction in its own folder, for example
                    // \Temp\Update\<guid>.
                    var destPath = string.Format(@"\Temp\Update\{0}", randomName);

                    //将升级包移动到临时路径
                    var localServicePack = SoureServicePack;
                    LogHelper.WriteInfo(typeof(UpdateHelper), "LocalServicePack:" + localServicePack);

                    //执行解压
                    var zpHelper = new ZipHelper();
                    // Extract returns false on failure; only a true result leads to the updater
                    // launch.
                    var result = zpHelper.Extract(localServicePack, "<zip-password>", destPath);

                    //刷新UI
                    Application.DoEvents();
                    ShowUpdateMessage(string.Empty);

                    // The source path decides the log text: a path containing "Hard Disk" is
                    // logged as a USB update, any other as a network update.
                    if (result)
                    {
                        //记录升级行为
                        if (SoureServicePack.IndexOf("Hard Disk") != -1)
                        {
                            LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Usb");
                        }
                        else
                        {
                            LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Network");
                        }

                        //启动升级
                        DoUpdate(destPath);
                    }
                    else
                    {
                        // Clears the progress message before the modal popup so the two don't show
                        // together.
                        ShowUpdateMessage(null);
                        GlobalPopupManager.ShowMessagePopup(
                            Resources.StringsManager.GetString(@"Update_ServicePackUnavailableMessage"),
                            Resources.StringsManager.GetString(@"Update_Service_Update"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                    ShowUpdateMessage(null);
                }
                else
                {
                    // The message resource is a format string whose placeholder is filled with the
                    // expected file pattern.
                    GlobalPopupManager.ShowMessagePopup(
                        string.Format(Resources.StringsManager.GetString(@"Update_NotFoundServicePackMessage"), "*.DDTUPDATE"),
                        Resources.StringsManager.GetString(@"Update_Service_Update"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                // If ShowUpdateMessage itself threw, this call throws again and the exception
                // leaves the method.
                ShowUpdateMessage(null);
                GlobalPopupManager.ShowMessagePopup(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                LogHelper.WriteFatal(typeof(UpdateHelper), string.Format("{0}\r\n{1}\r\n", ex.Message, ex.StackTrace));
            }
        }
            #endregion
        /// <summary>
        /// Returns true only when extraction succeeded and the updater was dispatched. A missing
        /// file, a failed extraction or any caught exception returns false. A missing file and a
        /// caught exception show no popup, and a caught exception is only logged.
        /// </summary>
        public static bool Update(string SoureServicePack,bool needComfirm,bool showResult)
        {
            #region 本地升级包
            try
            {
                // Unlike the first overload, this shows the extracting message before the file
                // check, so it also appears when no package is found.
                ShowUpdateMessage(Resources.StringsManager.GetString(@"Update_ExtractingMessage"));
                Application.DoEvents();
                //升级操作
                if (SoureServicePack != string.Empty && File.Exists(SoureServicePack))
                {

                    //移除已存在的升级包
                    if (Directory.Exists(@"\Temp\Update"))
                    {
                        // Same cleanup as the first overload: earlier extractions are removed
                        // before the new GUID folder is created.
                        Directory.Delete(@"\Temp\Update", true);
                    }

                    //生成新的文件夹
                    var randomName = Guid.NewGuid().ToString();
                    var destPath = string.Format(@"\Temp\Update\{0}", randomName);

                    //将升级包移动到临时路径
                    var localServicePack = SoureServicePack;
                    LogHelper.WriteInfo(typeof(UpdateHelper), "LocalServicePack:" + localServicePack);

                    //执行解压
                    var zpHelper = new ZipHelper();
                    var result = zpHelper.Extract(localServicePack, "<zip-password>", destPath);

                    //刷新UI
                    Application.DoEvents();

                    // On success the extension picks the route: LanguagePackExtension, compared
                    // ignoring case, goes to DoUpdateLanguages, and any other extension goes to
                    // DoUpdate.
                    if (result)
                    {
                        //记录升级行为
                        if (SoureServicePack.IndexOf("Hard Disk") != -1)
                        {
                            LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Usb");
                        }
                        else
                        {
                            LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Network");
                        }
                        //启动升级
                        if (string.Compare(Path.GetExtension(SoureServicePack), LanguagePackExtension, true) == 0)
                            DoUpdateLanguages(destPath);
                        else
                            DoUpdate(destPath, true,needComfirm,showResult);

                        // Clears the progress display before returning true.
                        ShowUpdateMessage(null);

                        return true;
                    }
                    else
                    {
                        ShowUpdateMessage(null);
                        GlobalPopupManager.ShowMessagePopup(
                            Resources.StringsManager.GetString(@"Update_ServicePackUnavailableMessage"),
                            Resources.StringsManager.GetString(@"Update_Service_Update"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                    ShowUpdateMessage(null);
                }
                
                // Reached when the file was missing or extraction failed; both paths return false.
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions are only logged here, with no popup, so the caller learns of failure
                // from the false result.
                ShowUpdateMessage(null);
                LogHelper.WriteFatal(typeof(UpdateHelper), string.Format("{0}\r\n{1}\r\n", ex.Message, ex.StackTrace));
                return false;
            }

            #endregion
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Does nothing if the extracted package has no app.languageupdater executable. Otherwise
        /// it starts it and returns without waiting.
        /// </summary>
        public static void DoUpdateLanguages(string servicePath)
        {
            // For servicePath \Temp\Update\<guid> this yields
            // \Temp\Update\<guid>\app.languageupdater\app.languageupdater.exe.
            var updateLanguageFilePath = servicePath + LanguageUpdaterAppPath;
            LogHelper.WriteDebug(typeof(UpdateHelper), string.Format("Update FilePath is {0}", updateLanguageFilePath));
            if (File.Exists(updateLanguageFilePath))
            {
                var appExPath = string.Format(@"{0}\BRILERO.exe", Utility.StartupPath);
                var paramList = new List<string>
                                    {
                                        string.Format("LocalAppFilePath={0}", appExPath),
                                        string.Format("UserDataPath={0}", FilePath.UserData),
                                        string.Format("ThemeOption={0}", ThemeResourceManager.CurrentThemeName),
                                    };
                // Joins the key=value pairs with semicolons and wraps them in quotes, so the
                // updater gets them as a single argument.
                var args = string.Format("\"{0}\"", string.Join(@";", paramList.ToArray()));
                LogHelper.WriteDebug(typeof(UpdateHelper), string.Format("DoUpdateLanguage will execute App {0} with args:{1}", updateLanguageFilePath, args));
                // Process.Start returns as soon as the updater starts; this process keeps running.
                System.Diagnostics.Process.Start(updateLanguageFilePath, args);
            }       
        }
        /// <summary>
        /// Shorthand that asks for both the confirmation and the result display.
        /// </summary>
        public static void DoUpdate(string servicePath)
        {
            DoUpdate(servicePath, true, true, true);
        }

        /// <summary>
        /// Does nothing unless App.Updater.exe exists in servicePath. The argument string carries
        /// the app path, the app version and IndependentUpdate=True, plus the module and result
        /// flags below.
        /// </summary>
        public static void DoUpdate(string servicePath, bool IndependentUpdate, bool NeedComfirm, bool ShowResult)
        {

            var updateFilePath = string.Format(@"{0}\App.Updater.exe", servicePath);

            if (File.Exists(updateFilePath))
            {
                // Path of the main executable, passed so the updater knows which program to
                // replace and restart.
                var appExPath = string.Format(@"{0}\BRILERO.exe", Utils.StartupPath);

                //用于当前选项升级并重启应用程序
                var paramList = new List<string>
                                    {
                                        string.Format("LocalAppFilePath={0}", appExPath),
                                        string.Format("ApplicationVersion={0}", Settings.BRILEROHost.AppVersion),
                                        string.Format("IndependentUpdate={0}", Boolean.TrueString),
                                    };

                #region Set Params
                // Module fields are added only while the temperature module reports itself online:
                // the fixed reset type 1 and its firmware and hardware versions.
                if (Temperature.Entity.IsOnline)
                {
                    paramList.Add(string.Format("DTMModuleResetType={0}", 1));
                    paramList.Add(string.Format("DTMModuleFWVersion={0}", Temperature.Entity.SWVersion));
                    paramList.Add(string.Format("DTMModuleHWVersion={0}", Temperature.Entity.HWVersion));
                }
                #endregion

                // ShowResult is always written out, as True or False.
                if (ShowResult)
                    paramList.Add(@"ShowResult=True");
                else
                    paramList.Add(@"ShowResult=False");

                // NeedComfirm is added only when it is false, so its absence stands for a
                // confirmation request.
                if (!NeedComfirm)
                    paramList.Add(@"NeedComfirm=False");

                // Example result:
                // "LocalAppFilePath=...\BRILERO.exe;ApplicationVersion=...;IndependentUpdate=True;ShowResult=True",
                // quotes included.
                var args = string.Format("\"{0}\"", string.Join(@";", paramList.ToArray()));
                System.Diagnostics.Process.Start(updateFilePath, args);
           }
        }

        /// <summary>
        /// Picks a package on the device and passes it to ReUpdate(string). If neither candidate
        /// file exists, the path stays empty and that overload shows the not-found popup.
        /// </summary>
        public static void ReUpdate()
        {
            // Read log file
            var logFile = new iProfile(string.Format(@"{0}\UpdateLog\UpdateLog.ini", Utils.StartupPath));
            // Defaults to "True" when the key is absent.
            var updatedByUsb = logFile.GetValue("UpdateArgs", "UpdatedByUsb", "True");
            // An empty value also counts as a USB update.
            var isUpdatedByUsb = string.Equals(Boolean.TrueString, updatedByUsb, StringComparison.CurrentCultureIgnoreCase) 
                || string.IsNullOrEmpty(updatedByUsb);
            
            var servicePath = string.Empty;
            
            // The Hard Disk package is the first choice.
            if (File.Exists(@"\Hard Disk\BRILERO.update"))
            {
                servicePath = @"\Hard Disk\BRILERO.update";
            }
            
            // The FlashDisk package replaces it when there is no Hard Disk package, or when the
            // log says the last update was not by USB. For example, with both files present and
            // UpdatedByUsb=False, the FlashDisk path wins.
            if (File.Exists(@"\FlashDisk\Update\BRILERO.update"))
            {
                if (servicePath == string.Empty || !isUpdatedByUsb)
                    servicePath = @"\FlashDisk\Update\BRILERO.update";
            }
            ReUpdate(servicePath);
        }

        /// <summary>
        /// Redoes an update with values saved in UpdateLog.ini, reporting progress on the splash
        /// screen rather than through ShowUpdateMessage.
        /// </summary>
        public static void ReUpdate(string SoureServicePack)
        {
            if (SoureServicePack != string.Empty && File.Exists(SoureServicePack))
            {
                Splash.Entity.ShowMessage(Resources.StringsManager.GetString(@"Update_ReUpdating"));

                Application.DoEvents();

                //重启升级
                var localServicePack = SoureServicePack;
                var updateLog = new iProfile(string.Format(@"{0}\UpdateLog\UpdateLog.ini", Utils.StartupPath));
                // The saved updater arguments are passed on unchanged, only wrapped in quotes.
                var args = updateLog.GetValue("UpdateArgs", "Args");
                var servicePath = updateLog.GetValue("UpdateArgs", "ServicePath");

                var zpHelper = new ZipHelper();
                // Extracts into the folder recorded in the log, not into a new GUID folder.
                var result = zpHelper.Extract(localServicePack, "<zip-password>", servicePath);
                if (result)
                {
                    // The updater must exist in the recorded folder; otherwise nothing is launched
                    // and no message is shown.
                    var updateFilePath = string.Format(@"{0}\App.Update.exe", servicePath);
                    if (File.Exists(updateFilePath))
                    {
                        var paramArgs = string.Format("\"{0}\"", args);
                        System.Diagnostics.Process.Start(updateFilePath, paramArgs);

                        // After the updater starts, the current process is killed so the updater
                        // can replace the application's files.
                        System.Diagnostics.Process.GetCurrentProcess().Dispose();
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }
                }
                else
                {
                    GlobalPopupManager.ShowMessagePopup(
                        Resources.StringsManager.GetString(@"Update_ServicePackUnavailableMessage"),
                        Resources.StringsManager.GetString(@"Update_Service_Update"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }
            else
            {
                GlobalPopupManager.ShowMessagePopup(
                    string.Format(Resources.StringsManager.GetString(@"Update_NotFoundServicePackMessage"),
                                  "*.DDTUPDATE"),
                    Resources.StringsManager.GetString(@"Update_Service_Update"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }
        #endregion
    }
}
