/*
 * Implements SCPI command handlers for files, INI-style configuration files, update packages,
 * stored measurement results and external programs. Most handlers take a parsed CommandInfo whose
 * string parameters arrive wrapped in quotes, which are removed by dropping the first and last
 * character. Failures are pushed to the shared error queue through AddMessageToErrorQueue, and
 * query answers go out through ScpiListener.Entity.WriteToOutBuffer. Update packages are uploaded
 * in Base64 chunks that are checksum-verified and appended to a file in FilePath.AppUpdateZipPath,
 * with UpdateFileInfo.Offset counting the bytes written, then installed on the UI thread through
 * Program.Mainform. The static programName field links the run, stop and state-query handlers for
 * external programs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelreFen.Protocols.SCPI;
using static SelreFen.Protocols.SCPI.ScpiListener;
using SelreFen.IO.Zip;
using SelreFen.CRC;
using System.IO;
using BRILERO.Core;
using BRILERO.Core.DataManager;
using System.Threading;
using System.Windows.Forms;
using SelreFen.IO.Profile;
using System.Security.Cryptography;
using SelreFen.OS;
using BRILERO.UI;
using SelreFen.IO.Log;
using Resources;

namespace BRILERO.SCPI
{
    /// <summary>
    /// 所有的自定义命令
    /// </summary>
    public partial class SCPICommand
    {
        //升级包默认名称
        const string UpdagePackage_Default_FileName = "BRILERO.ddtupdate";
        //升级包搜索的格式
        const string UpdatePackage_SearchPattern = "*.ddtupdate";
        #region 文件操作命令
        /// <summary>
        /// Deletes one file whose path is the first parameter in quotes; returns true only after
        /// File.Delete completes.
        /// </summary>
        private static bool DeleteFile(CommandInfo commandInfo)
        { 
            // Starts empty and is filled only once the parameter is known to hold more than its
            // quotes.
            string filePath = string.Empty;
            // A length of 2 or less means the parameter is empty or just a pair of quotes, so
            // there is no path to strip out and error 220 is queued.
            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_220,commandInfo);
                return false;
            }
            else
                filePath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            // A missing file is reported as error 256 rather than treated as already deleted.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_256,commandInfo);
                return false;
            }


        }

        /// <summary>
        /// Deletes a directory named by the quoted first parameter, optionally with its contents.
        /// </summary>
        private static bool DeleteDirectory(CommandInfo commandInfo)
        {
            string directoryPath = string.Empty;
            // Same quote rule as DeleteFile: "\"\"" (length 2) is rejected before Substring could
            // produce an empty path.
            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_220,commandInfo);
                return false;
            }
            else
                directoryPath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            if (Directory.Exists(directoryPath))
            {
                // Any second parameter other than "0" requests a recursive delete; with "0",
                // Directory.Delete only succeeds on an empty directory.
                bool deleteChild = commandInfo.ParamInfo[1].Value != "0";
                Directory.Delete(directoryPath, deleteChild);
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_256,commandInfo);
                return false;
            }
        }
        #endregion

        #region  配置文件操作命令
        /// <summary>
        /// 向指定配置写数据
        /// </summary>
        /// <param name="commandInfo">命令结构信息</param>
        /// <returns>True/False</returns>
        private static bool WriteToConfigFile(CommandInfo commandInfo)
        {
            // Both parameters must hold more than their surrounding quotes; the second carries the
            // Section, Key and Value fields that iProfile.GetValueFrom extracts.
            string filePath = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length <= 2 || commandInfo.ParamInfo[1].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_220,commandInfo);
                return false;
            }
            filePath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            string kv = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);
            // The profile object is bound to the file path here, while the three fields are read
            // from the parameter text through the static-style GetValueFrom calls that follow.
            iProfile iProfile = new iProfile(filePath);
            string section = iProfile.GetValueFrom(kv, "Section");
            string value = iProfile.GetValueFrom(kv, "Value");
            string key = iProfile.GetValueFrom(kv, "Key");
            // A false result from SetValue is queued as error 200; no check is made first for
            // whether the file already exists.
            if (!iProfile.SetValue(section, key, value))
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_200, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 从配置文件读数据（查询)
        /// </summary>
        /// <param name="commandInfo">命令结构信息</param>
        /// <returns></returns>
        private static bool ReadFromConfigFile(CommandInfo commandInfo)
        {
            // Reads one value from a configuration file and answers it wrapped in double quotes,
            // after checking that both the section and the key exist.
            string filePath = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length <= 2 || commandInfo.ParamInfo[1].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_220,commandInfo);
                return false;
            }
            filePath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            string kv = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);
            // File existence is checked before CheckSectionKey, which opens the file directly and
            // would otherwise fail on a missing path.
            if (!File.Exists(filePath))
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_256, commandInfo);
                return false;
            }

            // Only the Section and key fields are taken from the parameter here, because a query
            // needs no value.
            string session = iProfile.GetValueFrom(kv, "Section");
            string key = iProfile.GetValueFrom(kv, "key");

            iProfile profile = new iProfile(filePath);
            // CheckSectionKey returns 0, 1 or 2; only 0 lets the read proceed, so GetValue is
            // never reached for an absent section or key.
            int sessionCode = CheckSectionKey(filePath, session, key);
            if (sessionCode == 1)
            {
                AddMessageToErrorQueue(CustomError.Setion_name_not_found, commandInfo);
                return false;
            }
            else if (sessionCode == 2)
            {
                AddMessageToErrorQueue(CustomError.Key_name_not_found, commandInfo);
                return false;
            }
            string value = profile.GetValue(session, key);
            // The value is quoted in the reply, so an empty value is answered as "\"\"".
            ScpiListener.Entity.WriteToOutBuffer(string.Format("\"{0}\"", value));
            return true;
        } 
        #endregion

        /// <summary>
        /// 写文件之前先检查
        /// 文件是否存在，存在：追加写入
        /// 不存在则创建后写入
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool WriteFileWiCheck(CommandInfo commandInfo)
        {
            // Appends a Base64 chunk to a file after verifying its checksum, so a host can upload
            // a file piece by piece with repeated calls; parameters are the quoted path, the
            // Base64 data and the decimal checksum.
            string filePath = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
               AddMessageToErrorQueue(ExecutionError.Execution_error_220,commandInfo);
                return false;
            }
            filePath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            FileStream fs = null;
            try
            {
                // Malformed Base64, a checksum that is not a valid ushort, or a missing parameter
                // all throw here and end in the catch as Execution_Error.
                byte[] data = Convert.FromBase64String(commandInfo.ParamInfo[1].Value);

                ushort crc = ushort.Parse(commandInfo.ParamInfo[2].Value);
               
                // The checksum comes from CRCEntity in ASCII coding, narrowed to ushort; the same
                // calculation is used by QueryFileMD5 and GetResultFileData, so both ends of a
                // transfer can compare values.
                ushort sum = (ushort)new CRCEntity(CRCCoding.ASCII).Sum(data);
                // On a mismatch nothing is written, so the host can resend the same chunk without
                // duplicating data.
                if (crc != sum)
                {
                    AddMessageToErrorQueue(CustomError.Data_CRC_Error, commandInfo);
                    return false;
                }
                // Existing files are appended to; a chunk resent after a successful write is
                // therefore appended a second time.
                FileMode mode = FileMode.Append;//追加模式
                if (!File.Exists(filePath))//文件不存在，先创建文件
                {
                    string dir = Path.GetDirectoryName(filePath);//获得文件夹
                    // GetDirectoryName returns an empty string for a bare file name such as
                    // "a.bin", so directory creation is skipped in that case.
                    if (dir.Length > 0)
                        Directory.CreateDirectory(dir);//创建文件夹
                    mode = FileMode.Create;
                }

                fs = new FileStream(filePath, mode);

                fs.Write(data, 0, data.Length);
               
                return true;
            }
            catch
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            finally
            {
                // The finally block closes the stream on every path, including the early CRC
                // return, which happens before fs is assigned.
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// 查询指定文件的MD5值,仪器把文件通过内部算法算出MD5值发送给客户端
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns>真/假</returns>
        private static bool QueryFileMD5(CommandInfo commandInfo)
        {

            // Answers either the MD5 hash or the checksum of a whole file; the second parameter
            // chooses which.
            string filePath = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_220,commandInfo);
                return false;
            }
            filePath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);

            if (File.Exists(filePath))
            {
                // The whole file is loaded into memory before hashing.
                FileStream fs = new FileStream(filePath, FileMode.Open);
                byte[] buff = new Byte[fs.Length];
                fs.Read(buff, 0, buff.Length);
                fs.Close();
                // The comparison is case-insensitive through ToUpper, so "md5" also selects MD5;
                // any other text selects the checksum.
                if (commandInfo.ParamInfo[1].Value.ToUpper() == "MD5")
                {
                    MD5 md5 = MD5.Create();
                    byte[] data = md5.ComputeHash(buff, 0, buff.Length);
                    // The 16-byte hash is sent as raw bytes through the byte-array overload, not
                    // as a hex string.
                    ScpiListener.Entity.WriteToOutBuffer(data);
                }
                else
                {
                    // Uses the same checksum as WriteFileWiCheck, so the result can be compared
                    // with the values sent during an upload.
                    ushort crc = (ushort)new CRCEntity(CRCCoding.ASCII).Sum(buff);
                    ScpiListener.Entity.WriteToOutBuffer(crc.ToString());
                }
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_256,commandInfo);
                return false;
            }

        }

        /// <summary>
        /// 查询USB盘个数和挂载路径
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryUsbDirectory(CommandInfo commandInfo)
        {
            
            // Answers the USB drive count followed by each mounted volume, each item ending with
            // ';'.
            int usbDiskCount = Native.GetUsbDiskCount();
            string[] usbDiskVolums = Native.GetUsbDiskVolumes();//目录从0开始
            StringBuilder mounts = new StringBuilder();
            // For two drives with volumes A and B the reply is "2;A;B;"; with no drives it is
            // "0;".
            mounts.Append(usbDiskCount.ToString() + ";");
            foreach (var item in usbDiskVolums)
            {
                mounts.Append(item + ";");
            }
            ScpiListener.Entity.WriteToOutBuffer(mounts.ToString());//返回格式： USB 盘个数＋”;”＋USB1卷标＋”;” ＋ USB2 卷标＋”;”……
            return true;
        }

        /// <summary>
        /// 文件夹大小
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private static long DirSize(DirectoryInfo d)
        {
            // Sums file lengths recursively: files directly in d are added first, then each
            // subdirectory's total through a recursive call; an empty tree yields 0.
            long size = 0;
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis)
            {
                size += fi.Length;
            }
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis)
            {
                size += DirSize(di);
            }
            return size;
        }

        /// <summary>
        /// 检查配置文件的section 和key
        /// </summary>
        /// <param name="file"></param>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns>0：输入的section存在，key 存在；1：section 不存在；2：section 存在，key 不存在；</returns>
        private static int CheckSectionKey(string @file, string section, string key)
        {
            // Reads the whole file as text and scans it line by line instead of using iProfile, so
            // that a missing section can be told apart from a missing key.
            StreamReader iStream = System.IO.File.OpenText(@file);
            string iFile = iStream.ReadToEnd();
            iStream.Close();
            // CRLF is collapsed to LF first, then both CR and LF split lines, so files with Unix,
            // Windows or lone-CR endings all give one entry per line.
            string[] sLines = iFile.Replace("\r\n", "\n").Split(new char[]{ '\r','\n'});
            if (sLines != null && sLines.Length > 0)
            {
                for (int i = 0; i < sLines.Length; i++)
                {
                    // Only tabs are removed, so a header line must read exactly "[section]" apart
                    // from tabs and letter case; leading spaces stop it from matching.
                    string sLine = sLines[i].Replace("\t",string.Empty);
                    if (sLine.Equals(string.Format("[{0}]", section), StringComparison.OrdinalIgnoreCase))
                    {
                        // Scans only the lines after the first matching header, up to the next
                        // header or the end of the file.
                        for (int n = i + 1; n < sLines.Length; n++)
                        {
                            sLine = sLines[n].Replace("\t", string.Empty);
                            // Reaching the next section header without a match means the section
                            // exists but the key does not.
                            if (sLine.StartsWith("[") && sLine.EndsWith("]"))
                            {
                                return 2;
                            }
                            // The text before the first '=' is trimmed and compared
                            // case-insensitively; a line without '=' is compared as a whole.
                            string[] Pair = sLine.Split('=');
                            if (Pair != null)
                            {
                                Pair[0] = Pair[0].Trim();
                                if (Pair[0].Equals(key, StringComparison.OrdinalIgnoreCase))
                                    return 0;
                            }

                        }
                        // Example: for "[Net]\nIP=1\n[Ui]", section "net" with key "ip" returns 0,
                        // key "mask" returns 2 at "[Ui]", and section "Foo" falls through to 1.
                        return 2;
                    }
                }
            }
            return 1;
        }


        /// <summary>
        /// 获取更新包大小
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns>
        /// 返回指定路径下更新包的大小，不存在更新包时为0
        /// </returns>
        private static bool GetUpdateInfo(CommandInfo commandInfo)//2015年4月29日
        {
            // Answers the size in bytes of an update package: the named package if it exists,
            // otherwise the first *.ddtupdate in the update folder, otherwise 0.
            string updateName = string.Empty;
            // An empty first parameter selects the default package name; a non-empty one is
            // stripped of its quotes.
            if (string.IsNullOrEmpty(commandInfo.ParamInfo[0].Value))
            {
                updateName = UpdagePackage_Default_FileName;
            }
            else
            {
                updateName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            }
            long updateFileSize = 0;
            StringBuilder returnInfo = new StringBuilder();
            // The package is looked up only inside FilePath.AppUpdateZipPath, so the parameter is
            // a file name rather than a full path.
            string updateFilePath = string.Format("{0}\\{1}", FilePath.AppUpdateZipPath, updateName);
            FileInfo updateFileInfo;
            //如果存在指定文件
            if (File.Exists(updateFilePath))
            {
                updateFileInfo = new FileInfo(updateFilePath);
                updateFileSize = updateFileInfo.Length;
            }
            else//指定文件不存在时，找认为系统指定文件夹的第一项文件
            {
                // The fallback search also runs when a specific name was requested, so the
                // reported size can belong to a different package in the same folder.
                if (Directory.Exists(FilePath.AppUpdateZipPath))
                {
                    string[] files = Directory.GetFiles(FilePath.AppUpdateZipPath, UpdatePackage_SearchPattern);
                    if (files.Length > 0)
                    {
                        updateFileInfo = new FileInfo(files[0]);
                        updateFileSize = updateFileInfo.Length;
                    }
                }
            }
            // The long size is sent as plain decimal text, with "0" meaning no package was found.
            returnInfo.Append(updateFileSize);
            ScpiListener.Entity.WriteToOutBuffer(returnInfo.ToString());
            return true;
        }



        /// <summary>
        /// 下载“更新包”文件
        /// </summary>
        /// <param name="command">命令信息</param>
        /// <returns></returns>
        private static bool DownloadUpdateZip(string command)//2015年4月29日
        {

            //第一步：解析命令
            CommandInfo commandInfo = new CommandInfo();
            // Receives the raw command text instead of a parsed CommandInfo and splits it itself:
            // the header is everything before the first space, and the parameters are the
            // comma-separated rest.
            int pos = command.IndexOf(' ');
            commandInfo.ErrorMessage = CommandError.NoError;
            commandInfo.HeaderPart = command.Substring(0, pos);
            string temp = command.Substring(pos + 1, command.Length - pos - 1);
            // Base64 contains no commas, so two parts mean "data,crc" and three parts mean
            // "name,data,crc".
            string[] @params = temp.Split(new char[]{','});

            #region  检查 SD卡是否插入
            // The upload is refused with error 256 when the SD card directory is absent, before
            // anything is created.
            if (!Directory.Exists(FilePath.SDCard))
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_256, commandInfo);
                return false;
            }
            #endregion
            #region 检查升级目录是否存在，不存在则创建
            if (!Directory.Exists(FilePath.AppUpdateZipPath))
            {
                Directory.CreateDirectory(FilePath.AppUpdateZipPath);
            }
            #endregion

            FileStream fs = null;
            try
            {
                int count = 0;
                LogHelper.WriteInfo(typeof(int), @params[0]);
                string updateName = UpdagePackage_Default_FileName;
                #region  检查升级包名称
                // Example: "HDR pkg.ddtupdate,QUJD,123" gives three parts, so count becomes 1, the
                // name is taken verbatim from part 0, and data and checksum come from parts 1 and
                // 2.
                if (@params.Length == 3)
                {
                    count = 1;
                    updateName = @params[0];
                }
                #endregion
                #region 解析“更新包”内容
                byte[] data = Convert.FromBase64String(@params[count]);
                ushort crc = ushort.Parse(@params[count + 1]);

                // Uses the same checksum as WriteFileWiCheck; a mismatch is logged with both
                // values and the chunk is discarded.
                ushort sum = (ushort)new SelreFen.CRC.CRCEntity(SelreFen.CRC.CRCCoding.ASCII).Sum(data);
                if (crc != sum)
                {
                    LogHelper.WriteWarn(typeof(SCPICommand), string.Format("加载文件CRC不正确********CRC = {0},  CrcCode= {1}",sum,crc));
                    AddMessageToErrorQueue(CustomError.Data_CRC_Error,commandInfo);
                    return false;
                }
                #endregion
                string path = string.Format("{0}\\{1}", FilePath.AppUpdateZipPath, updateName);
                FileMode mode = FileMode.Append;//追加模式
                // Chunks are appended to an existing package, so DeleteHistoryUpdateFile has to
                // run before a fresh upload or the new data lands after the old.
                if (!File.Exists(path))//文件不存在，先创建文件
                {
                    fs = new FileStream(path, FileMode.Create);
                }
                else
                {
                    fs = new FileStream(path, mode);
                }
                
                fs.Write(data, 0, data.Length);
                // UpdateFileInfo.Offset grows by each accepted chunk's length; it is reset to 0
                // only by DeleteHistoryUpdateFile.
                UpdateFileInfo.Offset += data.Length;
                return true;
            }
            catch 
            {
                AddMessageToErrorQueue(CustomError.Execution_Error,commandInfo);
                return false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// 删除指定目录下所有历史“升级包”文件
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns>0：失败；1：成功</returns>
        /// 
        private static bool DeleteHistoryUpdateFile(CommandInfo commandInfo)//2015年4月29日
        {
            // Empties the update folder and reports the outcome twice: as "1" or "0" in the output
            // buffer and as the return value.
            try
            {
                #region  检查 SD卡是否插入
                // A missing SD card gives the custom SDMemory_is_not_found error here, whereas
                // DownloadUpdateZip reports the same condition as error 256.
                if (!Directory.Exists(FilePath.SDCard))
                {
                    AddMessageToErrorQueue(CustomError.SDMemory_is_not_found, commandInfo);
                    ScpiListener.Entity.WriteToOutBuffer("0");
                    return false;
                }
                #endregion
                #region 检查升级目录是否存在，不存在则创建
                if (!Directory.Exists(FilePath.AppUpdateZipPath))
                {
                    Directory.CreateDirectory(FilePath.AppUpdateZipPath);
                }
                #endregion
                DirectoryInfo folder = new DirectoryInfo(FilePath.AppUpdateZipPath);
                // Every entry in the folder is removed, not just *.ddtupdate files; subdirectories
                // are deleted recursively.
                FileSystemInfo[] len = folder.GetFileSystemInfos();
                if (len.Length > 0)
                {
                    
                    foreach (FileSystemInfo fsi in len)
                    {
                        if (fsi is DirectoryInfo)
                        {
                            DirectoryInfo di = new DirectoryInfo(fsi.FullName);
                            di.Delete(true);
                        }
                        else
                        {
                            File.Delete(fsi.FullName);
                        }
                    }
                }
                ScpiListener.Entity.WriteToOutBuffer("1");
                // Resetting the offset after clearing keeps it in step with the now-empty folder
                // for the next DownloadUpdateZip sequence.
                UpdateFileInfo.Offset = 0;
                return true;
            }
            catch
            {
                 // The offset is also reset on failure, even though some files may remain.
                 UpdateFileInfo.Offset = 0;
                AddMessageToErrorQueue(ExecutionError.Execution_error_256, commandInfo);
                ScpiListener.Entity.WriteToOutBuffer("0");
                return false;
                
            }

        }
        /// <summary>
        /// 执行软件升级
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        public static bool GotoUpdate(CommandInfo commandInfo)
        {//2013-08-08
            // Starts installing the update package found by GetUpdateFilePath(true), running the
            // work on the UI thread of Program.Mainform.
            try
            {
                // The checks happen inside the delegate, so a missing form or package is reported
                // only through the error queue; this method returns false only when UIThread
                // itself throws.
                UIHelper.UIThread(Program.Mainform, new UIThreadDelegate(delegate()
                {
                    if (Program.Mainform == null)
                    {
                        AddMessageToErrorQueue(ExecutionError.Execution_error_256,commandInfo);
                        return;
                    }
                    string file=GetUpdateFilePath(true);
                    if (string.IsNullOrEmpty(file) || !File.Exists(file))
                    {
                         LogHelper.WriteInfo(typeof(int),"----NOPackage");
                        AddMessageToErrorQueue(ExecutionError.Execution_error_256, commandInfo);
                        return;
                    }
                    // These two flags are set before UpgrageSystem is called; Update sets them in
                    // the same order.
                    Program.Mainform.AppResetHelper = true;
                    Program.Mainform.SystemData.IsrepeatUpdate = false;
                    if (Program.Mainform != null)
                    {
                        // false and true occupy the positions that Update fills with isNeedConfirm
                        // and isShowResult.
                        Program.Mainform.UpgrageSystem(file, false, true);
                    }
                }));
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_256,commandInfo);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 执行软件升级
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GotoUpdateByPath(CommandInfo commandInfo)
        {//2013-08-08
            // Parameters are the quoted package path and two flags in which only "1" means true;
            // any other text, including "0", means false.
            string packageFilePath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            bool isNeedConfirm = commandInfo.ParamInfo[1].Value == "1" ? true : false;
            bool isShowResult = commandInfo.ParamInfo[2].Value == "1" ? true : false;
            return Update(packageFilePath, isNeedConfirm, isShowResult,commandInfo);
        }
        /// <summary>
        /// 执行软件升级
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool Update(string packageFilePath, bool isNeedConfirm, bool isShowResult, CommandInfo commandInfo)
        {//2013-08-08
            // Unlike GotoUpdate, the package is checked before switching to the UI thread, so a
            // missing file gives a false return value as well as error 256.
            if (string.IsNullOrEmpty(packageFilePath) || !File.Exists(packageFilePath))
            {
                LogHelper.WriteInfo(typeof(int), "----NOPackage");
                AddMessageToErrorQueue(ExecutionError.Execution_error_256, commandInfo);
                return false;
            }
            try
            {
                // Once the package is found, success is decided only by whether UIThread throws; a
                // missing main form is reported from inside the delegate.
                UIHelper.UIThread(Program.Mainform, new UIThreadDelegate(delegate()
                {
                    if (Program.Mainform == null)
                    {
                        AddMessageToErrorQueue(ExecutionError.Execution_error_256, commandInfo);
                        return;
                    }
                    Program.Mainform.AppResetHelper = true;
                    Program.Mainform.SystemData.IsrepeatUpdate = false;
                    if (Program.Mainform != null)
                    {
                        Program.Mainform.UpgrageSystem(packageFilePath, isNeedConfirm, isShowResult);
                    }
                }));
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_256, commandInfo);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 显示系统升级界面
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        public static bool GotoUpdateSystem(CommandInfo commandInfo)
        {//2013-09-30
            // Both arguments are empty strings, so the three-argument UpgrageSystem overload is
            // called without a package path or content.
            string packageFilePath = string.Empty;//升级包文件全路径名
            string updateContent = string.Empty;//升级内容
            // Program.Mainform is not checked here, and the method returns true whatever the
            // delegate does.
            UIHelper.UIThread(Program.Mainform, new UIThreadDelegate(delegate()
            {
                Program.Mainform.UpgrageSystem(packageFilePath, updateContent, false);
            }));
            return true;


        }
        /// <summary>
        /// The update package: the default one in the update folder, else (when searching) the first
        /// package there; empty when there is none.
        /// </summary>
        private static string GetUpdateFilePath(bool search)
        {
            // Example: with search false and the default package absent, the first branch returns
            // an empty string; with search true, the first *.ddtupdate in the folder is returned
            // instead.
            string path = string.Format("{0}\\{1}", FilePath.AppUpdateZipPath, UpdagePackage_Default_FileName);
            // The early exit covers three cases: the default file exists, searching is off, or the
            // folder is missing; the ternary that follows chooses between the path and an empty
            // string.
            if (File.Exists(path) || !search || !Directory.Exists(FilePath.AppUpdateZipPath))
            {
                return File.Exists(path) ? path : string.Empty;
            }
            string[] files = Directory.GetFiles(FilePath.AppUpdateZipPath, UpdatePackage_SearchPattern);
            return files.Length > 0 ? files[0] : string.Empty;
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="commandInfo">命令结构信息，参数为升级目录下的压缩包文件名</param>
        /// <returns></returns>
        public static bool GotoExtract(CommandInfo commandInfo)
        {//2013-09-30
            try
            {
                // The quoted first parameter is a file name inside the update folder; the archive
                // is extracted into FilePath.AppUpdatePath.
                string LocalServicePack = FilePath.AppUpdateZipPath + "\\" + commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                ZipHelper zip = new ZipHelper();
                // Progress callbacks can come from the extraction thread, so each one is
                // marshalled to the UI thread before UpgrageSystemshow is called.
                zip.UpdateProgressEvent += new UpdateProgressEventHandler(x =>
                {
                    UIHelper.UIThread(Program.Mainform, new UIThreadDelegate(delegate()
                    {
                        Program.Mainform.UpgrageSystemshow(x);
                    }));
                });
                // Extraction runs on a background thread, so the method returns before unzipping
                // finishes, and errors raised on that thread are not caught by the catch below.
                new Thread(delegate()
                {
                    zip.UnZipFile(LocalServicePack, FilePath.AppUpdatePath, string.Empty);
                }) { IsBackground = true }.Start();
            }
            catch (Exception err) 
            {
                // Setup failures, such as a missing parameter, are only logged; the method still
                // returns true.
                LogHelper.WriteInfo(typeof(SCPICommand), err.StackTrace);
            }
            return true;
        } 
        /// <summary>
        /// 根据数据视图名称返回类型对象
        /// </summary>
        /// <param name="name">数据视图名称：数据快照 Snap；趋势图Data </param>
        /// <returns></returns>
        private static IDataView GetIDataView(string name)
        {

            // Only the first four upper-cased letters count, so "Snapshot" maps to "SNAP" and
            // "DataLogger" to "DATA"; names shorter than four letters go to the default branch.
            name = name.ToUpper();
            if (name.Length > 3) name = name.Substring(0, 4);
            // The views are initialized on first use, so the result handlers can be called before
            // anything else has set up DataManagers.
            if (DataManagers.Views == null)
                DataManagers.StartInitializer();
            string viewName = string.Empty;
            switch (name)
            {
                case "SNAP":
                    // Views are matched by their DMName, which must equal the localized string
                    // from StringsManager, not the SCPI keyword.
                    viewName = StringsManager.GetString("Snapshot");
                    break;
                case "DATA":
                    viewName = StringsManager.GetString("DataLogger");
                    break;
                default:
                    return null;
            }
            foreach (IDataView view in DataManagers.Views)
            {
                if (view.DMName == viewName)
                {
                    return view;
                }
            }
            return null;

        }
        /// <summary>
        /// 返回文件数量
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetResultCount(CommandInfo commandInfo)
        {
            // Answers the number of stored results in the chosen view; an unknown view name is
            // reported as error 220.
            IDataView idataView = GetIDataView(commandInfo.ParamInfo[0].Value);
            if (idataView != null)
            {
                ScpiListener.Entity.WriteToOutBuffer(idataView.GetResultCount().ToString());
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_220,commandInfo);
                return false;
            }
        }
        /// <summary>
        /// 返回文件名
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetResultInfos(CommandInfo commandInfo)
        {
            IDataView idataView = GetIDataView(commandInfo.ParamInfo[0].Value);
            int startIndex = 0;
            int count = 0;

            try
            {
                // Both numbers are parsed before the view is checked, so a bad number gives error
                // 220 even when the view name is valid.
                startIndex = int.Parse(commandInfo.ParamInfo[1].Value);
                count = int.Parse(commandInfo.ParamInfo[2].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_220,commandInfo);
                return false;
            }
            List<string> FileNames = new List<string>();
            if (idataView != null)
            {
                FileNames = idataView.GetResultInfos(startIndex, count);
                string split = string.Format(",{0}", (char)160);
                ScpiListener.Entity.WriteToOutBuffer(string.Join(split, FileNames.ToArray()));
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_220,commandInfo);
                return false;
            }
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool DeleteResult(CommandInfo commandInfo)
        {
            IDataView idataView = GetIDataView(commandInfo.ParamInfo[0].Value);
            string fileName = commandInfo.ParamInfo[1].Value;
            // Only the bare name is passed on: "dir\\snap1.png" becomes "snap1".
            fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            // No null check is made on the view here, and the method returns true without
            // reporting whether anything was deleted.
            idataView.DeleteResult(fileName);
            return true;
        }
        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetResultFileLength(CommandInfo commandInfo)
        {
            string filePath = string.Empty;
            // Parameters are the view (SNAP or DATA), the DATA subtype (DATA selects text files,
            // anything else images) and the base file name.
            string viewName = commandInfo.ParamInfo[0].Value.ToUpper();
            if (viewName.Length > 3) viewName = viewName.Substring(0, 4);
            switch (viewName)
            {
                case "SNAP":
                    // Example: "SNAP",any,"s1" maps to Snapshots\s1.png; "DATA","IMAGE","log1"
                    // maps to DataLogger\Image\log1.png.
                    filePath = string.Format(@"{0}\{1}.png", FilePath.Snapshots, commandInfo.ParamInfo[2].Value);
                    break;
                case "DATA":
                    if (commandInfo.ParamInfo[1].Value.ToUpper() == "DATA")
                    {
                        filePath = string.Format(@"{0}\Data\{1}.txt", FilePath.DataLogger, commandInfo.ParamInfo[2].Value);
                    }
                    else
                    {
                        filePath = string.Format(@"{0}\Image\{1}.png", FilePath.DataLogger, commandInfo.ParamInfo[2].Value);
                    }
                    break;
                default:
                    // An unknown view returns false without queuing an error.
                    return false;
            }
            if (!string.IsNullOrEmpty(filePath))
            {
                if (!File.Exists(filePath))
                {
                    AddMessageToErrorQueue(ExecutionError.Execution_error_220,commandInfo);
                    return false;
                }
            }
            FileInfo fi = new FileInfo(filePath);
            // The length is narrowed to int before it is sent as decimal text.
            int fileSize = (int)fi.Length;
            ScpiListener.Entity.WriteToOutBuffer(fileSize.ToString());
            return true;
        }
        /// <summary>
        /// 获取文件数据流
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetResultFileData(CommandInfo commandInfo)
        {
            string filePath = string.Empty;
            // Builds the same path as GetResultFileLength, then reads count bytes starting at
            // offset start (parameters 3 and 4).
            string viewName = commandInfo.ParamInfo[0].Value.ToUpper();
            if (viewName.Length > 3) viewName = viewName.Substring(0, 4);
            switch (viewName)
            {
                case "SNAP":
                    filePath = string.Format(@"{0}\{1}.png", FilePath.Snapshots, commandInfo.ParamInfo[2].Value);
                    break;
                case "DATA":
                    if (commandInfo.ParamInfo[1].Value.ToUpper() == "DATA")
                    {
                        filePath = string.Format(@"{0}\Data\{1}.txt", FilePath.DataLogger, commandInfo.ParamInfo[2].Value);
                    }
                    else
                    {
                        filePath = string.Format(@"{0}\Image\{1}.png", FilePath.DataLogger, commandInfo.ParamInfo[2].Value);
                    }
                    break;
                default:
                    return false;
            }
            string fileName = filePath;
            int start = 0;
            int count = 0;

            try
            {
                start = int.Parse(commandInfo.ParamInfo[3].Value);
                count = int.Parse(commandInfo.ParamInfo[4].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_220, commandInfo);
                return false;
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                if (File.Exists(fileName))
                {
                    try
                    {
                        FileStream fs = new FileStream(fileName, FileMode.Open);
                        // Seeking by start lets the host fetch a large file in pieces, using the
                        // size reported by GetResultFileLength.
                        fs.Seek(start, SeekOrigin.Begin);
                        BinaryReader br = new BinaryReader(fs);
                        // The buffer always has count bytes; if fewer remain in the file, the
                        // unread tail stays zero and is included in the Base64 and the checksum.
                        byte[] data = new byte[count];
                        br.Read(data, 0, count);
                        string fileData = Convert.ToBase64String(data);
                        var sum = (ushort)new SelreFen.CRC.CRCEntity(SelreFen.CRC.CRCCoding.ASCII).Sum(data);
                        // The reply has the form "base64,checksum", the same pair that
                        // WriteFileWiCheck expects, so a file read this way can be written back
                        // and verified.
                        ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", fileData, sum));
                        br.Close();
                        fs.Close();
                        fs.Dispose();
                        return true;
                    }
                    catch
                    {
                        AddMessageToErrorQueue(CustomError.Execution_Error,commandInfo);
                        return false;
                    }
                }
            }
            // Reached when the file does not exist; it is reported as error 220, not error 256.
            AddMessageToErrorQueue(ExecutionError.Execution_error_220,commandInfo);
            return false;
        }
        #region 应用程序操作
        /// <summary>
        /// The program PROGram:RUN started last.
        /// </summary>
        private static string programName = string.Empty;

        //运行程序//2014-03-01
        /// <summary>
        /// 运行程序
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool RunProgram(CommandInfo commandInfo)
        {
            // Cleared first, so a rejected path leaves no previous program name behind for
            // StopProgram or QueryProgramState.
            programName = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length > 2)
            {
                programName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                // Paths are made absolute by a leading backslash: "app.exe" becomes "\app.exe",
                // while "\app.exe" is left as it is.
                if (!programName.StartsWith(@"\"))
                {
                    programName = @"\" + programName;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error_224, commandInfo);
                return false;
            }
            string arguments = string.Empty;
            // The optional second parameter holds the arguments in quotes; an empty or quotes-only
            // value means no arguments.
            if (commandInfo.ParamInfo[1].Value != string.Empty && commandInfo.ParamInfo[1].Value.Length > 2)
            {
                arguments = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);
            }
            try
            {
                // An already-running program is refused with Setting_conflict, but programName
                // still keeps its path, so a later stop or query addresses it.
                if (!CEProcess.IsRunning(programName))
                {
                System.Diagnostics.Process.Start(programName,arguments);
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Setting_conflict, commandInfo);
                    return false;
                }
            }
            catch (Exception)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            return true;
        }
        private static bool StopProgram(CommandInfo commandInfo)
        {
            // With no parameter, the program last started by RunProgram is targeted, and it not
            // running is an error.
            if (commandInfo.ParamInfo[0].Value == string.Empty)//杀掉上一次打开的程序
            {
                if (CEProcess.IsRunning(programName))
                {
                    CEProcess.Kill(programName);
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Setting_conflict, commandInfo);
                    return false;
                }
            }
            else
            {
                string processName = string.Empty;
                if (commandInfo.ParamInfo[0].Value.Length > 2)
                {
                    processName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                    if (!processName.StartsWith(@"\"))
                    {
                        processName = @"\" + processName;
                    }
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Execution_error_224, commandInfo);
                    return false;
                }
                // For a named program that is not running, nothing is done and the method still
                // returns true; only a failed Kill is an error.
                if (CEProcess.IsRunning(processName))
                {
                    if (!CEProcess.Kill(processName))
                    {
                        AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 1 when the program (the one started last when none is named) runs, else 0.
        /// </summary>
        private static bool QueryProgramState(CommandInfo commandInfo)
        {
            // Falls back to the program started last; if none was started and none is named, the
            // name is empty and the answer is "0".
            string processName = programName;
            if (commandInfo.ParamInfo[0].Value != string.Empty)
            {
                if (commandInfo.ParamInfo[0].Value.Length <= 2)
                {
                    AddMessageToErrorQueue(ExecutionError.Execution_error_224, commandInfo);
                    return false;
                }
                // Uses the same quote stripping and leading-backslash rule as RunProgram, so both
                // commands accept the same path form.
                processName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                if (!processName.StartsWith(@"\"))
                {
                    processName = @"\" + processName;
                }
            }
            ScpiListener.Entity.WriteToOutBuffer(!string.IsNullOrEmpty(processName) && CEProcess.IsRunning(processName) ? "1" : "0");
            return true;
        }

        #endregion
    }

}
