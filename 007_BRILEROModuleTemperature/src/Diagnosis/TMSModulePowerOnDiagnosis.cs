/*
 * Runs a fixed set of power-on checks for one board type and turns each check's result into
 * additions to, or removals from, the shared exception list. The static constructor fills a single
 * list of diagnosis items once, each tied to an error code and a callback. PowerOnDiagnosis
 * executes every item in list order and applies its result. Each callback reads one boolean error
 * flag from the live diagnosis data and stores either an active exception with a formatted cause
 * or a clearing result on the item.
 */
using System;
using System.Collections.Generic;
using BRILERO.Diagnosis;
using SelreFen.Application.ExceptionV2;
using BRILERO.Diagnosis.Type;
using SelreFen.Application.Core;

namespace BRILERO.Module.Temperature.Diagnosis
{
    public class TMSModulePowerOnDiagnosis
    {
        /// <summary>
        /// Holds every registered item, in the order they are executed. It is filled once by the
        /// static constructor and never cleared, so repeated power-on runs reuse the same items.
        /// </summary>
        private static List<IDiagnosisable> _diagItems = new List<IDiagnosisable>();

        /// <summary>
        /// Runs once, before the first use of the class, so the list is already populated when
        /// PowerOnDiagnosis is first called.
        /// </summary>
        static TMSModulePowerOnDiagnosis()
        {
            InitialItems();
        }

        /// <summary>
        /// Executes each item and syncs ExceptionManager with the outcome: active exceptions are
        /// added, inactive ones are removed by error code. Results of any type other than the
        /// single or multi result are ignored.
        /// </summary>
        public static void PowerOnDiagnosis()
        {
            // The try wraps the whole loop, so an exception from one item ends the run and leaves
            // the later items in the list unprocessed.
            try
            {
                foreach (IDiagnosisable diag in _diagItems)
                {
                    IDiagnosisResult ret = diag.Execute();
                    // A single result carries at most one exception. A null exception means there
                    // is nothing to add or remove.
                    if (ret is SingleDiagnosisResult)
                    {
                        SingleDiagnosisResult bbRet = ret as SingleDiagnosisResult;
                        if (bbRet.Exception != null)
                        {
                            // For example, when the 201 flag is set, the callback builds an
                            // exception with Active true, which is added here. On a later run with
                            // the flag cleared, the result for code 201 is handled in the else
                            // branch, and the entry is removed by its code.
                            if (bbRet.Exception.Active)
                                ExceptionManager.Add(bbRet.Exception);
                            else
                                ExceptionManager.Remove(bbRet.Exception.ErrorCode);
                        }
                    }
                    else if (ret is MultiDiagnosisResult)
                    {
                        // A multi result may carry several exceptions, and each one is added or
                        // removed on its own under the same Active rule.
                        MultiDiagnosisResult bbRet = ret as MultiDiagnosisResult;
                        if (bbRet.Exceptions != null)
                        {
                            foreach (TException exp in bbRet.Exceptions)
                            {
                                // Null entries in the collection are skipped, so one missing
                                // exception does not stop the others from being applied.
                                if (exp != null)
                                {
                                    if (exp.Active)
                                        ExceptionManager.Add(exp);
                                    else
                                        ExceptionManager.Remove(exp.ErrorCode);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Registers eleven items, all on BoardType.ADBOARD with the same 10000 argument, under
        /// codes 201, 203 to 206, 208 to 211, 213 and 214. The order of the Add calls sets the
        /// execution order.
        /// </summary>
        private static void InitialItems()
        {
            
            //VDD 3.3V Error
            DiagnosisItem item = new DiagnosisItem(BoardType.ADBOARD, (ushort)201,
                10000, D3VErrCallback);
            _diagItems.Add(item);
            //AD Power Error
            DiagnosisItem item2 = new DiagnosisItem(BoardType.ADBOARD, (ushort)203,
                10000, AdPwrErrCallback);
            _diagItems.Add(item2);
            //REF Error
            DiagnosisItem item3 = new DiagnosisItem(BoardType.ADBOARD, (ushort)204,
                10000, AdRefErrCallback);
            _diagItems.Add(item3);
            //REF DET Error
            DiagnosisItem item4 = new DiagnosisItem(BoardType.ADBOARD, (ushort)205,
                10000, Ad1RefDetErrCallback);
            _diagItems.Add(item4);
            //Temperature 1 Error
            DiagnosisItem item5 = new DiagnosisItem(BoardType.ADBOARD, (ushort)206,
                10000, Ad1TmpErrCallback);
            _diagItems.Add(item5);
            //DLDO 1 Error
            DiagnosisItem item8 = new DiagnosisItem(BoardType.ADBOARD, (ushort)208,
                10000, Ad1DldoPsmErrCallBack);
            _diagItems.Add(item8);
            //ALDO 1 Error
            DiagnosisItem item9 = new DiagnosisItem(BoardType.ADBOARD, (ushort)209,
                10000, Ad1AldoPsmErrCallBack);
            _diagItems.Add(item9);
            //REF DET2 Error
            DiagnosisItem item10 = new DiagnosisItem(BoardType.ADBOARD, (ushort)210,
                10000, Ad2RefDetErrCallback);
            _diagItems.Add(item10);
            //Temperature 2 Error
            DiagnosisItem item11 = new DiagnosisItem(BoardType.ADBOARD, (ushort)211,
                10000, Ad2TmpErrCallback);
            _diagItems.Add(item11);
            //DLDO2 Error
            DiagnosisItem item13 = new DiagnosisItem(BoardType.ADBOARD, (ushort)213,
                10000, Ad2DldoPsmErrCallBack);
            _diagItems.Add(item13);
            //ALDO 2 Error
            DiagnosisItem item14 = new DiagnosisItem(BoardType.ADBOARD, (ushort)214,
                10000, Ad2AldoPsmErrCallBack);
            _diagItems.Add(item14);
            
        }

        /// <summary>
        /// Reads D_3V_ERR. If it is set, it stores an active exception for code 201 and returns
        /// false. Otherwise it stores an exception holding only the code and returns true. The
        /// other callbacks follow the same pattern, changing only the flag, the code and the format
        /// arguments.
        /// </summary>
        private static bool D3VErrCallback(DiagnosisItem item)
        {
            bool error = Module.Temperature.Entity.LiveData.Diagnosis.D_3V_ERR;
            ushort errCode = 201;
            if (error)
            {
                // The error branches all take their logging option from RunningDiagnosisManager,
                // so changing LogOption there affects every callback here.
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                // The resource text gets three values: the fixed strings "2.8" and "3.4", then the
                // live D_3V reading with one decimal place. A reading of 2.94, for example, is
                // shown as "2.9".
                string cause = string.Format(Resources.StringsManager.GetString("Diagnosis_201"), "2.8", "3.4", Entity.LiveData.Diagnosis.D_3V.ToString("0.0"));
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode, option, true, cause, "", ""));
                return false;
            }
            else
            {
                // The clearing result carries only the code, so PowerOnDiagnosis can remove a
                // previously added exception with that code once the flag is no longer set.
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode));
                return true;
            }
        }

        /// <summary>
        /// Same pattern as the code 201 callback, but driven by AD_PWR_ERR. Its cause message uses
        /// the same two fixed strings with the live AD_PWR reading as the third argument.
        /// </summary>
        private static bool AdPwrErrCallback(DiagnosisItem item)
        {
            bool error = Module.Temperature.Entity.LiveData.Diagnosis.AD_PWR_ERR;
            ushort errCode = 203;
            if (error)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string cause = string.Format(Resources.StringsManager.GetString("Diagnosis_203"), "2.8", "3.4", Entity.LiveData.Diagnosis.AD_PWR.ToString("0.0"));
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode, option, true, cause, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode));
                return true;
            }
        }
        /// <summary>
        /// Driven by AD_REF_ERR for code 204. Its message gets a single fixed argument, "2.5", and
        /// no live reading.
        /// </summary>
        private static bool AdRefErrCallback(DiagnosisItem item)
        {
            bool error = Module.Temperature.Entity.LiveData.Diagnosis.AD_REF_ERR;
            ushort errCode = 204;
            if (error)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string cause = string.Format(Resources.StringsManager.GetString("Diagnosis_204"), "2.5");
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode, option, true, cause, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode));
                return true;
            }
        }
        /// <summary>
        /// Driven by AD1_REF_DET_ERR for code 205. Its message is formatted with the single fixed
        /// string "0.7".
        /// </summary>
        private static bool Ad1RefDetErrCallback(DiagnosisItem item)
        {
            bool error = Module.Temperature.Entity.LiveData.Diagnosis.AD1_REF_DET_ERR;
            ushort errCode = 205;
            if (error)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string cause = string.Format(Resources.StringsManager.GetString("Diagnosis_205"), "0.7");
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode, option, true, cause, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode));
                return true;
            }
        }
        /// <summary>
        /// Driven by AD1_TMP_ERR for code 206. string.Format is given no arguments here, so the
        /// resource text is used with nothing substituted into it.
        /// </summary>
        private static bool Ad1TmpErrCallback(DiagnosisItem item)
        {
            bool error = Module.Temperature.Entity.LiveData.Diagnosis.AD1_TMP_ERR;
            ushort errCode = 206;
            if (error)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string cause = string.Format(Resources.StringsManager.GetString("Diagnosis_206"));
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode, option, true, cause, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode));
                return true;
            }
        }
        /// <summary>
        /// Driven by AD1_DLDO_PSM_ERR for code 208. Its message has no arguments.
        /// </summary>
        private static bool Ad1DldoPsmErrCallBack(DiagnosisItem item)
        {
            bool error = Module.Temperature.Entity.LiveData.Diagnosis.AD1_DLDO_PSM_ERR;
            ushort errCode = 208;
            if (error)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string cause = string.Format(Resources.StringsManager.GetString("Diagnosis_208"));
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode, option, true, cause, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode));
                return true;
            }
        }
        /// <summary>
        /// Driven by AD1_ALDO_PSM_ERR for code 209. Its message has no arguments.
        /// </summary>
        private static bool Ad1AldoPsmErrCallBack(DiagnosisItem item)
        {
            bool error = Module.Temperature.Entity.LiveData.Diagnosis.AD1_ALDO_PSM_ERR;
            ushort errCode = 209;
            if (error)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string cause = string.Format(Resources.StringsManager.GetString("Diagnosis_209"));
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode, option, true, cause, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode));
                return true;
            }
        }
        /// <summary>
        /// Driven by AD2_REF_DET_ERR for code 210, with the same "0.7" argument as the code 205
        /// check.
        /// </summary>
        private static bool Ad2RefDetErrCallback(DiagnosisItem item)
        {
            bool error = Module.Temperature.Entity.LiveData.Diagnosis.AD2_REF_DET_ERR;
            ushort errCode = 210;
            if (error)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string cause = string.Format(Resources.StringsManager.GetString("Diagnosis_210"), "0.7");
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode, option, true, cause, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode));
                return true;
            }
        }
        /// <summary>
        /// Driven by AD2_TMP_ERR for code 211. Its message has no arguments, like the code 206
        /// check.
        /// </summary>
        private static bool Ad2TmpErrCallback(DiagnosisItem item)
        {
            bool error = Module.Temperature.Entity.LiveData.Diagnosis.AD2_TMP_ERR;
            ushort errCode = 211;
            if (error)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string cause = string.Format(Resources.StringsManager.GetString("Diagnosis_211"));
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode, option, true, cause, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode));
                return true;
            }
        }

        /// <summary>
        /// Driven by AD2_DLDO_PSM_ERR for code 213. Its message has no arguments.
        /// </summary>
        private static bool Ad2DldoPsmErrCallBack(DiagnosisItem item)
        {
            bool error = Module.Temperature.Entity.LiveData.Diagnosis.AD2_DLDO_PSM_ERR;
            ushort errCode = 213;
            if (error)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string cause = string.Format(Resources.StringsManager.GetString("Diagnosis_213"));
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode, option, true, cause, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode));
                return true;
            }
        }
        /// <summary>
        /// Driven by AD2_ALDO_PSM_ERR for code 214, the last item registered and so the last one
        /// executed in each run.
        /// </summary>
        private static bool Ad2AldoPsmErrCallBack(DiagnosisItem item)
        {
            bool error = Module.Temperature.Entity.LiveData.Diagnosis.AD2_ALDO_PSM_ERR;
            ushort errCode = 214;
            if (error)
            {
                TExceptionOption option = RunningDiagnosisManager.LogOption;
                string cause = string.Format(Resources.StringsManager.GetString("Diagnosis_214"));
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode, option, true, cause, "", ""));
                return false;
            }
            else
            {
                item.DiagResult = new SingleDiagnosisResult(new TException(errCode));
                return true;
            }
        }
    }
}
