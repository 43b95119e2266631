using System;
using BRILERO.Diagnosis.Type;

namespace BRILERO.Diagnosis
{
    /// <summary>
    /// A check of one fault code on a board: the callback reads the fault and leaves its outcome in
    /// DiagResult; DiagnosisManager runs it every PeriodMs.
    /// </summary>
    public class DiagnosisItem : IDiagnosisable
    {
        #region 字段
        private readonly Func<DiagnosisItem, bool> check;
        #endregion

        #region 属性
        /// <summary>
        /// The board checked.
        /// </summary>
        public BoardType Board { get; private set; }

        /// <summary>
        /// The fault code.
        /// </summary>
        public ushort Code { get; private set; }

        /// <summary>
        /// Period of the check in ms.
        /// </summary>
        public int PeriodMs { get; private set; }

        /// <summary>
        /// The outcome of the last run (set by the callback).
        /// </summary>
        public IDiagnosisResult DiagResult { get; set; }
        #endregion

        #region 构造
        /// <summary>
        /// A check of the code on the board, run every periodMs.
        /// </summary>
        public DiagnosisItem(BoardType board, ushort code, int periodMs, Func<DiagnosisItem, bool> check)
        {
            Board = board;
            Code = code;
            PeriodMs = periodMs;
            this.check = check;
        }
        #endregion

        #region 方法
        /// <summary>
        /// Runs the callback and gives the outcome it left.
        /// </summary>
        public IDiagnosisResult Execute()
        {
            if (check != null) check(this);
            return DiagResult;
        }
        #endregion
    }
}
