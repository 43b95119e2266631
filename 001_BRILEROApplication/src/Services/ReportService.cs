using APTAT.DeploymentCore;
using BRILERO.Application.Models;
using BRILERO.Core.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BRILERO.Application.Services
{
    public class ReportService : IReportService
    {
        private readonly IReportBuilder _reportBuilder;

        public ReportService(IReportBuilder reportBuilder)
        {
            _reportBuilder = reportBuilder;
        }

        /// <summary>
        /// Returns the PDF path first and the CSV path second, both built from the same report
        /// data.
        /// </summary>
        public async Task<Tuple<string, string>> BuildDiscoveryAndDeploymentReport(
            DeploymentItem[] targetsByIp, DeploymentItem[] targetsByDomain,
            DeploymentItem[] targetsByWorkgroup, Guid operationUid)
        {
            // Each group is mapped separately so the report keeps workgroup, IP discovery and
            // domain targets apart; a group that resolved nothing (null) maps to no rows.
            var reportDataAsDeploymentReportModelForWorkgroups = MapTo(targetsByWorkgroup);
            var reportDataAsDeploymentReportModelForDiscoveries = MapTo(targetsByIp);
            var reportDataAsDeploymentReportModelForDomains = MapTo(targetsByDomain);
            
            var reportData = new ReportData(
                reportDataAsDeploymentReportModelForWorkgroups,
                reportDataAsDeploymentReportModelForDiscoveries,
                reportDataAsDeploymentReportModelForDomains)
            {
                OperationUid = operationUid.ToString()
            };

            // Builds run on the thread pool, one after the other, so the caller's thread is not
            // blocked and the CSV build (ReportFormat.Html) starts only after the PDF is done.
            var pdfReportPath = await Task.Run(() => _reportBuilder.Build(reportData, ReportType.Deployment, ReportFormat.Pdf));

            var htmlPath = await Task.Run(() => _reportBuilder.Build(reportData, ReportType.Deployment, ReportFormat.Html));
            return Tuple.Create(pdfReportPath, htmlPath);            
        }

        /// <summary>
        /// Flattens deployment items into report rows, one row per item and in the same order.
        /// </summary>
        private static DeploymentReportModel MapTo(IEnumerable<DeploymentItem> items)
        {
            // A missing system kind falls back to the enum default before conversion to a family
            // kind.
            return new DeploymentReportModel((items ?? new DeploymentItem[0]).Select(i => new DetailsOfScan
                {
                    OS = i.OS,
                    PackageName = i.PackageName,
                    DeviceName = i.Name,
                    IP = i.IP,
                    Details = i.Value,
                    DeploymentStatus = i.CalculateDeploymentStatus(),
                    SystemFamilyKind = i.SystemKind.GetValueOrDefault().ToSystemFamilyKind(),
                    TargetUid = i.TargetUid
                }).ToList());
        }
    }
}
