using System;
using System.Collections.Generic;
using System.Threading;
using SelreFen.Application.ExceptionV2;

namespace BRILERO.Diagnosis
{
    /// <summary>
    /// Runs the registered checks periodically (each DiagnosisItem at its own period, other checks
    /// every second) and raises or clears their faults in ExceptionManager.
    /// </summary>
    public static class DiagnosisManager
    {
        #region 字段
        private const int TICK_MS = 1000;
        private static readonly List<List<IDiagnosisable>> lists = new List<List<IDiagnosisable>>();
        private static readonly Dictionary<IDiagnosisable, DateTime> due = new Dictionary<IDiagnosisable, DateTime>();
        private static Timer timer;
        #endregion

        #region 方法
        /// <summary>
        /// Registers a list of checks; items added to it later are run too.
        /// </summary>
        public static void Register(List<IDiagnosisable> items)
        {
            lock (lists)
            {
                if (items != null && !lists.Contains(items)) lists.Add(items);
                if (timer == null) timer = new Timer(OnTick, null, TICK_MS, TICK_MS);
            }
        }

        /// <summary>
        /// Applies an outcome: active exceptions are added, inactive ones remove their code.
        /// </summary>
        private static void Apply(IDiagnosisResult result)
        {
            SingleDiagnosisResult single = result as SingleDiagnosisResult;
            MultiDiagnosisResult multi = result as MultiDiagnosisResult;
            List<TException> exceptions = single != null ? new List<TException> { single.Exception } : (multi != null ? multi.Exceptions : null);
            if (exceptions == null) return;
            foreach (TException e in exceptions)
            {
                if (e == null) continue;
                if (e.Active) ExceptionManager.Add(e);
                else ExceptionManager.Remove(e.ErrorCode);
            }
        }

        private static void OnTick(object state)
        {
            List<IDiagnosisable> items = new List<IDiagnosisable>();
            lock (lists)
            {
                foreach (List<IDiagnosisable> l in lists)
                {
                    lock (l) items.AddRange(l);
                }
            }
            DateTime now = DateTime.Now;
            foreach (IDiagnosisable item in items)
            {
                DateTime next;
                if (due.TryGetValue(item, out next) && next > now) continue;
                DiagnosisItem d = item as DiagnosisItem;
                due[item] = now.AddMilliseconds(d != null ? d.PeriodMs : TICK_MS);
                try
                {
                    Apply(item.Execute());
                }
                catch (Exception)
                {
                    // A check that fails to run leaves its fault as it was; the others still run.
                }
            }
        }
        #endregion
    }
}
