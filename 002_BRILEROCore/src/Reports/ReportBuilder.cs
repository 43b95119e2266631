/*
 * Produces report files and reuses earlier ones. Build first asks the names cache for a file made
 * for the same operation, type and format. Only if no such file exists on disk does it make a
 * timestamped base name, pick a renderer from RenderStrategyFactory, render the report, and record
 * the resulting path in the cache.
 */
using System;
using System.Globalization;
using BRILERO.Core.TelerikReports;

namespace BRILERO.Core.Reports
{
    public class ReportBuilder : IReportBuilder
    {
        private const string DeploymentReportName = "DeploymentReport";
        private const string _reportDefinitionPath = "BRILERO.Core.Reports";

        private readonly IFileHelper _fileHelper;
        private readonly IReportNamesCache _cache;

        public ReportBuilder(IFileHelper fileHelper, IReportNamesCache reportNameCache)
        {
            _fileHelper = fileHelper;
            _cache = reportNameCache;
        }

        private string LookupForExistentReport(string operationUid, ReportType reportType, ReportFormat reportFormat)
        {

            string reportName = _cache.Find(operationUid, reportType, reportFormat);
            if (!string.IsNullOrWhiteSpace(reportName))
            {
                // cache hit
                if (_fileHelper.IsFileExists(reportName))
                {
                    return reportName;
                }
                // A cached name whose file is gone is dropped, so the later Add for the same key
                // does not fail on a duplicate.
                _cache.Remove(operationUid, reportType, reportFormat);
            }
            // cache miss - generate report, cache and return
            return null;
        }

        public string Build(IReportData data, ReportType reportType, ReportFormat reportFormat)
        {
            if (data == null)
            {
                return null;
            }

            // Reuse depends only on operation, type and format, so a second call with changed data
            // for the same operation returns the earlier file.
            string existentReport = LookupForExistentReport(data.OperationUid, reportType, reportFormat);
            if (!string.IsNullOrEmpty(existentReport))
            {
                return existentReport;
            }

            // file name generation
            string fileName = GetFileName(reportType);


            // lookup for renderer
            IRenderStrategy renderStrategy = RenderStrategyFactory.GetRenderStrategy(reportFormat);
            // render report
            if (reportType == ReportType.Default)
            {
                // The renderer appends the extension and writes relative to the current directory,
                // since the base name carries no folder.
                var report = new DeploymentReportModern();
                string reportName = renderStrategy.Render(report, data, fileName);
                _cache.Add(data.OperationUid, reportType, reportFormat, reportName);
                return reportName;
            }
            throw new ArgumentOutOfRangeException("reportType");
        }

        private static string GetFileName(ReportType reportType)
        {

            // The sortable "s" pattern does not depend on culture, and removing colons and dashes
            // leaves yyyyMMddTHHmmss, which keeps colons out of the file name.
            string timeSuffix =
                DateTime.Now.ToString("s", CultureInfo.CurrentCulture).Replace(":", "").Replace("-", "");

            if (reportType == ReportType.Default)
            {
                return string.Format("{0}-{1}", DeploymentReportName, timeSuffix);
            }

            throw new ArgumentOutOfRangeException("reportType");
        }
    }
}
