/*
 * Remembers report file names in memory, keyed by operation, report type and format.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRILERO.Core.Reports
{
    public sealed class ReportNamesCache : IReportNamesCache
    {
        private readonly Dictionary<string, string> _reports;

        public ReportNamesCache()
        {
            _reports = new Dictionary<string, string>();
        }

        public string Find(string operationUid, ReportType reportType, ReportFormat reportFormat)
        {
            string fileName = null;
            var key = GetReportKey(operationUid, reportType, reportFormat);
            if (_reports.Keys.Contains(key))
            {
                fileName = _reports[key];
            }
            return fileName;
        }

        private static string GetReportKey(string operationUid, ReportType reportType, ReportFormat reportFormat)
        {
            // Enum values format as their names, so operation "op1" with Default and PDF gives the
            // key "op1-Default-PDF". A null operationUid becomes empty text.
            return string.Format("{0}-{1}-{2}", operationUid, reportType, reportFormat);
        }

        public void Remove(string operationUid, ReportType reportType, ReportFormat reportFormat)
        {
            var key = GetReportKey(operationUid, reportType, reportFormat);
            // Removing a key that is absent does nothing.
            _reports.Remove(key);
        }

        public void Add(string operationUid, ReportType reportType, ReportFormat reportFormat, string fileName)
        {
            var key = GetReportKey(operationUid, reportType, reportFormat);
            // Dictionary.Add throws on an existing key, so a caller must remove a stale entry
            // before adding a new name for it.
            _reports.Add(key, fileName);
        }
    }
}
