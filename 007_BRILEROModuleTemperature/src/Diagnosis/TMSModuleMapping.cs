/*
 * Defines five self-test items for the TMS board and registers them with the diagnosis system. The
 * static constructor hands an empty list to DiagnosisManager.Register, and InitDiagItems later
 * fills that same list object with items that pair an error code with a callback. Each callback
 * reads one error flag from LiveData.Diagnosis and stores a result on the item. It returns false
 * when the flag is set and true otherwise.
 */
using BRILERO.Diagnosis.Type;
using System.Collections.Generic;
using System.Text;
using SelreFen.Application.ExceptionV2;
using BRILERO.Diagnosis;

namespace BRILERO.Module.Temperature.Diagnosis
{
    public class TMSModuleMapping
    {
        /// <summary>
        /// Shared list that is registered before it holds any items, so items added later go into
        /// the same object the manager was given.
        /// </summary>
        private static List<IDiagnosisable> _diagItems;

        static TMSModuleMapping()
        {
            _diagItems = new List<IDiagnosisable>();
            DiagnosisManager.Register(_diagItems);
        }

        /// <summary>
        /// Each call appends five new items and does not check for earlier ones, so calling it
        /// twice adds duplicates. The code passed to each item matches the code its callback places
        /// in the TException, so the two must change together.
        /// </summary>
        public static void InitDiagItems()
        {
            DiagnosisItem temp = new DiagnosisItem(BoardType.TMS, 0xCA, 10000, Stm32TempErrCallback);
            _diagItems.Add(temp);
            DiagnosisItem ad1Spic = new DiagnosisItem(BoardType.TMS, 0xCF, 10000, AD1SPICRCErrCallBack);
            _diagItems.Add(ad1Spic);
            DiagnosisItem ad1TMP117 = new DiagnosisItem(BoardType.TMS, 0xD7, 10000, TMP117For1ErrCallBack);
            _diagItems.Add(ad1TMP117);
            DiagnosisItem ad2Spic = new DiagnosisItem(BoardType.TMS, 0xD4, 10000, AD2SPICRCErrCallBack);
            _diagItems.Add(ad2Spic);
            DiagnosisItem ad2TMP117 = new DiagnosisItem(BoardType.TMS, 0xD8, 10000, TMP117For2ErrCallBack);
            _diagItems.Add(ad2TMP117);
        }



        /// <summary>
        /// A set flag yields a TException with the running log option and the Diagnosis_202
        /// message. The message is formatted with "-20", "55" and the STM32_TMP reading to one
        /// decimal, so 61.26 becomes 61.3. A clear flag yields a TException holding only the code
        /// 0xCA.
        /// </summary>
        private static bool Stm32TempErrCallback(DiagnosisItem item)
        {
            bool isState = BRILERO.Module.Temperature.Entity.LiveData.Diagnosis.Stm32_TMP_ERR;
            ushort ecode = (ushort)0xCA;
            TExceptionOption opt;
            string log;
            if (isState)
            {
                opt = RunningDiagnosisManager.LogOption;
                log = string.Format(Resources.StringsManager.GetString("Diagnosis_202"), "-20",
                        "55", BRILERO.Module.Temperature.Entity.LiveData.Diagnosis.STM32_TMP.ToString("0.0"));
                item.DiagResult = new SingleDiagnosisResult(new TException(ecode, opt, true, log, "", ""));
                return false;
            }
            item.DiagResult = new SingleDiagnosisResult(new TException(ecode));
            return true;
        }
        /// <summary>
        /// Same pattern as the STM32 check but for code 0xCF. The Diagnosis_207 resource gets no
        /// format arguments.
        /// </summary>
        private static bool AD1SPICRCErrCallBack(DiagnosisItem item)
        {
            bool isState = BRILERO.Module.Temperature.Entity.LiveData.Diagnosis.AD1_SPI_CRC_ERR;
            ushort ecode = (ushort)0xCF;
            TExceptionOption opt;
            string log;
            
            if (isState)
            {
                opt = RunningDiagnosisManager.LogOption;
                
                log = string.Format(Resources.StringsManager.GetString("Diagnosis_207"));
                item.DiagResult = new SingleDiagnosisResult(new TException(ecode, opt, true, log, "", ""));
                return false;
            }
            item.DiagResult = new SingleDiagnosisResult(new TException(ecode));
            return true;
        }
        /// <summary>
        /// Same pattern for the flag TMP117_1_ERR, with code 0xD7 and message Diagnosis_215.
        /// </summary>
        private static bool TMP117For1ErrCallBack(DiagnosisItem item)
        {
            bool isState = BRILERO.Module.Temperature.Entity.LiveData.Diagnosis.TMP117_1_ERR;
            ushort ecode = (ushort)0xD7;
            TExceptionOption opt;
            string log;

            if (isState)
            {
                opt = RunningDiagnosisManager.LogOption;
                log = string.Format(Resources.StringsManager.GetString("Diagnosis_215"));
                item.DiagResult = new SingleDiagnosisResult(new TException(ecode, opt, true, log, "", ""));
                return false;
            }
            item.DiagResult = new SingleDiagnosisResult(new TException(ecode));
            return true;
        }

        /// <summary>
        /// Same pattern for the flag AD2_SPI_CRC_ERR, with code 0xD4 and message Diagnosis_212.
        /// </summary>
        private static bool AD2SPICRCErrCallBack(DiagnosisItem item)
        {
            bool isState = BRILERO.Module.Temperature.Entity.LiveData.Diagnosis.AD2_SPI_CRC_ERR;
            ushort ecode = (ushort)0xD4;
            TExceptionOption opt;
            string log;

            if (isState)
            {
                opt = RunningDiagnosisManager.LogOption;
                
                log = string.Format(Resources.StringsManager.GetString("Diagnosis_212"));
                item.DiagResult = new SingleDiagnosisResult(new TException(ecode, opt, true, log, "", ""));
                return false;
            }
            item.DiagResult = new SingleDiagnosisResult(new TException(ecode));
            return true;
        }
        /// <summary>
        /// Same pattern for the flag TMP117_2_ERR, with code 0xD8 and message Diagnosis_216.
        /// </summary>
        private static bool TMP117For2ErrCallBack(DiagnosisItem item)
        {
            bool isState = BRILERO.Module.Temperature.Entity.LiveData.Diagnosis.TMP117_2_ERR;
            ushort ecode = (ushort)0xD8;
            TExceptionOption opt;
            string log;

            if (isState)
            {
                opt = RunningDiagnosisManager.LogOption;
                log = string.Format(Resources.StringsManager.GetString("Diagnosis_216"));
                item.DiagResult = new SingleDiagnosisResult(new TException(ecode, opt, true, log, "", ""));
                return false;
            }
            item.DiagResult = new SingleDiagnosisResult(new TException(ecode));
            return true;
        }
    }
}
