/*
 * Handles a set of SCPI commands: it forwards raw lines to external modules or to the update
 * downloader, and it reads, writes and restores temperature and barometer calibration data. It
 * also sends serialized live data and device information, gets and sets the host's identity
 * fields, and reads or writes profile entries. Each handler takes a parsed CommandInfo, reads
 * positional values from ParamInfo, writes any reply through ScpiListener.Entity.WriteToOutBuffer
 * and returns true on success. On failure a handler calls an AddMessageToErrorQueue overload,
 * which beeps, logs and queues an SCPI-style error string, and then returns false. Forwarded lines
 * skip this path and answer the client directly.
 */
using BRILERO.Core.Platform.BMP;
using BRILERO.Core.Settings;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.Common;
using BRILERO.Module.ExternalModules;
using BRILERO.Module.Temperature;
using BRILERO.RemoteLink;
using BRILERO.RemoteLink.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using SelreFen.Protocols.SCPI;

namespace BRILERO.SCPI
{
    public partial class SCPICommand
    {
        /// <summary>
        /// When the first parameter equals this string, the calibration handlers that read a role
        /// code choose CalibrationRole.Factory. Any other value, including an empty one, gives
        /// CalibrationRole.User.
        /// </summary>
        private const string factorCalibrationCode = "3721";

        /// <summary>
        /// A line for an external module: its address (decimal), a colon, the module's command.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex _ForwardModuleCommandRegex = new System.Text.RegularExpressions.Regex(@"^\d{1,3}:");

        /// <summary>
        /// A chunk of an update package: UPDate:DATA [name,]base64,crc16.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex _ForwardToUpdateCommandRegex = new System.Text.RegularExpressions.Regex(@"^UPD(ATE)?:DATA\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>
        /// The device description DATA:DEVice? sends.
        /// </summary>
        private static readonly DeviceInfo _deviceInfo = new DeviceInfo();

        /// <summary>
        /// Returns true when the line matched one of the two forward patterns and a reply went
        /// straight to the client. Returns false when the line is left for other handling.
        /// </summary>
        private static bool ProcessForwardModuleCommand(string fullCommandText, SelreFen.Comm.Core.IClient client)
        {
            if (_ForwardModuleCommandRegex.IsMatch(fullCommandText))
            {
                // The first colon ends the address. For "12:MEAS?" the address is 12 and
                // commandText is "MEAS?", and any later colons stay inside the module command.
                int index = fullCommandText.IndexOf(':');
                // The pattern only guarantees one to three digits, but byte.Parse accepts only 0
                // to 255. An address such as 300 therefore throws OverflowException out of this
                // method.
                byte address = byte.Parse(fullCommandText.Substring(0, index));
                string commandText = fullCommandText.Substring(index + 1);
                FwModuleCommand(address, commandText);
                //最后都会有返回值
                string response = ScpiListener.Entity.ReadStringFromOutBuffer();
                client.Send(response);
                return true;
            }
            else if (_ForwardToUpdateCommandRegex.IsMatch(fullCommandText))
            {
                // The first colon here follows UPD or UPDATE, so "UPDate:DATA pkg,..." leaves
                // commandText as "DATA pkg,...".
                int index = fullCommandText.IndexOf(':');
                string commandText = fullCommandText.Substring(index + 1);
                if (DownloadUpdateZip(commandText))
                {
                    // The outcome of the download goes back to the client as "1" or "0". This
                    // method queues no error for a failed chunk.
                    client.Send("1");
                }
                else
                {
                    client.Send("0");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Chooses the queue class from the size of the error code: 200 to 299 is an execution
        /// error and 300 to 399 is a device-specific error. A code outside both ranges is still
        /// beeped and logged but never queued. For example, -222 has size 222 and is queued as an
        /// execution error.
        /// </summary>
        private static void AddMessageToErrorQueue(CustomError error, CommandInfo commandInfo)
        {
            BeepError();
            string errorMessage = $"{commandInfo.HeaderPart} {commandInfo.ParamPart}";
            // The text has the form code,"Name with spaces;header params". A member
            // Illegal_parameter_value with header SENS:X and parameter 5 gives <code>,"Illegal
            // parameter value;SENS:X 5". Trim drops the trailing space when ParamPart is empty.
            string errorText = $"{(int)error},\"{error.ToString().Replace("_", " ")};{errorMessage.Trim()}\"";
            SelreFen.IO.Log.LogHelper.WriteError(typeof(SCPICommand), errorText);
            if (Math.Abs((int)error) >= 200 && Math.Abs((int)error) <= 299)
            {
                ScpiListener.Entity.AddItemToErrorQueue(errorText, ErrorType.Execution_Error);
            }
            else if (Math.Abs((int)error) >= 300 && Math.Abs((int)error) <= 399)
            {
                ScpiListener.Entity.AddItemToErrorQueue(errorText, ErrorType.Device_Specific_Error);
            }
        }

        /// <summary>
        /// Uses the same text format, but the entry is always queued as an execution error,
        /// whatever the numeric code is.
        /// </summary>
        private static void AddMessageToErrorQueue(ExecutionError error, CommandInfo commandInfo)
        {
            BeepError();
            string errorMessage = $"{commandInfo.HeaderPart} {commandInfo.ParamPart}";
            string errorText = $"{(int)error},\"{error.ToString().Replace("_", " ")};{errorMessage.Trim()}\"";
            SelreFen.IO.Log.LogHelper.WriteError(typeof(SCPICommand), errorText);
            ScpiListener.Entity.AddItemToErrorQueue(errorText, ErrorType.Execution_Error);
        }

        /// <summary>
        /// Uses the same text format, and the entry is always queued as a device-specific error.
        /// </summary>
        private static void AddMessageToErrorQueue(DeviceSpecificError error, CommandInfo commandInfo)
        {
            BeepError();
            string errorMessage = $"{commandInfo.HeaderPart} {commandInfo.ParamPart}";
            string errorText = $"{(int)error},\"{error.ToString().Replace("_", " ")};{errorMessage.Trim()}\"";
            SelreFen.IO.Log.LogHelper.WriteError(typeof(SCPICommand), errorText);
            ScpiListener.Entity.AddItemToErrorQueue(errorText, ErrorType.Device_Specific_Error);
        }

        /// <summary>
        /// Uses the same text format, and the entry is always queued as a command error.
        /// </summary>
        private static void AddMessageToErrorQueue(CommandError error, CommandInfo commandInfo)
        {
            BeepError();
            string errorMessage = $"{commandInfo.HeaderPart} {commandInfo.ParamPart}";
            string errorText = $"{(int)error},\"{error.ToString().Replace("_", " ")};{errorMessage.Trim()}\"";
            SelreFen.IO.Log.LogHelper.WriteError(typeof(SCPICommand), errorText);
            ScpiListener.Entity.AddItemToErrorQueue(errorText, ErrorType.Command_Error);
        }

        /// <summary> 
        /// 将错误编号和错误信息按照SCPI标准形成错误信息加入错误队列
        /// </summary>
        private static void AddMessageToErrorQueue(CustomError error, CommandInfo commandInfo, string detailMessage)
        {
            BeepError();
            string errorMessage = $"{commandInfo.HeaderPart} {commandInfo.ParamPart}";
            // The closing quote is left off here so that detailMessage can be added inside the
            // same quoted string. The log line is written before the detail is appended.
            string errorText = $"{(int)error},\"{error.ToString().Replace("_", " ")};{errorMessage.Trim()}";
            SelreFen.IO.Log.LogHelper.WriteError(typeof(SCPICommand), errorText);
            if (detailMessage != null)
            {
                errorText += $";{detailMessage.Trim()}" + "\"";
            }
            // Unlike the two-argument CustomError overload, this one queues every code as an
            // execution error without checking its range.
            ScpiListener.Entity.AddItemToErrorQueue(errorText, ErrorType.Execution_Error);
        }

        /// <summary>
        /// Each AddMessageToErrorQueue overload calls this first, so each error sounds before it is
        /// logged and queued.
        /// </summary>
        private static void BeepError()
        {
            BRILERO.Core.Sound.Error();
        }

        /// <summary> 
        /// 获取DTM板上的外部校准信息
        /// </summary>
        private static bool GetDTMCalibrateData(CommandInfo commandInfo)
        {
            CalibrationRole calibrationRole;
            byte calibrationItem;
            try
            {
                // ParamInfo[1] is the measurement item. Non-numeric text, or a value above 255, is
                // reported as a type mismatch before the role code is looked at.
                calibrationItem = byte.Parse(commandInfo.ParamInfo[1].Value);
            }
            catch
            {
                AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                return false;
            }

            if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
            {
                calibrationRole = CalibrationRole.Factory;
            }
            else
            {
                calibrationRole = CalibrationRole.User;
            }

            CalibrationData calibrationData = null; bool success = false;
            // Only items 2 and 5 to 9 reach the temperature module. Items 3 and 4, and every other
            // value, are rejected as illegal parameters before any read.
            switch (calibrationItem)
            {
                case 2:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    success = Temperature.Commands.GetCalibrationData(calibrationRole, calibrationItem, out calibrationData);
                    break;
                case 3:
                case 4:
                default:
                    AddMessageToErrorQueue(ExecutionError.Illegal_parameter_value, commandInfo);
                    return false;
            }

            if (!success)
            {
                // A failed read is queued as an execution error, and nothing is written to the
                // output buffer.
                AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                return false;
            }

            // If the read succeeds but returns null data, an empty string is still written, so the
            // query gets an empty reply instead of an error.
            string returnValue = "";
            if (calibrationData != null)
            {
                // The reply has the form count,"p1,p2,...","a1,a2,...",year,month,day. With
                // PointCount 2, points 0 and 100 and actuals 0.1 and 99.8, it begins
                // 2,"0,100","0.1,99.8", and then the date fields follow.
                StringBuilder messageBuilder = new StringBuilder();
                messageBuilder.Append(calibrationData.PointCount.ToString());
                messageBuilder.Append(",");
                messageBuilder.Append("\"");
                for (int i = 0; i < calibrationData.CalibrationPoints.Length; i++)
                {
                    messageBuilder.Append(calibrationData.CalibrationPoints[i].ToString());
                    // The last element gets the closing quote in place of a separating comma. The
                    // actuals loop below follows the same rule.
                    if (i >= calibrationData.CalibrationPoints.Length - 1)
                    {
                        messageBuilder.Append("\"");
                    }
                    else
                    {
                        messageBuilder.Append(",");
                    }
                }
                messageBuilder.Append(",");
                messageBuilder.Append("\"");
                for (int i = 0; i < calibrationData.ActualsPoints.Length; i++)
                {
                    messageBuilder.Append(calibrationData.ActualsPoints[i].ToString());
                    if (i >= calibrationData.ActualsPoints.Length - 1)
                    {
                        messageBuilder.Append("\"");
                    }
                    else
                    {
                        messageBuilder.Append(",");
                    }
                }
                // Only year, month and day are sent. Any time of day stored in CalibrationDate is
                // left out of the reply.
                string dateTimeText = $",{calibrationData.CalibrationDate.Year.ToString()},{calibrationData.CalibrationDate.Month.ToString()},{calibrationData.CalibrationDate.Day.ToString()}";
                messageBuilder.Append(dateTimeText);
                returnValue = messageBuilder.ToString();
            }

            ScpiListener.Entity.WriteToOutBuffer(returnValue);

            return true;
        }

        /// <summary> 
        /// 设置DTM板上的外部校准信息
        /// </summary>
        private static bool SetDTMCalibrateData(CommandInfo commandInfo)
        {
            CalibrationRole calibrationRole;
            byte calibrationItem, pointCount;
            string[] calibrationPoints = null; string[] actualPoints = null;
            List<float> points = new List<float>(); List<float> actuals = new List<float>();
            CalibrationData calibrationData = null;

            // The role comes from ParamInfo[0] before anything else is parsed, so an unparsable
            // command never fails because of its role code.
            if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
            {
                calibrationRole = CalibrationRole.Factory;
            }
            else
            {
                calibrationRole = CalibrationRole.User;
            }


            //0 校准权限代码
            //1 整形参数——需要校准的测量项目
            //2 整形参数——使用的校准点个数
            //3 字符串类型参数 浮点型参数1，浮点型参数2，…… 用以表示测量项目的几个校准点,以逗号隔离
            //4 字符串类型参数 浮点型参数1，浮点型参数2，…… 用以表示测量项目的几个校准点所对应的实际值,以逗号隔离
            //5 整形参数 该次校准的时间――年
            //6 整形参数 该次校准的时间――月
            //7 整形参数 该次校准的时间――日

            try
            {
                calibrationItem = byte.Parse(commandInfo.ParamInfo[1].Value);
                pointCount = byte.Parse(commandInfo.ParamInfo[2].Value);

                // A length above 2 means there is at least one character between the enclosing
                // characters. Substring then strips those characters, and the rest is split on
                // commas, so "\"1,2\"" becomes ["1","2"].
                if (commandInfo.ParamInfo[3].Value.Length > 2 && commandInfo.ParamInfo[4].Value.Length > 2)
                {
                    calibrationPoints = commandInfo.ParamInfo[3].Value.Substring(1, commandInfo.ParamInfo[3].Value.Length - 2).Split(',').ToArray();

                    actualPoints = commandInfo.ParamInfo[4].Value.Substring(1, commandInfo.ParamInfo[4].Value.Length - 2).Split(',').ToArray();
                }
                else
                {
                    AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                    return false;
                }

                // Both lists must hold exactly pointCount entries. For example, pointCount 3 with
                // "1,2,3" and "1.1,2.1" is rejected.
                if (calibrationPoints.Length != pointCount || actualPoints.Length != pointCount)
                {
                    AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                    return false;
                }

                // Year, month and day are parsed as floats and turned into ints by DecimalRound.
                // An impossible date makes the DateTime constructor throw, and the catch below
                // reports that as a type mismatch.
                int year = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[5].Value));
                int month = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[6].Value));
                int day = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[7].Value));
                // The command carries only a date, so the hour, minute and second come from the
                // current clock.
                DateTime calibrationDateTime = new DateTime(year, month, day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

                for (int i = 0; i < pointCount; i++)
                {
                    points.Add(float.Parse(calibrationPoints[i]));
                    actuals.Add(float.Parse(actualPoints[i]));
                }
                // The role is stored in the record as a byte: 85 for User and 70 for Factory.
                calibrationData = new CalibrationData(calibrationItem, (byte)(calibrationRole == CalibrationRole.User ? 85 : 70), pointCount, points.ToArray(), actuals.ToArray(), calibrationDateTime);
            }
            catch (Exception)  //如果转换错误或其它错误
            {
                // Any parse failure, missing parameter index or invalid date ends up here and is
                // reported as a type mismatch.
                AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                return false;
            }

            if (calibrationData != null)
            {
                bool success = false;
                // The item is checked only after parsing. A malformed command for item 3 therefore
                // reports a type mismatch, not an illegal parameter value.
                switch (calibrationItem)
                {
                    case 2:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                        success = Temperature.Commands.SetCalibrationData(calibrationRole, calibrationData);
                        break;
                    case 3:
                    case 4:
                    default:
                        AddMessageToErrorQueue(ExecutionError.Illegal_parameter_value, commandInfo);
                        return false;
                }

                // The calibration record is saved only after the write succeeds. A failed write
                // returns false and this method queues no error for it.
                if (success)
                {
                    // 8 and 9 are the CJC items of channel 1 and 2 (codes 6 and 7).
                    bool isCjc = calibrationItem == 8 || calibrationItem == 9;
                    // Items 8 and 9 are lowered by 2 before GetFunctionType, so 9 is looked up as
                    // 7. The isCjc flag is passed along so that GetCalItemInfo receives the CJC
                    // case. Other items are looked up unchanged.
                    CalibrationItemInfo itemInfo = Temperature.GetCalItemInfo(Temperature.GetFunctionType(isCjc ? calibrationItem - 2 : calibrationItem), isCjc);
                    BRILERO.UI.Setup.Calibration.CalibrationRecordManager.SaveTempetureCaliRecord(calibrationRole, itemInfo, calibrationData);
                    return true;
                }
            }
            return false;
        }

        /// <summary> 
        /// 恢复出厂校准数据
        /// </summary>
        private static bool RestoreDTMCalibrateData(CommandInfo commandInfo)
        {
            byte calibrationItem;
            try
            {
                calibrationItem = byte.Parse(commandInfo.ParamInfo[0].Value);
            }
            catch (Exception)
            {
                AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                return false;
            }

            // deviceNumber stays 0 and the role is always User. Every accepted item therefore
            // triggers the same restore call, and the item only decides whether the request is
            // accepted.
            byte deviceNumber = 0;
            bool success = false;
            switch (calibrationItem)
            {
                case 2:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    success = Temperature.Commands.RestoreCalibrationData(CalibrationRole.User, deviceNumber);
                    break;
                case 3:
                case 4:
                default:
                    AddMessageToErrorQueue(ExecutionError.Illegal_parameter_value, commandInfo);
                    return false;
            }

            if (!success)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary> 
        /// 获取气压计校准系数
        /// </summary>
        private static bool QueryBarometerCalibration(CommandInfo commandInfo)
        {
            BMPCalibrationPointData pointData = new BMPCalibrationPointData();
            // This text is sent when the read fails or the stored Flag is not 60, so "No Data!" is
            // an ordinary reply and not a queued error.
            string returnString = "No Data!";
            CalibrationRole calibrationRole = CalibrationRole.User;
            int year = 0, month = 0, day = 0;
            bool success = true;

            if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
            {
                calibrationRole = CalibrationRole.Factory;
            }

            byte type;
            try
            {
                type = byte.Parse(commandInfo.ParamInfo[1].Value);
            }
            catch
            {
                AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                return false;
            }

            BMPCalibrationProducePointData produceData = new BMPCalibrationProducePointData();
            try
            {
                // Type 0 reads the two-point record, type 1 the single-point record and type 2 the
                // production record. Any other type is a type mismatch.
                switch (type)
                {
                    case 0:
                        success &= BMP388.ReadMultiPointCalibrationData(calibrationRole, out pointData);
                        // The date is read even when the read itself failed. It is only used when
                        // both success and the flag check pass.
                        BMP388.ReadCalibrationDate(pointData, out year, out month, out day);
                        if (success && pointData.Flag == 60)
                        {
                            // The two-point reply has the form ref1,mea1,ref2,mea2,year,month,day.
                            returnString = $"{pointData.RefValues[0]},{pointData.MeaValues[0]},{pointData.RefValues[1]},{pointData.MeaValues[1]},{year},{month},{day}";
                        }
                        break;
                    case 1:
                        success &= BMP388.ReadSinglePointCalibrationData(calibrationRole, out pointData);
                        BMP388.ReadCalibrationDate(pointData, out year, out month, out day);
                        if (success && pointData.Flag == 60)
                        {
                            returnString = $"{pointData.RefValues[0]},{pointData.MeaValues[0]},{year},{month},{day}";
                        }
                        break;
                    case 2:
                        // This branch never reads a date, so year, month and day stay 0 and the
                        // production reply ends with 0,0,0.
                        success &= BMP388.ReadProduceCalibrationData(out produceData);
                        if (success && produceData.Flag == 60)
                        {
                            returnString = $"{produceData.RefValues[0]},{produceData.MeaValues[0]}," +
                                $"{produceData.RefValues[1]},{produceData.MeaValues[1]}," +
                                $"{produceData.RefValues[2]},{produceData.MeaValues[2]},{year},{month},{day}";
                        }
                        break;
                    default:
                        AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                        return false;
                }
                // Written for every accepted type, including the "No Data!" case.
                ScpiListener.Entity.WriteToOutBuffer(returnString);
            }
            catch
            {
                // Any exception thrown by the driver calls or by indexing the value arrays is
                // reported as an execution error.
                AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary> 
        /// 设置气压计校准系数
        /// </summary>
        private static bool SetBarometerCalibration(CommandInfo commandInfo)
        {
            CalibrationRole calibrationRole = CalibrationRole.User;
            if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
            {
                calibrationRole = CalibrationRole.Factory;
            }

            byte type;
            try
            {
                type = byte.Parse(commandInfo.ParamInfo[1].Value);
            }
            catch
            {
                AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                return false;
            }

            List<float> refValue = new List<float>();
            // Parameters 2 and 3 are quoted comma lists whose first and last characters are
            // stripped. For example, "\"1013.2,1000\"" gives two strings.
            string[] refValueStr = commandInfo.ParamInfo[2].Value.Substring(1, commandInfo.ParamInfo[2].Value.Length - 2).Split(',');
            List<float> meaValue = new List<float>();
            string[] meaValueStr = commandInfo.ParamInfo[3].Value.Substring(1, commandInfo.ParamInfo[3].Value.Length - 2).Split(',');
            try
            {
                foreach (string str in refValueStr)
                {
                    refValue.Add(float.Parse(str));
                }
                foreach (string str in meaValueStr)
                {
                    meaValue.Add(float.Parse(str));
                }
                // The counts must match. Throwing here reuses the catch so that a mismatch is
                // reported as a type mismatch, just like a bad number.
                if (refValue.Count != meaValue.Count) throw new Exception();
            }
            catch
            {
                AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                return false;
            }

            // Parameters 4, 5 and 6 are read as the integer year, month and day.
            SelreFen.Application.Core.DateTimeEx dateTime = new SelreFen.Application.Core.DateTimeEx(int.Parse(commandInfo.ParamInfo[4].Value),
                int.Parse(commandInfo.ParamInfo[5].Value), int.Parse(commandInfo.ParamInfo[6].Value));

            BMPCalibrationPointData pointData;
            BMPCalibrationProducePointData produceData;

            // Type 0 needs exactly two pairs and type 1 exactly one. A wrong count breaks out of
            // the switch to the type mismatch after it.
            switch (type)
            {
                case 0:
                    if (refValue.Count == 2)
                    {
                        pointData = new BMPCalibrationPointData(calibrationRole == CalibrationRole.User, refValue[0], meaValue[0], refValue[1], meaValue[1], (DateTime)dateTime);
                        // The calibration data is written before the record is saved. True is
                        // returned once both calls have been made.
                        BMP388.WriteMultiPointCalibrationData(calibrationRole, pointData);
                        BRILERO.UI.Setup.Calibration.CalibrationRecordManager.SaveBMPCaliRecord(calibrationRole, true, pointData, (DateTime)dateTime);
                        return true;
                    }
                    break;
                case 1:
                    if (refValue.Count == 1)
                    {
                        pointData = new BMPCalibrationPointData(calibrationRole == CalibrationRole.User, refValue[0], meaValue[0], (DateTime)dateTime);
                        BMP388.WriteSinglePointCalibrationData(calibrationRole, pointData);
                        BRILERO.UI.Setup.Calibration.CalibrationRecordManager.SaveBMPCaliRecord(calibrationRole, false, pointData, (DateTime)dateTime);
                        return true;
                    }
                    break;
                case 2:
                    // Production data can only be set under the factory role. A user-role request
                    // is rejected before any value is used.
                    if (calibrationRole == CalibrationRole.User)
                    {
                        AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                        return false;
                    }
                    // One, two or three pairs choose the matching constructor. Four or more pairs
                    // also build from the first three, but the count check below sends them to the
                    // type mismatch.
                    if (refValue.Count == 1)
                        produceData = new BMPCalibrationProducePointData(refValue[0], meaValue[0]);
                    else if (refValue.Count == 2)
                        produceData = new BMPCalibrationProducePointData(refValue[0], meaValue[0], refValue[1], meaValue[1]);
                    else produceData = new BMPCalibrationProducePointData(refValue[0], meaValue[0], refValue[1], meaValue[1], refValue[2], meaValue[2]);
                    if (refValue.Count <= 3)
                    {
                        BMP388.WriteProduceCalibrationData(produceData);
                        return true;
                    }
                    break;
                default:
                    AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                    return false;
            }
            // Reached only when type 0, 1 or 2 had the wrong number of pairs.
            AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
            return false;
        }

        /// <summary> 
        /// 恢复气压计校准出厂数据
        /// </summary>
        private static bool ResetBarometerCalibration(CommandInfo commandInfo)
        {
            CalibrationRole calibrationRole = CalibrationRole.User;
            byte type;
            bool success = false;
            if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
            {
                calibrationRole = CalibrationRole.Factory;
            }

            try
            {
                type = byte.Parse(commandInfo.ParamInfo[1].Value);
            }
            catch
            {
                AddMessageToErrorQueue(CommandError.Type_mismatch, commandInfo);
                return false;
            }

            // Type 0 clears the multi-point data for the chosen role. Type 1 clears the
            // single-point data and ignores the role. Any other type is an execution error.
            if (type == 0) success = BMP388.ClearMultiPointCalibrationData(calibrationRole);
            else if (type == 1) success = BMP388.ClearSinglePointCalibrationData();
            else
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }

            if (!success)
            {
                // A clear that reports failure is queued as an execution error, the same as an
                // unknown type.
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;

            }
            return true;
        }

        /// <summary> 
        /// 获取气压计底层数据
        /// </summary>
        private static bool QueryBaRosensorRawValue(CommandInfo commandInfo)
        {
            // The live values are read only while the barometer reports itself online. Otherwise
            // the query queues an execution error and writes nothing.
            if (BMP.Entity.IsOnline)
            {
                StringBuilder builder = new StringBuilder();
                BMPLiveData data = new BMPLiveData();
                BMP.Entity.GetLiveData(out data);

                // The reply has the form produce,multi, with a comma after each value, for example
                // "1000.5,1001.2,".
                builder.Append($"{data.PressureProduce},");
                builder.Append($"{data.PressureMulti},");
                ScpiListener.Entity.WriteToOutBuffer(builder.ToString());

                return true;
            }
            else
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
        }

        private static bool GetLiveData(CommandInfo commandInfo)
        {
            // A new Livedata instance is serialized with the protobuf serializer.
            Livedata livedata = new Livedata();
            var version = livedata.Version;
            var serializer = new ProtobufSerializer();

            var bs = serializer.Serialize(livedata);
            var str = Convert.ToBase64String(bs);

            // The reply has the form version,base64, with the version taken from the same instance
            // that was serialized.
            ScpiListener.Entity.WriteToOutBuffer($"{version},{str}");
            return true;
        }

        private static bool SetUpLoadLiveData(CommandInfo commandInfo)
        {
            bool uploadHeartbeat = false;
            // The interval defaults to 1000 when the second parameter is missing or empty. A given
            // value must lie between 1000 and 100000 inclusive, so 500 is rejected.
            int interval = 1000;
            try
            {
                // Only the exact text "1" turns uploading on. Any other value, such as "ON", turns
                // it off.
                uploadHeartbeat = commandInfo.ParamInfo[0].Value.Equals("1");
                if (commandInfo.ParamInfo.Length > 1 && !string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                {
                    interval = int.Parse(commandInfo.ParamInfo[1].Value);
                    if (interval < 1000 || interval > 100000)
                    {
                        AddMessageToErrorQueue(ExecutionError.Illegal_parameter_value, commandInfo);
                        return false;
                    }
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Illegal_parameter_value, commandInfo);
                return false;
            }

            // The flag and interval are passed to the BLE service, and a false result is queued as
            // an execution error.
            if (BGM111.BLEService.Instance.DataLiveUpLoadStatusChanged(uploadHeartbeat, interval))
                return true;
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                return false;
            }
        }

        private static bool GetDeviceInfo(CommandInfo commandInfo)
        {
            // InitialData runs on the shared static instance before each serialization. The reply
            // is the base64 text of its protobuf bytes, with no version prefix.
            _deviceInfo.InitialData();
            var serializer = new ProtobufSerializer();
            var bs = serializer.Serialize(_deviceInfo);
            string str = Convert.ToBase64String(bs);
            ScpiListener.Entity.WriteToOutBuffer(str);
            return true;
        }

        private static bool CommunicationQualityTest(CommandInfo commandInfo)
        {
            // Echoes the first parameter without its first and last characters, so "\"abc\"" comes
            // back as abc.
            ScpiListener.Entity.WriteToOutBuffer(commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2));
            return true;
        }

        private static bool GetSerialNumber(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(BRILEROHost.SerialNumber);
            return true;
        }

        private static bool SetSerialNumber(CommandInfo commandInfo)
        {
            // The value is stored exactly as received, with no check. Tag, Name and Guid are set
            // the same way, and only SetModel rejects an empty value.
            BRILEROHost.SerialNumber = commandInfo.ParamInfo[0].Value;
            return true;
        }

        private static bool GetModel(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(BRILEROHost.Model);
            return true;
        }

        private static bool SetModel(CommandInfo commandInfo)
        {
            bool success = false;
            string model = string.Empty;

            model = commandInfo.ParamInfo[0].Value;
            // A null or empty model queues an illegal-parameter error and leaves Model unchanged.
            if (string.IsNullOrEmpty(model))
                AddMessageToErrorQueue(ExecutionError.Illegal_parameter_value, commandInfo);
            else
            {
                BRILEROHost.Model = model;
                success = true;
            }

            return success;
        }

        private static bool GetTag(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(BRILEROHost.Tag);
            return true;
        }

        private static bool SetTag(CommandInfo commandInfo)
        {
            BRILEROHost.Tag = commandInfo.ParamInfo[0].Value;
            return true;
        }

        private static bool GetName(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(BRILEROHost.Name);
            return true;
        }

        private static bool SetName(CommandInfo commandInfo)
        {
            BRILEROHost.Name = commandInfo.ParamInfo[0].Value;
            return true;
        }

        private static bool GetGuid(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(BRILEROHost.Guid);
            return true;
        }

        private static bool SetGuid(CommandInfo commandInfo)
        {
            BRILEROHost.Guid = commandInfo.ParamInfo[0].Value;
            return true;
        }

        /// <summary> 
        /// 读取配置文件某個字段的值
        /// </summary>
        private static bool QueryProfileFieldValue(CommandInfo commandInfo)
        {
            string profilePath = string.Empty;
            // A length of 2 or less means there is nothing between the enclosing quote characters.
            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Illegal_parameter_value, commandInfo);
                return false;
            }

            // The first and last characters are stripped, so "\"x.ini\"" gives the path x.ini.
            // Section and key are used as received.
            profilePath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            string section = commandInfo.ParamInfo[1].Value;
            string key = commandInfo.ParamInfo[2].Value;
            // A missing file is reported as File_name_not_found before the profile is opened.
            if (!File.Exists(profilePath))
            {
                AddMessageToErrorQueue(ExecutionError.File_name_not_found, commandInfo);
                return false;
            }

            iProfile profile = new iProfile(profilePath);
            // The stored value is written as it is returned. A missing key is not treated as an
            // error here.
            string value = profile.GetValue(section, key);
            ScpiListener.Entity.WriteToOutBuffer(value);

            return true;
        }

        /// <summary> 
        /// 设置配置文件某个字段的值
        /// </summary>
        private static bool SetProfileFieldValue(CommandInfo commandInfo)
        {
            // The path and the value both need at least one character between their enclosing
            // quotes. Section and key are taken unquoted.
            if (commandInfo.ParamInfo[0].Value.Length <= 2 || commandInfo.ParamInfo[3].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Illegal_parameter_value, commandInfo);
                return false;
            }

            string profilePath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            string section = commandInfo.ParamInfo[1].Value;
            string key = commandInfo.ParamInfo[2].Value;
            string value = commandInfo.ParamInfo[3].Value.Substring(1, commandInfo.ParamInfo[3].Value.Length - 2);
            if (!File.Exists(profilePath))
            {
                AddMessageToErrorQueue(ExecutionError.File_name_not_found, commandInfo);
                return false;
            }

            bool success = false;
            // An exception while opening or writing the profile leaves success false. It therefore
            // becomes the same execution error as a SetValue call that returns false.
            try
            {
                iProfile profile = new iProfile(profilePath);
                success = profile.SetValue(section, key, value);
            }
            catch (Exception)
            {

            }

            if (success) return true;
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                return false;
            }

        }
    }
}
