/*
 * Implements diagnostic and service SCPI command handlers as static members of the partial
 * SCPICommand class. Each handler takes a CommandInfo, reads its ParamInfo values or
 * NumericSuffix, acts on host settings, files, USB, the platform or external modules, and writes
 * any reply text through ScpiListener.Entity.WriteToOutBuffer. Failures are pushed as a
 * CustomError through AddMessageToErrorQueue, and most handlers then return false. Module
 * passthrough parses an "address:command" string in SendPressureModuleCommand and hands it to
 * FwModuleCommand, which picks a module by address. The long-string test handlers share the static
 * valueBuffer, which keeps growing across calls until OutBufferClear empties it.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System;
using System.Linq;
using System.Text;
using BRILERO.Module.ExternalModules;
using BRILERO.Module.Base;
using System.Windows.Forms;
using System.IO;
using System.Threading;

using SelreFen.Protocols.SCPI;
using SelreFen.Application.Core;
using SelreFen.Application.ExceptionV2;
using SelreFen.IO.Log;
using SelreFen.OS;
using SelreFen.OS.Platform;

using BRILERO.Core;
using BRILERO.Core.Settings;
using BRILERO.Core.Platform;
using BRILERO.Core.Platform.BMP;
using BRILERO.Module.BaseChannels;


namespace BRILERO.SCPI
{
    public partial class SCPICommand
    {
        #region App
        /// <summary>
        /// Handles three forms of the first parameter: empty returns the host version, "ALL"
        /// returns a block listing every DLL and EXE with its product version, and anything else is
        /// taken as a quoted file path whose version is returned. It returns false only when that
        /// single file does not exist.
        /// </summary>
        private static bool QureyAppVersion(CommandInfo commandInfo)
        {
            // An empty first parameter means the query was sent with no argument.
            if (commandInfo.ParamInfo[0].Value == string.Empty)
            {
                string version = BRILEROHost.AppVersion.ToString();
                ScpiListener.Entity.WriteToOutBuffer(string.Format("BRILERO-HOST {0}", version));
                return true;
            }
            else if (commandInfo.ParamInfo[0].Value == "ALL")
            {
                string startupPath = Utility.StartupPath;
                string builder = string.Empty;

                FileInfo[] files = null;

                // The DirectoryName check keeps only DLLs that sit directly in the startup folder.
                // The EXE results below are not filtered this way.
                files = SearchFiles("*.dll", startupPath);
                foreach (FileInfo file in files)
                {
                    if (file.DirectoryName == startupPath)
                    {
                        Version v = Native.GetProductVersionCe(file.FullName);
                        // Each entry is the quoted file name, a comma, and the version, or "Null"
                        // when no product version is read, ending in a newline.
                        builder += string.Format("\"{0}\",{1}\n", file.Name, v == null ? "Null" : v.ToString());
                    }
                }

                files = SearchFiles("*.exe", startupPath);
                foreach (FileInfo file in files)
                {
                    Version v = Native.GetProductVersionCe(file.FullName);
                    builder += string.Format("\"{0}\",{1}\n", file.Name, v == null ? "Null" : v.ToString());
                }

                // Builds a definite-length block: '#', the number of digits in the count, the
                // count, a newline, then the data. The count is builder.Length + 1. For example,
                // 250 characters of entries give decodedText "251" and a header of "#3251\n".
                string decodedText = string.Format("{0}", builder.Length + 1);
                ScpiListener.Entity.WriteToOutBuffer(string.Format("#{0}{1}\n{2}", decodedText.Length, decodedText, builder));
            }
            else
            {
                // The path arrives wrapped in quotes. Substring drops the first and last character
                // to leave the bare path.
                string file = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                if (File.Exists(file))
                {
                    // Existence is checked on the path as sent. The version is then read from the
                    // form that starts with a backslash.
                    if (!file.StartsWith("\\"))
                    {
                        file = "\\" + file;
                    }

                    Version v = Native.GetProductVersionCe(file);

                    ScpiListener.Entity.WriteToOutBuffer(v == null ? "Null" : v.ToString());
                }
                else
                {
                    AddMessageToErrorQueue((ExecutionError)CustomError.File_not_found, commandInfo);
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Function Enable
        /// <summary>
        /// Accepts the selector as a number or a name, compared case-insensitively through ToUpper.
        /// The numbers 1 to 5 match the positions in the combined reply, so "ALL" could give
        /// "1,0,1,1,0" for humidity, ATM, pressure, BLE and aging. Any unknown selector queues
        /// invalid_function.
        /// </summary>
        private static bool QueryFunctionEnable(CommandInfo commandInfo)
        {
            switch (commandInfo.ParamInfo[0].Value.ToUpper())
            {
                case "":
                case "0":
                case "ALL":
                    ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1},{2},{3},{4}", BRILEROHost.HumidityEnable ? "1" : "0"
                        , BRILEROHost.IsSupportPTypeChange ? "1" : "0"
                        , BRILEROHost.PressureEnable ? "1" : "0"
                        , BRILEROHost.BTEnable ? "1" : "0"
                        , ApplicationsConfig.AgingEnabled ? "1" : "0"));
                    break;
                case "1":
                case "HUMIDITY":
                    ScpiListener.Entity.WriteToOutBuffer(BRILEROHost.HumidityEnable ? "1" : "0");
                    break;
                case "2":
                case "ATM":
                    ScpiListener.Entity.WriteToOutBuffer(BRILEROHost.IsSupportPTypeChange ? "1" : "0");
                    break;
                case "3":
                case "PRESSURE":
                    ScpiListener.Entity.WriteToOutBuffer(BRILEROHost.PressureEnable ? "1" : "0");
                    break;
                case "4":
                case "BLE":
                    ScpiListener.Entity.WriteToOutBuffer(BRILEROHost.BTEnable ? "1" : "0");
                    break;
                case "5":
                case "AGING":
                    ScpiListener.Entity.WriteToOutBuffer(ApplicationsConfig.AgingEnabled ? "1" : "0");
                    break;
                default:
                    AddMessageToErrorQueue((ExecutionError)CustomError.invalid_function, commandInfo);
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Only a second parameter of exactly "1" enables the feature. Any other text, including
        /// "ON" or an empty value, disables it. The selector table is the same as in
        /// QueryFunctionEnable.
        /// </summary>
        private static bool SetFunctionEnable(CommandInfo commandInfo)
        {
            bool isEnable = commandInfo.ParamInfo[1].Value == "1";
            switch (commandInfo.ParamInfo[0].Value.ToUpper())
            {
                case "":
                case "0":
                case "ALL":
                    // The all-case writes the same value to all five flags.
                    var enable = isEnable;
                    ApplicationsConfig.AgingEnabled = enable;
                    BRILEROHost.PressureEnable = enable;
                    BRILEROHost.BTEnable = enable;
                    BRILEROHost.IsSupportPTypeChange = enable;
                    BRILEROHost.HumidityEnable = enable;
                    break;
                case "1":
                case "HUMIDITY":
                    BRILEROHost.HumidityEnable = isEnable;
                    break;
                case "2":
                case "ATM":
                    BRILEROHost.IsSupportPTypeChange = isEnable;
                    break;
                case "3":
                case "PRESSURE":
                    BRILEROHost.PressureEnable = isEnable;
                    break;
                case "4":
                case "BLE":
                    BRILEROHost.BTEnable = isEnable;
                    break;
                case "5":
                case "AGING":
                    ApplicationsConfig.AgingEnabled = isEnable;
                    break;
                default:
                    AddMessageToErrorQueue((ExecutionError)CustomError.invalid_function, commandInfo);
                    return false;
            }
            return true;
        }
        #endregion

        #region Logo
        /// <summary>
        /// Lists every file in the Logo subfolder of the startup path as quoted names, each
        /// followed by a comma. The trailing comma is kept, for example "\"a.bmp\",\"b.bmp\",". An
        /// empty folder replies "No Logos", and a missing folder queues Directory_not_exist.
        /// </summary>
        private static bool GetExistLogoImagesName(CommandInfo commandInfo)
        {
            string path = string.Format("{0}\\Logo\\", Utility.StartupPath);
            if (!Directory.Exists(path))
            {
                AddMessageToErrorQueue(CustomError.Directory_not_exist, commandInfo);
                return false;
            }

            FileInfo[] infos = new DirectoryInfo(path).GetFiles();
            string result = string.Empty;
            foreach (FileInfo info in infos)
                result += string.Format("\"{0}\",", info.Name);

            ScpiListener.Entity.WriteToOutBuffer(string.IsNullOrEmpty(result) ? "No Logos" : result);

            return true;
        }

        /// <summary>
        /// Strips the quotes from the name and appends ".bmp" when it is not already there.
        /// EndsWith is case-sensitive, so "X.BMP" becomes "X.BMP.bmp". The name is then checked
        /// with IsPlainFileName and for existence before the copy.
        /// </summary>
        private static bool SetLogo(CommandInfo commandInfo)
        {
            string path = string.Format("{0}\\Logo\\", Utility.StartupPath);
            string fileName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            if (!fileName.EndsWith(".bmp"))
                fileName = fileName + ".bmp";

            if (!IsPlainFileName(fileName) || !File.Exists(path + fileName))
            {
                AddMessageToErrorQueue(CustomError.File_not_found, commandInfo);
                return false;
            }

            try
            {
                // The destination is the relative path FlashDisk\Logo.bmp, and string.Format with
                // no arguments returns it unchanged. Overwrite is true, so the current logo is
                // replaced. Any exception from the copy is reported as Execution_Error.
                File.Copy(path + fileName, string.Format("FlashDisk\\Logo.bmp"), true);
            }
            catch
            {
                AddMessageToErrorQueue((ExecutionError)CustomError.Execution_Error, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the same quoting, extension and validation rules as SetLogo, then deletes the file
        /// from the Logo folder.
        /// </summary>
        private static bool DeleteLogo(CommandInfo commandInfo)
        {
            string path = string.Format("{0}\\Logo\\", Utility.StartupPath);
            string fileName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            if (!fileName.EndsWith(".bmp"))
                fileName = fileName + ".bmp";

            // The plain-name test rejects separators and parent references, so path + fileName
            // stays inside the Logo folder before File.Exists and File.Delete see it.
            if (!IsPlainFileName(fileName) || !File.Exists(path + fileName))
            {
                AddMessageToErrorQueue(CustomError.File_not_found, commandInfo);
                return false;
            }

            try
            {
                File.Delete(path + fileName);
            }
            catch
            {
                AddMessageToErrorQueue((ExecutionError)CustomError.Execution_Error, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only for a non-empty name that Path.GetFileName leaves unchanged, that
        /// contains no '\\' or '/', that is not "..", and that does not start with a parent
        /// reference. For example, "logo.bmp" passes while "..\\x.bmp" and "sub/x.bmp" fail.
        /// </summary>
        private static bool IsPlainFileName(string fileName)
        {
            return fileName.Length > 0
                && fileName == Path.GetFileName(fileName)
                && fileName.IndexOf('\\') < 0
                && fileName.IndexOf('/') < 0
                && fileName != ".."
                && !fileName.StartsWith("..\\")
                && !fileName.StartsWith("../");
        }
        #endregion

        #region manufacure date
        /// <summary>
        /// Replies with the stored ManufacDate text as it is, with no formatting.
        /// </summary>
        private static bool GetManufactureDate(CommandInfo commandInfo)
        {
            string date = BRILEROHost.ManufacDate;
            ScpiListener.Entity.WriteToOutBuffer(date);
            return true;
        }

        /// <summary>
        /// Stores the raw first parameter. If the setter throws, invalid_function is queued,
        /// whereas SetProductionDate queues Execution_Error.
        /// </summary>
        private static bool SetManufactureDate(CommandInfo commandInfo)
        {
            try
            {
                string manufacDate = commandInfo.ParamInfo[0].Value;
                BRILEROHost.ManufacDate = manufacDate;
                return true;
            }
            catch
            {
                AddMessageToErrorQueue((ExecutionError)CustomError.invalid_function, commandInfo);
                return false;
            }
        }
        #endregion

        #region production date
        /// <summary>
        /// Formats ProductionDate with "{0}", so a null value replies as an empty string.
        /// </summary>
        private static bool GetProductionDate(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}",BRILEROHost.ProductionDate));

            return true;
        }

        /// <summary>
        /// Stores the raw first parameter as ProductionDate. Any exception from the setter queues
        /// Execution_Error.
        /// </summary>
        private static bool SetProductionDate(CommandInfo commandInfo)
        {
            try
            {
                string productionDate = commandInfo.ParamInfo[0].Value;
                BRILEROHost.ProductionDate = productionDate;
                return true;
            }
            catch
            {
                AddMessageToErrorQueue((ExecutionError)CustomError.Execution_Error, commandInfo);
                return false;

            }
        }
        #endregion

        #region USB Change
        /// <summary>
        /// The first out argument of GetVIDPID is the vendor ID, but the reply puts the product ID
        /// first. Each ID is four uppercase hex digits, so vendor 0x1234 with product 0xAB gives
        /// "00AB,1234".
        /// </summary>
        private static bool GetSystemVidPid(CommandInfo commandInfo)
        {
            ushort product, vendor;
            USBFn.GetVIDPID(out vendor, out product);

            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", product.ToString("X4"), vendor.ToString("X4")));
            return true;
        }

        /// <summary>
        /// Starts from the current pair. Each recognised name, matched exactly and
        /// case-sensitively, replaces both IDs with a fixed pair. An unrecognised value keeps the
        /// current pair, which is still applied again below.
        /// </summary>
        private static bool SetSystemVidPid(CommandInfo commandInfo)
        {
            ushort vid, pid;
            USBFn.GetVIDPID(out vid, out pid);
            if (commandInfo.ParamInfo[0].Value == "MICRosoft" || commandInfo.ParamInfo[0].Value == "MICR")
            {
                vid = 0x045E;
                pid = 0x00CE;
            }
            else if (commandInfo.ParamInfo[0].Value == "TelveRia" || commandInfo.ParamInfo[0].Value == "ADD")
            {
                vid = 0x2E19;
                pid = 0x02A1;
            }

            try
            {
                // The USB client connection is closed before the IDs change. The controller update
                // and the registry save are each followed by a one-second pause. Any exception in
                // this sequence queues Execution_Error.
                Comm.iUsbClient.Entity.Close();
                USBFn.SetVIDPID(vid, pid);
                USBFn.UpdateUFNController();
                System.Threading.Thread.Sleep(1000);
                PlatformHelper.SaveRegistry();
                System.Threading.Thread.Sleep(1000);
            }
            catch
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            return true;
        }
        #endregion

        #region REBOOT
        /// <summary>
        /// Compares the parameter case-insensitively with the manufacturer admin password, which
        /// requests a factory reset only. A match with the engineer password, or an MD5 of the
        /// parameter that matches DataPassword, also sets ManufactureReset. Either match then
        /// reboots. Every path returns false. A wrong password or an exception queues
        /// invalid_password.
        /// </summary>
        private static bool RestoreSystem(CommandInfo commandInfo)
        {
            try
            {
                if (commandInfo.ParamInfo[0].Value.Equals(AuthorityManager.FacturerAdminPassword, StringComparison.OrdinalIgnoreCase))
                {
                    // The reset flags are written before ReBoot is called.
                    FactoryResetConfig.ManufactureReset = false;
                    FactoryResetConfig.FactoryReset = true;
                    PlatformHelper.ReBoot();
                }
                else if (commandInfo.ParamInfo[0].Value.Equals(AuthorityManager.EngineerPassword, StringComparison.OrdinalIgnoreCase) ||
                    AuthorityManager.DataPassword.Equals(AuthorityManager.GetPasswordMD5(commandInfo.ParamInfo[0].Value), StringComparison.OrdinalIgnoreCase))
                {
                    FactoryResetConfig.ManufactureReset = true;
                    FactoryResetConfig.FactoryReset = true;
                    PlatformHelper.ReBoot();
                }
                else
                {
                    AddMessageToErrorQueue((ExecutionError)CustomError.invalid_password, commandInfo);
                    return false;
                }
            }
            catch
            {
                AddMessageToErrorQueue((ExecutionError)CustomError.invalid_password, commandInfo);
                return false;
            }
            return false;
        }
        #endregion

        #region Screen Resolution
        /// <summary>
        /// Replies with the primary screen bounds as width x height, for example "800x480".
        /// </summary>
        private static bool GetScreenPixels(CommandInfo commandInfo)
        {
            var width = Screen.PrimaryScreen.Bounds.Width;
            var height = Screen.PrimaryScreen.Bounds.Height;

            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}x{1}", width, height));

            return true;
        }

        #endregion

        #region REBOOT
        /// <summary>
        /// Reboots with no parameter check. True is returned only if ReBoot returns.
        /// </summary>
        private static bool SystemReboot(CommandInfo commandInfo)
        {
            PlatformHelper.ReBoot();
            return true;
        }
        #endregion

        #region System Memory status
        /// <summary>
        /// Fills OSMemoryStatus through GlobalMemoryStatus. The reply fields run: available page
        /// file, available physical, available virtual, structure length, memory load, total page
        /// file, total physical, total virtual.
        /// </summary>
        private static bool GetSystemMemory(CommandInfo commandInfo)
        {
            OSMemoryStatus MemStaus = new OSMemoryStatus();
            Native.GlobalMemoryStatus(ref MemStaus);

            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                MemStaus.dwAvailPageFile,
                MemStaus.dwAvailPhys,
                MemStaus.dwAvailVirtual,
                MemStaus.dwLength,
                MemStaus.dwMemoryLoad,
                MemStaus.dwTotalPageFile,
                MemStaus.dwTotalPhys,
                MemStaus.dwTotalVirtual));
            return true;
        }

        private static bool QueryCpuPercent(CommandInfo commandInfo)
        {
            // CPU use is reported as 100 minus the idle percentage, so 85 percent idle gives "15".
            ScpiListener.Entity.WriteToOutBuffer((100 - Native.GetCpuIdelPercent()).ToString());
            return true;
        }
        #endregion

        #region Calibrator
        private static bool OpenOrCloseCalibrator(CommandInfo commandInfo)
        {
            // The first parameter is parsed as an integer. Zero closes the calibrator form and any
            // other value opens it.
            bool si = int.Parse(commandInfo.ParamInfo[0].Value) == 0 ? false : true;
            if (si)
            {
                Program.Mainform.OpenCalibrator();
                return true;
            }
            else
            {
                Program.Mainform.CloseCalibratorForm();
                return true;
            }
        }
        #endregion

        #region Exceptions
        /// <summary>
        /// Joins the ErrorCode of each diagnosable exception with commas, removes the trailing
        /// comma, and logs the result before replying. For example, codes 101 and 205 build
        /// "101,205," and reply "101,205". With no exceptions the reply is "NOError".
        /// </summary>
        private static bool QueryException(CommandInfo commandInfo)
        {
            StringBuilder list = new StringBuilder();
            foreach (TException item in ExceptionManager.DiagnosableExceptions)
            {
                list.Append(item.ErrorCode);
                list.Append(',');
            }
            if (list.Length > 2)
                list.Remove(list.Length - 1, 1);
            else if (list.Length == 0)
                list.Append("NOError");
            LogHelper.WriteInfo(typeof(int), list.ToString());
            ScpiListener.Entity.WriteToOutBuffer(list.ToString());
            return true;
        }
        #endregion

        #region Pressure Module
        /// <summary>
        /// Selects by the header's numeric suffix. 0 replies with five online flags in the order
        /// PA, PB, HA, HB, BMP, and 1 to 5 reply with one of them. Any other suffix writes nothing
        /// and still returns true.
        /// </summary>
        private static bool QueryPressureModuleOnline(CommandInfo commandInfo)
        {
            switch (commandInfo.NumericSuffix[0])
            {
                case 0:
                    ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1},{2},{3},{4}"
                       , ExternalModules.Entity.ExtPA.IsOnline ? "1" : "0"
                       , ExternalModules.Entity.ExtPB.IsOnline ? "1" : "0"
                       , ExternalModules.Entity.ExtHA.IsOnline ? "1" : "0"
                       , ExternalModules.Entity.ExtHB.IsOnline ? "1" : "0"
                       , BMP.Entity.IsOnline ? "1" : "0"));
                    break;
                case 1:
                    ScpiListener.Entity.WriteToOutBuffer(ExternalModules.Entity.ExtPA.IsOnline ? "1" : "0");
                    break;
                case 2:
                    ScpiListener.Entity.WriteToOutBuffer(ExternalModules.Entity.ExtPB.IsOnline ? "1" : "0");
                    break;
                case 3:
                    ScpiListener.Entity.WriteToOutBuffer(ExternalModules.Entity.ExtHA.IsOnline ? "1" : "0");
                    break;
                case 4:
                    ScpiListener.Entity.WriteToOutBuffer(ExternalModules.Entity.ExtHB.IsOnline ? "1" : "0");
                    break;
                case 5:
                    ScpiListener.Entity.WriteToOutBuffer(BMP.Entity.IsOnline ? "1" : "0");
                    break;
            }
            return true;
        }

        /// <summary>
        /// Index 1 selects ExtPA, 2 selects ExtPB and 3 selects BMP. An online module replies with
        /// its PVText and unit Id separated by a comma. An offline module queues Execution_Error.
        /// </summary>
        private static bool GetTargetPressureModuleValue(CommandInfo commandInfo)
        {
            int index = int.Parse(commandInfo.ParamInfo[0].Value);

            BaseChannel module = null;

            switch (index)
            {
                case 1:
                    module = ExternalModules.Entity.ExtPA;
                    break;
                case 2:
                    module = ExternalModules.Entity.ExtPB;
                    break;
                case 3:
                    module = BMP.Entity;
                    break;
            }

            if (!module.IsOnline)
            {
                AddMessageToErrorQueue((ExecutionError)CustomError.Execution_Error, commandInfo);
                return false;
            }

            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}",  module.PVText, module.Unit.Id));

            return true;
        }
        #endregion

        #region RTU


        private static bool SetFeatureEnable(CommandInfo commandInfo)
        {
            bool flag = int.Parse(commandInfo.ParamInfo[0].Value) > 0;

            return true;
        }


        #endregion

        #region indirect Commands send to external modules
        /// <summary>
        /// Looks up a window by class and title and does nothing if none is found. The text is
        /// encoded with Encoding.Default into an unmanaged buffer and sent as WM_COPYDATA, with
        /// cbData set to the byte count and no terminator added.
        /// </summary>
        private static void SendNativeMessage(string data)
        {
            IntPtr hand = Native.FindWindow("#NETCF_AGL_BASE_", "ScreenAndAudioChecker");
            if (hand != IntPtr.Zero)
            {
                byte[] arr = Encoding.Default.GetBytes(data);
                int len = arr.Length;
                IntPtr mem = System.Runtime.InteropServices.Marshal.AllocHGlobal(len);
                System.Runtime.InteropServices.Marshal.Copy(arr, 0, mem, len);
                COPYDATASTRUCT cd = new COPYDATASTRUCT();
                cd.dwData = 0;
                cd.cbData = len;
                cd.lpData = mem;
                Native.SendMessage(hand, WM.COPYDATA, IntPtr.Zero, ref cd);
                // SendMessage is synchronous, so the receiver has finished with the buffer before
                // it is freed here.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(mem);
            }
        }



        /// <summary>
        /// Subtracting 0x80 from the address selects a module: 0x81 (129) is ExtPA through to 0x85
        /// (133) for BMP. Any other address leaves module null, and the host then answers for
        /// itself. BMP commands are answered locally, while humidity and pressure modules forward
        /// the command to their command objects. Any exception returns false.
        /// </summary>
        private static bool FwModuleCommand(byte address, string cmd)
        {
            try
            {
                IModule module = null;
                // The byte is promoted to int, so addresses below 0x80 give negative values and
                // fall through with no module.
                switch (address - 0x80)
                {
                    case 1:
                        module = ExternalModules.Entity.ExtPA;
                        break;
                    case 2:
                        module = ExternalModules.Entity.ExtPB;
                        break;
                    case 3:
                        module = ExternalModules.Entity.ExtHA;
                        break;
                    case 4:
                        module = ExternalModules.Entity.ExtHB;
                        break;
                    case 5:
                        module = BMP.Entity;
                        break;
                }
                bool flag = false;

                if (module != null)
                {
                    if (module is BMP)
                    {
                        // The command is split on ':', and its first two fields form a key such as
                        // "R:MRMD". Fewer than two fields returns false with no reply. Unlike the
                        // host branch, this key match is case-sensitive.
                        string[] arr = cmd.Trim().Split(':');
                        if (arr.Length < 2)
                            return false;
                        flag = true;
                        switch (string.Format("{0}:{1}", arr[0], arr[1]))
                        {
                            case "R:MRMD":
                                // Replies start with the address as three decimal digits, so
                                // address 133 gives "133:F:MRMD:<value>:KPA". The value is
                                // converted from the BMP's current unit to kPa.
                                ScpiListener.Entity.WriteToOutBuffer
                                    (
                                        string.Format("{0}:F:MRMD:{1}:KPA",
                                             address.ToString("D3"), 
                                             Units.Convert
                                             (
                                                    BMP.Entity.PV.Value,
                                                    BMP.Entity.PUnit,
                                                    PressureUnit.kPa
                                             )
                                        )
                                    );
                                break;
                            case "R:OVER":
                                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:OVER:BMP280", address.ToString("D3")));
                                break;
                            case "R:ORAN":
                                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:ORAN:60KPA:110KPA:A:0.05", address.ToString("D3")));
                                break;
                            case "R:OTYPE":
                                string sn = string.Empty;
                                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:OTYPE:{1}", address.ToString("D3"), BMP.Entity.SN));
                                break;
                            // Writing the serial needs a third field. Without it the reply is
                            // error 1017 and false is returned. Otherwise SetSerialnumber chooses
                            // an F or E echo of the value, and true is returned either way.
                            case "W:OTYPE":
                                if (arr.Length < 3)
                                {
                                    ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:E:{1}:1017", address.ToString("D3"), arr[1]));
                                    flag = false;
                                }
                                else
                                {
                                    if (BMP388.SetSerialnumber(arr[2]))
                                        ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:OTYPE:{1}", address.ToString("D3"), arr[2]));
                                    else
                                        ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:E:OTYPE:{1}", address.ToString("D3"), arr[2]));
                                }
                                break;
                            // Only W:OUNIT with a third field of "2" is matched here, giving error
                            // 1024 while flag stays true. Any other W:OUNIT falls to the default
                            // case.
                            case "W:OUNIT" when arr.Length > 2 && arr[2] == "2":
                                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:E:OUNIT:1024", address.ToString("D3")));
                                break;
                            default:
                                // An unknown key replies with error 1018 and the command name, and
                                // returns false.
                                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:E:{1}:1018", address.ToString("D3"), arr[1]));
                                flag = false;
                                break;
                        }
                    }
                    else if ((module as IModule) is HumidityModule)
                    {
                        string newCmd = string.Empty;
                        HumidityModule hmModule = (HumidityModule)module;
                        // ForwardCommand decides the result. Its reply text newCmd is written only
                        // when it is non-empty.
                        flag = hmModule.HMCommands.ForwardCommand(cmd, out newCmd);
                        if (!string.IsNullOrEmpty(newCmd))
                        {
                            ScpiListener.Entity.WriteToOutBuffer(newCmd);
                        }
                    }
                    else
                    {
                        string newCmd = string.Empty;
                        string returns = String.Empty;
                        // Any module that is neither BMP nor HumidityModule is cast to
                        // PressureModule. If that cast throws, the outer catch returns false. Only
                        // the returns text is written to the output.
                        PressureModule pressureModule = (PressureModule)module;
                        flag = pressureModule.PMCommands.ForwardCommand(cmd, ref newCmd, ref returns);
                        if (!string.IsNullOrEmpty(returns))
                            ScpiListener.Entity.WriteToOutBuffer(returns);
                    }
                }
                else
                {
                    // With no module, the host answers. Fewer than two fields replies "1:E:1019"
                    // and returns false. The key is upper-cased, so "r:over" also matches, and
                    // unknown keys write nothing but still return true.
                    string[] arr = cmd.Trim().Split(':');
                    if (arr.Length < 2)
                    {
                        ScpiListener.Entity.WriteToOutBuffer(string.Format("1:E:1019"));
                        return false;
                    }
                    flag = true;
                    switch (string.Format("{0}:{1}", arr[0], arr[1]).ToUpper())
                    {
                        case "R:OVER":
                            var value = BRILEROHost.AppVersion.ToString();
                            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:OVER:BRILERO-HOST {1},ECHO", address.ToString("D3"), value));
                            break;
                        case "R:ODEVSN":
                            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:ODEVSN:{1}", address.ToString("D3"), BRILEROHost.SerialNumber));
                            break;
                        case "R:OTYPE":
                            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}:F:OTYPE:{1}", address.ToString("D3"), BRILEROHost.Model));
                            break;
                    }
                }

                return flag;
            }
            catch
            {
                return false;
            }
        }

        private static bool SendPressureModuleCommand(CommandInfo commandInfo)
        {
            // The pattern is unanchored: it takes the first run of digits followed by a colon,
            // then the non-whitespace text after it. For example, "133:R:MRMD" gives address 133
            // and command "R:MRMD".
            string pattern = @"(?<1>\d+):(?<2>\S+)";
            Match m = Regex.Match(commandInfo.ParamInfo[0].Value, pattern);
            if (m.Success)
            {
                // byte.Parse accepts only values from 0 to 255.
                byte address = byte.Parse(m.Groups[1].Value);
                string cmd = m.Groups[2].Value;
                // Any false from FwModuleCommand queues invalid_function, even when the module
                // path has already written an error reply.
                if (!FwModuleCommand(address, cmd))
                {
                    AddMessageToErrorQueue((ExecutionError)CustomError.invalid_function, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue((ExecutionError)CustomError.invalid_function, commandInfo);
                return false;
            }
            return true;
        }
        #endregion

        #region Send a long string to Script
        /// <summary>
        /// Lazily holds a 1024-character string of 'i', built once by testBuffer.
        /// </summary>
        private static string test;
        /// <summary>
        /// Shared test output that grows across WriteOutBuffers calls and is reset only by
        /// OutBufferClear.
        /// </summary>
        private static string valueBuffer = string.Empty;

        private static string testBuffer
        {
            get
            {
                if (string.IsNullOrEmpty(test))
                {
                    for (int i = 0; i < 1024; i++)
                    {
                        test += 'i';
                    }
                }
                return test;
            }
        }

        /// <summary>
        /// Treats the parameter as a multiple of 1024 characters and appends whole 1024-character
        /// blocks until valueBuffer reaches at least that size. For example, "2.5" sets a target of
        /// 2560, appends at i = 0, 1024 and 2048, and ends with 3072 characters. The buffer never
        /// shrinks, so a later, smaller request still writes the whole buffer. A parse failure
        /// queues invalid_function.
        /// </summary>
        private static bool WriteOutBuffers(CommandInfo commandInfo)
        {
            try
            {
                float length = float.Parse(commandInfo.ParamInfo[0].Value);
                if (valueBuffer.Length < length * testBuffer.Length)
                {
                    for (int i = valueBuffer.Length; i < length * testBuffer.Length; i += testBuffer.Length)
                    {
                        valueBuffer += testBuffer;
                    }
                }
                ScpiListener.Entity.WriteToOutBuffer(valueBuffer);
                return true;
            }
            catch
            {
                AddMessageToErrorQueue((ExecutionError)CustomError.invalid_function, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Empties the shared buffer so the next WriteOutBuffers builds it again from zero.
        /// </summary>
        private static bool OutBufferClear(CommandInfo commandInfo)
        {
            valueBuffer = string.Empty;

            return true;
        }
        #endregion
    }
}
