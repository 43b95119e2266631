/*
 * Saves calibration results as UTF-8 text files, one subfolder per kind: temperature, BMP,
 * external pressure module and external humidity module. Each public Save method builds a file
 * name, then builds a table and passes both to WriteToFile. The table has a header row, a unit row
 * and one row per point, and every cell starts with the shared five-space _placeholder. The file
 * name joins a label, its two-digit length, the timestamp, its length, and an extension that
 * depends on the role. Each Save method returns false if the SD card folder is missing or the
 * write throws.
 */
using System;
using System.Text;
using System.IO;
using BRILERO.Core;
using BRILERO.Module;
using BRILERO.Module.Common;
using BRILERO.Core.Platform.BMP;
using BRILERO.Module.ExternalModules;
using Resources;
using SelreFen.Conversion;
using SelreFen.Application.Core;

namespace BRILERO.UI.Setup.Calibration
{
    public class CalibrationRecordManager
    {
        #region 文件夹

        /// <summary>
        /// 温度校准记录所在文件夹
        /// </summary>
        public static readonly string TempetureCaliRecordFolder = string.Format("{0}\\DTM", FilePath.CalibrationHistory);

        /// <summary>
        /// BMP校准记录所在文件夹
        /// </summary>
        public static readonly string BMPCaliRecordFolder = string.Format("{0}\\BMP", FilePath.CalibrationHistory);

        /// <summary>
        /// 扩展压力模块校准记录所在文件夹
        /// </summary>
        public static readonly string PMCaliRecordFolder = string.Format("{0}\\ExtPM", FilePath.CalibrationHistory);

        /// <summary>
        /// 扩展湿度模块校准记录所在文件夹
        /// </summary>
        public static readonly string HMCaliRecordFolder = string.Format("{0}\\ExtHM", FilePath.CalibrationHistory);

        #endregion

        #region Private Methodes

        /// <summary>
        /// Does nothing and returns false when the SD card directory is absent. Only the writing
        /// steps are inside the try, so errors from preparing the folder and file propagate to the
        /// caller.
        /// </summary>
        private static bool WriteToFile(string filePath, string data)
        {
            if (!Directory.Exists(FilePath.SDCard))
                return false;

            string folder = Path.GetDirectoryName(filePath);
            // A plain file with the folder's name would make CreateDirectory fail, so it is
            // deleted first.
            if (File.Exists(folder)) File.Delete(folder);
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            if (!File.Exists(filePath)) File.Create(filePath).Close();

            try
            {
                // Append is false, so any earlier record with the same name is replaced by data
                // alone.
                StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8);
                sw.Write(data);
                sw.Flush();
                sw.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region 温湿度

        /// <summary>
        /// 温度校准历史数据
        /// </summary>
        public static bool SaveTempetureCaliRecord(CalibrationRole role, CalibrationItemInfo item, CalibrationData data)
        {
            string range = item.DisplayRange;
            string date = data.CalibrationDate.ToString("yyyy-MM-dd HH_mm_ss");
            // Example: a range of 7 characters gives "07" + range + "19" + timestamp + ".ucal" for
            // User, or ".fcal" for any other role. The timestamp pattern always yields 19
            // characters, and it uses underscores because colons are not allowed in Windows file
            // names. D2 pads to at least two digits, and a label over 99 characters gets three.
            string FileName = string.Format("{0}{1}{2}{3}.{4}", range.Length.ToString("D2"), range, date.Length.ToString("D2"), date, role == CalibrationRole.User ? "ucal" : "fcal");
            int decimals = 4;
            string unit = item.CaliItemUnit.Name;
            StringBuilder data2Save = new StringBuilder();
            // The row count follows ActualsPoints, and CalibrationPoints is read at the same
            // index, so it must have at least as many entries. If ActualsPoints is empty, the file
            // is still written with no text.
            for (int i = 0; i < data.ActualsPoints.Length; i++)
            {
                // Only the first pass writes the header and unit rows, so they appear once, above
                // the first data row.
                if (i == 0)
                {
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, StringsManager.GetString("Calibration_CalPoint"), _placeholder, StringsManager.GetString("Calibration_AcutalValue"));
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, unit, _placeholder, unit);
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, data.CalibrationPoints[i].Format(decimals), _placeholder, data.ActualsPoints[i].Format(decimals));
                }
                else
                {
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, data.CalibrationPoints[i].Format(decimals), _placeholder, data.ActualsPoints[i].Format(decimals));
                }
            }
            string file2wrote = string.Format("{0}\\{1}", TempetureCaliRecordFolder, FileName);
            return WriteToFile(file2wrote, data2Save.ToString());
        }
        #endregion

        #region BMP

        /// <summary>
        /// BMP校准记录
        /// </summary>
        public static bool SaveBMPCaliRecord(CalibrationRole role, bool isMulti, BMPCalibrationPointData data, DateTime date)
        {
            // The label comes from localized strings, so the file name changes with the UI
            // language.
            string kind = isMulti ? StringsManager.GetString("Calibration_TwoPoint") : StringsManager.GetString("Calibration_Single");
            string fileDate = date.ToString("yyyy-MM-dd HH_mm_ss");
            string FileName = string.Format("{0}{1}{2}{3}.{4}", kind.Length.ToString("D2"), kind, fileDate.Length.ToString("D2"), fileDate, role == CalibrationRole.User ? "ucal" : "fcal");
            int decimals = 4;
            // BMP values are always labelled in kPa, with four decimals.
            string unit = PressureUnit.kPa.Name;

            StringBuilder data2Save = new StringBuilder();
            // MeaValues is indexed by the RefValues count, so it must be at least as long.
            for (int i = 0; i < data.RefValues.Length; i++)
            {
                if (i == 0)
                {
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, StringsManager.GetString("Calibration_Reference"), _placeholder, StringsManager.GetString("Calibration_Pressure"));
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, unit, _placeholder, unit);
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, data.RefValues[i].Format(decimals), _placeholder, data.MeaValues[i].Format(decimals));
                }
                else
                {
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, data.RefValues[i].Format(decimals), _placeholder, data.MeaValues[i].Format(decimals));
                }
            }

            string file2wrote = string.Format("{0}\\{1}", BMPCaliRecordFolder, FileName);
            return WriteToFile(file2wrote, data2Save.ToString());
        }

        #endregion

        #region 扩展模块

        /// <summary>
        /// 扩展压力模块校准记录
        /// </summary>
        public static bool SaveExtPMCaliRecord(CalibrationRole role, PressureModule PM, float[] standards, float[] measures, DateTime date)
        {
            string fileDate = date.ToString("yyyy-MM-dd HH_mm_ss");
            string kind = PM.SN;
            string FileName = string.Format("{0}{1}{2}{3}.{4}", kind.Length.ToString("D2"), kind, fileDate.Length.ToString("D2"), fileDate, role == CalibrationRole.User ? "ucal" : "fcal");
            // Decimals and unit come from the module itself rather than being fixed. For an
            // absolute-pressure module the unit gets ".a", for example the unit name followed by
            // ".a".
            int decimals = PM.Decimals;
            string unit = string.Format("{0}{1}", PM.PUnit.Name, PM.PType == PressureType.Absolute ? ".a" : "");

            StringBuilder data2Save = new StringBuilder();
            // The standards array sets the row count, and measures must hold at least as many
            // values.
            for (int i = 0; i < standards.Length; i++)
            {
                if (i == 0)
                {
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, StringsManager.GetString("Calibration_Reference"), _placeholder, StringsManager.GetString("Calibration_Pressure"));
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, unit, _placeholder, unit);
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, standards[i].Format(decimals), _placeholder, measures[i].Format(decimals));
                }
                else
                {
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, standards[i].Format(decimals), _placeholder, measures[i].Format(decimals));
                }
            }

            string file2wrote = string.Format("{0}\\{1}", PMCaliRecordFolder, FileName);
            return WriteToFile(file2wrote, data2Save.ToString());
        }
        /// <summary>
        /// 扩展湿度模块校准记录
        /// </summary>
        public static bool SaveExtHMCaliRecord(CalibrationRole role, HumidityModule HM, float[] standards, float[] measures, DateTime date)
        {
            string fileDate = date.ToString("yyyy-MM-dd HH_mm_ss");
            string kind = HM.SN;
            // The module serial number stands in as the label, so records from different modules
            // with the same timestamp get different names.
            string FileName = string.Format("{0}{1}{2}{3}.{4}", kind.Length.ToString("D2"), kind, fileDate.Length.ToString("D2"), fileDate, role == CalibrationRole.User ? "ucal" : "fcal");

            StringBuilder data2Save = new StringBuilder();
            for (int i = 0; i < standards.Length; i++)
            {
                if (i == 0)
                {
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, StringsManager.GetString("Calibration_Reference"), _placeholder, StringsManager.GetString("Calibration_Humidity"));
                    // Humidity is always labelled in percent and formatted with the module's own
                    // decimals.
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, "%", _placeholder, "%");
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, standards[i].Format(HM.Decimals), _placeholder, measures[i].Format(HM.Decimals));
                }
                else
                {
                    data2Save.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, standards[i].Format(HM.Decimals), _placeholder, measures[i].Format(HM.Decimals));
                }
            }

            string file2wrote = string.Format("{0}\\{1}", HMCaliRecordFolder, FileName);
            return WriteToFile(file2wrote, data2Save.ToString());
        }

        #endregion

        /// <summary>
        /// Five spaces, used both as the leading indent and as the gap between the two columns of
        /// every row.
        /// </summary>
        private static string _placeholder = new string(' ', 5);
    }
}
