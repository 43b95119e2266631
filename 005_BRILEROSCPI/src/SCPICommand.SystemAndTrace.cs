/*
 * Serves SCPI commands that read and change system settings (time format, beeps, volume, language,
 * backlight, power timeouts, Bluetooth), and that read trace logs and work with files. Each
 * handler takes a parsed CommandInfo and reads its ParamInfo entries by position. Query handlers
 * write their reply with Entity.WriteToOutBuffer and return true. On bad input or failure most
 * handlers queue an error with AddMessageToErrorQueue and return false, but a few return false
 * without queuing anything. State lives in SystemSettings, BLESettings, BRILEROHost and LogHelper.
 * The power timeout setters must be called in order: backlight-off option, then sleep option, then
 * power-off option.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

using SelreFen.Application.Core;
using SelreFen.Protocols;
using SelreFen.Protocols.SCPI;
using static SelreFen.Protocols.SCPI.ScpiListener;
using SelreFen.OS;
using SelreFen.IO.Log;

using BRILERO.Core;
using BRILERO.Core.Settings;
using BRILERO.Core.Settings.Configs;
using BRILERO.Core.Power;
using BRILERO.Core.Platform;


namespace BRILERO.SCPI
{
    public partial class SCPICommand
    {
        #region Common
        #region Sytem

        /// <summary>
        /// Replies "1,&lt;zone name&gt;" when the 24-hour format is on and "0,&lt;zone name&gt;"
        /// when it is off, using the display name of the current system time zone.
        /// </summary>
        private static bool GetSystemTimeFormat(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(string.Format("{0},{1}", DateTimeEx.Is24HourFormat ? "1" : "0", TimeZoneEx.SystemTimeZone.DisplayName));
            return true;
        }
        /// <summary>
        /// Expects two parameters: the 24-hour flag ("1" or "ON" turns it on, any other value turns
        /// it off) and a time zone given as an integer. Any exception, including a missing second
        /// parameter or a non-integer zone, is caught and queued as Parameter_Error.
        /// </summary>
        private static bool SetSystemTimeFormat(CommandInfo commandInfo)
        {
            bool is24H = true;
            int timeZone = 0;

            try
            {
                is24H = commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON";
                // int.Parse also accepts forms such as "+8", and the number is compared as "8"
                // after ToString, so leading signs and zeros are dropped before matching.
                timeZone = int.Parse(commandInfo.ParamInfo[1].Value);
                // The 24-hour setting is stored before the time zone is looked up, so it stays
                // changed even when no zone matches and the command reports Parameter_Error.
                DateTimeEx.Is24HourFormat = is24H;

                // Matches on DisplayName equal to the integer's text: a parameter of 8 selects the
                // zone whose DisplayName is exactly "8". Find returns null when there is no match,
                // which the check below turns into an error.
                iTimeZoneInfo iTimeZone = iTimeZoneInfo.TimeZoneInfoList.Find(delegate(iTimeZoneInfo tz)
                {
                    if (tz.DisplayName == timeZone.ToString())
                        return true;
                    else
                        return false;
                });


                if (iTimeZone != null)
                {
                    TimeZoneEx.SystemTimeZone = iTimeZone;
                    return true;
                }
                else
                    throw new Exception("parameter error");
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// The beep query and set pairs below share one pattern: a query writes "1" or "0" from its
        /// SystemSettings flag, and a set stores true only for the exact strings "1" or "ON".
        /// </summary>
        private static bool QueryTouchBeepState(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(SystemSettings.TouchBeepEnable ? "1" : "0");

            return true;
        }
        /// <summary>
        /// The comparison is case-sensitive and nothing is rejected: "on", "2" or an empty value
        /// all turn the flag off, and the command still returns true.
        /// </summary>
        private static bool SetTouchBeepState(CommandInfo commandInfo)
        {

            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.TouchBeepEnable = true;
            else
                SystemSettings.TouchBeepEnable = false;

            return true;
        }

        private static bool QueryPromptBeepState(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(SystemSettings.PromptBeepEnable ? "1" : "0");

            return true;
        }
        private static bool SetPromptBeepState(CommandInfo commandInfo)
        {

            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.PromptBeepEnable = true;
            else
                SystemSettings.PromptBeepEnable = false;

            return true;
        }

        private static bool QueryOverRangeBeepState(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(SystemSettings.OverRangeBeepEnable ? "1" : "0");

            return true;
        }
        private static bool SetOverRangeBeepState(CommandInfo commandInfo)
        {

            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.OverRangeBeepEnable = true;
            else
                SystemSettings.OverRangeBeepEnable = false;

            return true;
        }

        private static bool QueryStableBeepState(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(SystemSettings.StableBeepEnable ? "1" : "0");

            return true;
        }
        private static bool SetStableBeepState(CommandInfo commandInfo)
        {

            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.StableBeepEnable = true;
            else
                SystemSettings.StableBeepEnable = false;

            return true;
        }

        /// <summary>
        /// The snapshot beep commands read and write SystemSettings.CameraBeepEnable.
        /// </summary>
        private static bool QuerySnapshotBeepState(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(SystemSettings.CameraBeepEnable ? "1" : "0");

            return true;
        }
        private static bool SetSnapshotBeepState(CommandInfo commandInfo)
        {

            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.CameraBeepEnable = true;
            else
                SystemSettings.CameraBeepEnable = false;

            return true;
        }


        /// <summary>
        /// The reply is the current wave-out volume percentage, formatted by TextConverter.Format
        /// with a second argument of 0.
        /// </summary>
        private static bool GetSoundVolume(CommandInfo commandInfo)
        {
            uint volume = Multimedia.GetWaveOutVolumePercent();

            Entity.WriteToOutBuffer(SelreFen.Conversion.TextConverter.Format(volume, 0));

            return true;
        }
        /// <summary>
        /// The current volume is read first, but that value is overwritten by the parsed parameter.
        /// A parse failure queues Parameter_Error and leaves the device volume as it was.
        /// </summary>
        private static bool SetSoundVolume(CommandInfo commandInfo)
        {
            float volume = Multimedia.GetWaveOutVolumePercent();

            try
            {
                volume = float.Parse(commandInfo.ParamInfo[0].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            // Only values above 100 are clamped, so 150 becomes 100. The value is then passed on
            // as given.
            if (volume > 100)
            {
                volume = 100;
            }

            // The command's result is the result of SetWaveOutVolumePercent, and no error is
            // queued when that call returns false.
            return Multimedia.SetWaveOutVolumePercent(volume);
        }
        #endregion

        #region App
        private static bool QueryLanguage(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(Helper.GetCurrentLanguageName());
            return true;
        }
        /// <summary>
        /// Nothing happens when the requested name equals the current one. Otherwise the name is
        /// logged and stored, the handler pauses one second, and the device may then reboot.
        /// </summary>
        private static bool SetLanguage(CommandInfo commandInfo)
        {
            string curLanguageName = Helper.GetCurrentLanguageName();
            string languageName = commandInfo.ParamInfo[0].Value;
            if (curLanguageName != languageName)
            {
                LogHelper.WriteInfo(typeof(SCPICommand), string.Format("Local: Set Language:{0}", languageName));
                Helper.SetCurrentLanguageName(languageName);
                Thread.Sleep(1000);
                bool needReboot = true;
                // A reboot is skipped only when a second parameter is present, non-empty and not
                // "1". For example, a language name plus "0" stores the language without
                // rebooting, and a language name alone reboots.
                if (commandInfo.ParamInfo.Length > 1 && !string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                    needReboot = commandInfo.ParamInfo[1].Value.Equals("1", StringComparison.OrdinalIgnoreCase);
                if (needReboot)
                    PlatformHelper.ReBoot();
            }
            return true;
        }


        private static bool QueryLanguageStr(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(BRILEROHost.Language);
            return true;
        }
        /// <summary>
        /// Takes one quoted, comma-separated list of culture names. Every name must build a
        /// CultureInfo whose LCID CultureInfoHelper.IsSupport accepts. The first failure returns
        /// false without queuing an error and without changing BRILEROHost.Language.
        /// </summary>
        private static bool SetLanguageStr(CommandInfo commandInfo)
        {
            bool ret = true;
            // Substring(1, Length - 2) removes the first and last characters, the surrounding
            // quotes, so "\"en-US,de-DE\"" becomes "en-US,de-DE". The same stripping is used by
            // every quoted path parameter in this class.
            string str = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            string[] strs = str.Split(',');
            for (int i = 0; i < strs.Length; i++)
            {
                try
                {
                    // An unknown culture name makes the CultureInfo constructor throw, and that
                    // exception is handled like an unsupported LCID.
                    int lcid = new System.Globalization.CultureInfo(strs[i]).LCID;
                    if (!CultureInfoHelper.IsSupport(lcid))
                    {
                        ret = false;
                        break;
                    }
                }
                catch
                {
                    ret = false;
                    break;
                }
            }

            if (ret == false)
            {
                return false;
            }

            // The whole stripped list is stored as one string, in the order given. It is not the
            // split array that gets stored.
            BRILEROHost.Language = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            return true;
        }
        #endregion
        #region BackLight
        /// <summary>
        /// The first parameter picks the unit. "Percentage" replies with the stored 0–100 value.
        /// "Value" replies with the same setting mapped linearly onto 0x07D0..0xFFFF. Any other
        /// unit writes an empty reply and still returns true.
        /// </summary>
        private static bool QueryDisplayBrightness(CommandInfo commandInfo)
        {
            string retValue = string.Empty;
            uint percent = SystemSettings.Brightness;

            if (commandInfo.ParamInfo[0].Value == "Percentage")
            {
                retValue = string.Format("{0}", percent);
            }
            else if (commandInfo.ParamInfo[0].Value == "Value")
            {
                // For example, 50 percent gives 0.5 * (65535 - 2000) + 2000 = 33767.5, which
                // Math.Round to two decimals leaves unchanged.
                retValue = string.Format("{0}", Math.Round(((float)percent / 100 * (0xFFFF - 0x07D0) + 0x07D0), 2));
            }
            Entity.WriteToOutBuffer(retValue);
            return true;
        }

        /// <summary>
        /// The second parameter is the level and the first parameter its unit, as in the query. A
        /// non-numeric, NaN or infinite level is queued as Parameter_Error before any unit
        /// handling. An unrecognised unit leaves percent at 0.
        /// </summary>
        private static bool SetDisplayBrightness(CommandInfo commandInfo)
        {
            float value = float.NaN;
            try
            {
                value = float.Parse(commandInfo.ParamInfo[1].Value);

                if (float.IsNaN(value) || float.IsInfinity(value))
                    throw new Exception("Value not a number");
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            uint percent = 0;
            // In percentage mode the level is clamped to 0..100, and any fractional part is
            // dropped by the uint cast, so 42.9 becomes 42.
            if (commandInfo.ParamInfo[0].Value == "Percentage")
            {
                if (value > 100)
                    percent = 100;
                else if (value < 0)
                    percent = 0;
                else
                    percent = (uint)value;

            }
            else if (commandInfo.ParamInfo[0].Value == "Value")
            {

                // This inverts the query mapping: 33767.5 gives (33767.5 - 2000) * 100 / 63535 =
                // 50, and any result above 100 is clamped to 100.
                percent = (uint)((value - (0x07D0)) * 100 / (0xFFFF - 0x07D0));
                if (percent > 100)
                    percent = 100;
                else if (percent < 0)
                    percent = 0;
            }

            // The setting is stored only after the hardware accepts the new level, so
            // SystemSettings.Brightness reflects the last level applied successfully.
            if (BackLight.SetBackLightPercent(percent))
            {
                SystemSettings.Brightness = percent;
                return true;
            }
            else
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
        }
        #endregion

        #region Power
        private static bool QueryBatteryOnline(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(PowerManager.BatteryInfo.IsBatteryOnline ? "1" : "0");
            return true;
        }
        /// <summary>
        /// When no battery is online this returns false with nothing written and nothing queued.
        /// Otherwise the reply is "1" or "0" from IsBatteryOk.
        /// </summary>
        private static bool QueryBatteryStatus(CommandInfo commandInfo)
        {
            if (!PowerManager.BatteryInfo.IsBatteryOnline)
                return false;
            Entity.WriteToOutBuffer(PowerManager.BatteryInfo.IsBatteryOk ? "1" : "0");
            return true;
        }

        /// <summary>
        /// Needs a battery that is both online and OK, and otherwise returns false silently. The
        /// reply combines the two capacity texts, for example "1200mAh/2000mAh".
        /// </summary>
        private static bool QueryBatteryCapacity(CommandInfo commandInfo)
        {
            if (!PowerManager.BatteryInfo.IsBatteryOnline ||
              !PowerManager.BatteryInfo.IsBatteryOk)
                return false;
            string presentcapacity = PowerManager.BatteryInfo.RemainingCapacityText;
            string fullcapacity = PowerManager.BatteryInfo.FullCapacityText;
            Entity.WriteToOutBuffer(string.Format("{0}mAh/{1}mAh", presentcapacity, fullcapacity));
            return true;
        }


        /// <summary>
        /// The reply is "0" only when the backlight-off option index is 0. Every other index is
        /// reported as "1".
        /// </summary>
        private static bool QueryBatteryBacklight(CommandInfo commandInfo)
        {
            if (SystemSettings.AutoBacklightOffOption == 0)
            {
                Entity.WriteToOutBuffer("0");
            }
            else
            {
                Entity.WriteToOutBuffer("1");
            }
            return true;
        }
        /// <summary>
        /// Accepts only 0 or 1 and stores it directly as the backlight-off option index. Other
        /// integers are queued as Parameter_Error.
        /// </summary>
        private static bool SetBatterryBacklightState(CommandInfo commandInfo)
        {
            int option = int.Parse(commandInfo.ParamInfo[0].Value);
            if (option == 0)
            {
                SystemSettings.AutoBacklightOffOption = 0;
                return true;

            }
            else if (option == 1)
            {
                SystemSettings.AutoBacklightOffOption = 1;
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }
        }
        private static bool QueryBatteryBacklightTime(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(SystemSettings.AutoBacklightOffOption.ToString());
            return true;
        }

        /// <summary>
        /// The parameter is an index into SystemSettings.BacklightOffTimeoutOptions and must lie in
        /// 0..Length-1. With 4 options, for example, 3 is accepted and 4 is rejected.
        /// </summary>
        private static bool SetBatteryBacklightTime(CommandInfo commandInfo)
        {
            int option = int.Parse(commandInfo.ParamInfo[0].Value);
            if ((option < SystemSettings.BacklightOffTimeoutOptions.Length) && (option > -1))
            {
                SystemSettings.AutoBacklightOffOption = option;
                // The standby timeout is reset after the new option is stored, so the reset sees
                // the new index.
                PowerManager.ResetStandByTimeout(false);
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }
            return true;
        }

        private static bool QueryBatterySleepTime(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(SystemSettings.AutoSleepOption.ToString());
            return true;
        }
        /// <summary>
        /// Refused with Execution_Error while the backlight-off option is 0. Otherwise the
        /// parameter is an index into SystemSettings.AutoSleepTimeoutOptions, and an index outside
        /// it is also queued as Execution_Error rather than Parameter_Error.
        /// </summary>
        private static bool SetBatterySleepTime(CommandInfo commandInfo)
        {
            if (SystemSettings.AutoBacklightOffOption == 0)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }

            int option = int.Parse(commandInfo.ParamInfo[0].Value);
            if (option > -1 && option < SystemSettings.AutoSleepTimeoutOptions.Length)
            {
                SystemSettings.AutoSleepOption = option;
                return true;
            }
            else
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
        }

        private static bool QueryBatteryPowerOffTime(CommandInfo commandInfo)
        {
            Entity.WriteToOutBuffer(SystemSettings.PowerOffOption.ToString());
            return true;
        }

        /// <summary>
        /// Refused unless both the backlight-off and the sleep options are non-zero. This completes
        /// the ordering the two setters above impose.
        /// </summary>
        private static bool SetBatteryPowerOffTime(CommandInfo commandInfo)
        {
            if (SystemSettings.AutoBacklightOffOption == 0 || SystemSettings.AutoSleepOption == 0)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            int k = int.Parse(commandInfo.ParamInfo[0].Value);
            // The power-off index range 0..5 is fixed here, unlike the other two setters, which
            // check their bounds against an options array.
            if (k > -1 && k < 6)
            {
                SystemSettings.PowerOffOption = k;
                return true;
            }
            else
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
        }
        #endregion Power
       
        #region BGM111
        /// <summary>
        /// The Bluetooth commands below all start by checking BRILEROHost.BTEnable and report
        /// Function_Not_Support when it is off. The state reply comes from BLESettings.IsOpened,
        /// not from the radio.
        /// </summary>
        private static bool QueryBlueToothState(CommandInfo commandInfo)
        {
            if (!BRILEROHost.BTEnable)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }

            Entity.WriteToOutBuffer(BLESettings.IsOpened ? "1" : "0");

            return true;
        }
        /// <summary>
        /// "1"/"ON" starts broadcasting and "0"/"OFF" stops it. Any other value is a
        /// Parameter_Error. Unlike the beep setters, this one checks both values exactly.
        /// </summary>
        private static bool SetBlueToothState(CommandInfo commandInfo)
        {
            if (!BRILEROHost.BTEnable)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }

            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
            {
                // IsOpened is set only after broadcasting actually starts. A failed start leaves
                // the flag unchanged and queues Open_BlueTooth_Failed.
                bool started = BGM111.BLEService.Instance.StartBroadcasting();

                if (!started)
                {
                    AddMessageToErrorQueue(CustomError.Open_BlueTooth_Failed, commandInfo);
                    return false;
                }

                BLESettings.IsOpened = true;
            }
            else if (commandInfo.ParamInfo[0].Value == "0" || commandInfo.ParamInfo[0].Value == "OFF")
            {
                // Stopping has no result to check, so the flag is always cleared on "0" or "OFF".
                BGM111.BLEService.Instance.StopBroadcasting();

                BLESettings.IsOpened = false;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            return true;
        }

        private static bool QueryBlueToothName(CommandInfo commandInfo)
        {
            if (!BRILEROHost.BTEnable)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }
            Entity.WriteToOutBuffer(BLESettings.Name);

            return true;
        }
        private static bool SetBlueToothName(CommandInfo commandInfo)
        {

            if (!BRILEROHost.BTEnable)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }

            // The name can change only while broadcasting is closed. A name longer than 14
            // characters and a change attempted while open are both queued as Parameter_Error.
            var name = commandInfo.ParamInfo[0].Value;

            //应固件要求,不能大于14位
            if (name.Length > 14 || BLESettings.IsOpened)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            BLESettings.Name = commandInfo.ParamInfo[0].Value;

            return true;
        }
        #endregion
        #region Trace
        /// <summary>
        /// Lists every file under the user-data Log folder and its subfolders whose name ends in
        /// ".txt" (case-insensitive). The names are joined with a trailing ";" each, for example
        /// "log.txt;log1.txt;". An empty folder replies with an empty string. A missing or
        /// unreadable folder gives File_Name_Error.
        /// </summary>
        private static bool QueryTraceCatalog(CommandInfo commandInfo)
        {
            // The separators are mapped to this machine's: a relative path does not follow MONO_IOMAP.
            string path = string.Format("{0}\\Log", FilePath.UserData).Replace('\\', Path.DirectorySeparatorChar);
            FileInfo[] files = SearchFiles("*.txt", path);
            StringBuilder strBuil = new StringBuilder();
            if (files != null)
            {
                foreach (FileInfo file in files)
                {
                    // Only file names are written, without their folders, so files with the same
                    // name in different subfolders appear more than once and cannot be told apart.
                    strBuil.Append(file.Name);
                    strBuil.Append(";");
                }
                Entity.WriteToOutBuffer(strBuil.ToString());
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_Name_Error, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// The numeric suffix on the command selects the file: suffix 1 reads log.txt, and suffix n
        /// reads log{n-1}.txt, so suffix 3 reads log2.txt.
        /// </summary>
        private static bool QueryTraceData(CommandInfo commandInfo)
        {
            string path = "";
            if (commandInfo.NumericSuffix[0] == 1)
            {
                path = string.Format("{0}\\Log\\log.txt", FilePath.UserData);
            }
            else
            {
                path = string.Format("{0}\\Log\\log{1}.txt", FilePath.UserData, commandInfo.NumericSuffix[0] - 1);
            }
            path = path.Replace('\\', Path.DirectorySeparatorChar);

            if (System.IO.File.Exists(path))
            {
                // Logging is stopped while the file is read and then started again. It is started
                // even if it was stopped before this query.
                SelreFen.IO.Log.LogHelper.Stop();
                StreamReader sr = new StreamReader(path);
                string log = sr.ReadToEnd();
                Entity.WriteToOutBuffer(log);
                sr.Close();
                SelreFen.IO.Log.LogHelper.Start();

                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_Name_Error, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// StartTrace and StopTrace switch logging with no parameters and always succeed.
        /// QueryTraceState reports LogHelper.Run as "RUNNING" or "STOPPED".
        /// </summary>
        private static bool StartTrace(CommandInfo commandInfo)
        {
            SelreFen.IO.Log.LogHelper.Start();

            return true;
        }
        private static bool StopTrace(CommandInfo commandInfo)
        {
            SelreFen.IO.Log.LogHelper.Stop();

            return true;
        }
        private static bool QueryTraceState(CommandInfo commandInfo)
        {
            if (LogHelper.Run)
            {
                Entity.WriteToOutBuffer("RUNNING");
            }
            else
            {
                Entity.WriteToOutBuffer("STOPPED");
            }
            return true;
        }

        /// <summary>
        /// Walks the directory tree depth-first and returns the matching files from every level. It
        /// returns null when the directory does not exist or cannot be listed, and an empty array
        /// when nothing matches.
        /// </summary>
        private static FileInfo[] SearchFiles(string searchPattern, string path)
        {
            List<FileInfo> ret = new List<FileInfo>();
            DirectoryInfo m_dir = new DirectoryInfo(path);
            if (!m_dir.Exists)
            {
                return null;
            }
            FileSystemInfo[] mfileinfo;
            try
            {
                mfileinfo = m_dir.GetFileSystemInfos();
            }
            catch
            {
                return null;
            }
            if (mfileinfo == null)
            {
                return null;
            }
            // The glob is turned into a regular expression: "*" becomes "\S*", so "*.txt" becomes
            // "\S*.txt". Other characters are used as they are.
            searchPattern = searchPattern.Replace("*", "\\S*");
            foreach (FileSystemInfo fi in mfileinfo)
            {
                if (fi is DirectoryInfo)
                {
                    // The already converted pattern is passed to the recursive call, which applies
                    // the same replacement again before matching in that subfolder.
                    FileInfo[] fis = SearchFiles(searchPattern, fi.FullName);
                    ret.AddRange(fis);
                }
                else if (fi is FileInfo)
                {
                    // Only the end of the name is anchored, and case is ignored, so "LOG.TXT"
                    // matches the "*.txt" pattern.
                    Match m = Regex.Match(fi.Name, searchPattern + "$", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        ret.Add((FileInfo)fi);
                    }
                }
            }
            return ret.ToArray();
        }
        #endregion

        #region FileSystem
        /// <summary>
        /// Queries physical memory through GlobalMemoryStatusCE and replies "available,used", where
        /// used is total minus available. For example, 40 available of 100 total gives "40,60".
        /// </summary>
        private static bool QueryMMemoryFreeSize(CommandInfo commandInfo)
        {
            OSMemoryStatus ms = new OSMemoryStatus();
            // dwLength must hold the struct's marshalled size before the native call, as the Win32
            // memory-status functions require.
            ms.dwLength = Marshal.SizeOf(ms);
            Native.GlobalMemoryStatusCE(ref ms);

            string str = string.Format("{0},{1}", ms.dwAvailPhys, ms.dwTotalPhys - ms.dwAvailPhys);
            Entity.WriteToOutBuffer(str);
            return true;
        }


        /// <summary>
        /// The quoted path parameter is passed to GetDiskFreeSpaceEx. A false return is queued as
        /// Execution_Error.
        /// </summary>
        private static bool QueryDiskFreeSize(CommandInfo commandInfo)
        {
            string str = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            ulong freeBytesAvailableToCaller = 0;
            ulong totalNumberOfBytes = 0;
            ulong totalNumberOfFreeBytes = 0;
            bool ret = Native.GetDiskFreeSpaceEx(str, ref freeBytesAvailableToCaller, ref totalNumberOfBytes, ref totalNumberOfFreeBytes);
            if (!ret)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            else
            {
                // The reply is total free bytes, then total bytes. The
                // free-bytes-available-to-caller value is read but not reported.
                Entity.WriteToOutBuffer(string.Format("{0},{1}", totalNumberOfFreeBytes, totalNumberOfBytes));
                return true;
            }
        }

        /// <summary>
        /// Lists the immediate entries of a folder, by default the relative folder "FlashDisk". The
        /// reply starts with the summed size and follows with one triple per entry, for example
        /// 120,"a.txt","FILE",20,"sub","DIRECTORY",100.
        /// </summary>
        private static bool QueryMMemoryCatalog(CommandInfo commandInfo)
        {
            string path = "FlashDisk";
            // An empty parameter keeps the default folder. A non-empty parameter of two characters
            // or fewer, such as a bare pair of quotes, is an Illegal_Parameter_Value.
            if (commandInfo.ParamInfo[0].Value != string.Empty)
            {
                if (commandInfo.ParamInfo[0].Value.Length > 2)
                {
                    path = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Illegal_Parameter_Value, commandInfo);
                    return false;
                }
            }

            DirectoryInfo m_dir = new DirectoryInfo(path);
            if (!m_dir.Exists)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            FileSystemInfo[] fileSys = m_dir.GetFileSystemInfos();
            string retString = string.Empty;
            long totalsize = 0;
            foreach (FileSystemInfo file in fileSys)
            {
                if (file is DirectoryInfo)
                {
                    long fsize = DirSize((DirectoryInfo)file);
                    // For a directory, the size reported and added to the total is whatever
                    // DirSize returns for it.
                    retString += string.Format(",\"{0}\",\"DIRECTORY\",{1}", file.Name, fsize);
                    totalsize += fsize;
                }
                else
                {
                    retString += string.Format(",\"{0}\",\"FILE\",{1}", file.Name, ((FileInfo)file).Length);
                    totalsize += ((FileInfo)file).Length;
                }
            }

            // The total is known only after the loop, so it is put in front of the accumulated
            // entries. Each entry already starts with a comma.
            retString = totalsize.ToString() + retString;
            Entity.WriteToOutBuffer(retString);
            return true;
        }





        /// <summary>
        /// Replies "TRUE" or "FALSE", the upper-cased bool text, for the quoted path. A parameter
        /// of two characters or fewer is an Illegal_Parameter_Value. QueryDirectoryIsExist below
        /// follows the same rules for folders.
        /// </summary>
        private static bool QueryFileIsExist(CommandInfo commandInfo)
        {
            string path = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length > 2)
            {
                path = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Illegal_Parameter_Value, commandInfo);
                return false;
            }
            Entity.WriteToOutBuffer(System.IO.File.Exists(path).ToString().ToUpper());
            return true;
        }

        private static bool QueryDirectoryIsExist(CommandInfo commandInfo)
        {
            string path = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length > 2)
            {
                path = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Illegal_Parameter_Value, commandInfo);
                return false;
            }
            Entity.WriteToOutBuffer(System.IO.Directory.Exists(path).ToString().ToUpper());
            return true;
        }

        /// <summary>
        /// Writes Base64-decoded bytes into a file that already exists. The file is never created
        /// here, and a missing file is queued as File_Name_Error.
        /// </summary>
        private static bool WriteFile(CommandInfo commandInfo)
        {
            string path = string.Empty;

            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            path = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            if (System.IO.File.Exists(path))
            {
                string block = commandInfo.ParamInfo[1].Value;
                if (string.IsNullOrEmpty(block))
                {
                    AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                    return false;
                }
                // Only the exact, case-sensitive text "APPend" appends. Any other third parameter
                // truncates the file and replaces its contents.
                FileMode fileMode = commandInfo.ParamInfo[2].Value == "APPend" ? FileMode.Append : FileMode.Truncate;
                byte[] bytes;
                try
                {
                    // The block is fully decoded before the file is opened, so invalid Base64
                    // leaves the file untouched. For example, 8 Base64 characters ending in one
                    // "=" decode to 5 bytes.
                    bytes = Convert.FromBase64String(block);
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                    return false;
                }
                // The using block closes the stream even if Write throws, so the file handle is
                // not held after this command.
                using (FileStream fs = new FileStream(path, fileMode, FileAccess.Write))
                {
                    fs.Write(bytes, 0, bytes.Length);
                }

                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_Name_Error, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Reads the whole existing file as UTF-8 text and writes it as one reply. A missing file
        /// is queued as File_Name_Error.
        /// </summary>
        private static bool ReadFile(CommandInfo commandInfo)
        {
            string path = string.Empty;

            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            path = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            if (System.IO.File.Exists(path))
            {
                string str = string.Empty;
                using (FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    using (StreamReader reader = new StreamReader(fs, System.Text.Encoding.UTF8))
                    {
                        str = reader.ReadToEnd();
                    }
                }
                Entity.WriteToOutBuffer(str);
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_Name_Error, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Extracts a quoted zip file path into a quoted destination folder, with an optional
        /// unquoted password as the third parameter. The destination folder is created when it does
        /// not exist.
        /// </summary>
        private static bool UnpackFile(CommandInfo commandInfo)
        {
            string desPath = string.Empty;
            string sourFile = string.Empty;
            string password = string.Empty;
            // The parameters are rejected here only when both the source and the destination are
            // two characters or fewer. If only one of them is that short, it passes this check.
            if (commandInfo.ParamInfo[0].Value.Length <= 2 &&
              commandInfo.ParamInfo[1].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }
            // An empty or absent password stays as string.Empty when it is passed to Extract.
            if (!string.IsNullOrEmpty(commandInfo.ParamInfo[2].Value))
            {
                password = commandInfo.ParamInfo[2].Value;
            }

            sourFile = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            if (commandInfo.ParamInfo[1].Value.Length > 2)
            {
                desPath = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);
            }

            if (System.IO.File.Exists(sourFile))
            {
                if (!System.IO.Directory.Exists(desPath))
                {
                    System.IO.Directory.CreateDirectory(desPath);
                }

                SelreFen.IO.Zip.ZipHelper zip = new SelreFen.IO.Zip.ZipHelper();

                // Extract reports success as a bool, and a false result is queued as
                // Command_Execute_Failed.
                bool ret = zip.Extract(sourFile, password, desPath);
                if (ret)
                {
                    return true;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Command_Execute_Failed, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_Name_Error, commandInfo);
                return false;
            }
        }
        #endregion
        #endregion
    }
}
