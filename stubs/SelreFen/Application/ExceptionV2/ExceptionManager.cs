// Stands in for SelreFen.Application.ExceptionV2.ExceptionManager of the SelreFen framework: the
// list of raised device faults, one per code.
using System.Collections.Generic;
using SelreFen.IO.Log;

namespace SelreFen.Application.ExceptionV2
{
    /// <summary>
    /// The raised device faults.
    /// </summary>
    public static class ExceptionManager
    {
        #region 字段
        private static readonly List<TException> exceptions = new List<TException>();
        #endregion

        /// <summary>
        /// Raised when the first fault comes (true) or the last one goes (false).
        /// </summary>
        public static event OnExceptionDiagnosingStatusChangedHandler OnExceptionDiagnosingStatusChanged;

        /// <summary>
        /// A copy of the raised faults, oldest first.
        /// </summary>
        public static List<TException> DiagnosableExceptions
        {
            get { lock (exceptions) return new List<TException>(exceptions); }
        }

        /// <summary>
        /// Raises the fault; a code already raised is replaced. A fault with the Log option is logged.
        /// </summary>
        public static void Add(TException exception)
        {
            bool first;
            lock (exceptions)
            {
                first = exceptions.Count == 0;
                exceptions.RemoveAll(e => e.ErrorCode == exception.ErrorCode);
                exceptions.Add(exception);
            }
            if (exception.Option == TExceptionOption.Log)
                LogHelper.WriteWarn(typeof(ExceptionManager), string.Format("Exception {0}: {1}", exception.ErrorCode, exception.Cause));
            if (first)
                Changed(true);
        }

        /// <summary>
        /// Clears the fault of the code.
        /// </summary>
        public static void Remove(ushort errorCode)
        {
            bool cleared;
            lock (exceptions)
                cleared = exceptions.RemoveAll(e => e.ErrorCode == errorCode) > 0 && exceptions.Count == 0;
            if (cleared)
                Changed(false);
        }

        private static void Changed(bool diagnosed)
        {
            OnExceptionDiagnosingStatusChangedHandler handler = OnExceptionDiagnosingStatusChanged;
            if (handler != null)
                handler(diagnosed);
        }
    }
}
