/*
 * Aggregated scan results for a report: chart data by OS and by status, device and deployment
 * totals, and three grouped deployment models.
 */
using ReportChartData = BRILERO.Core.Reports.ChartData;
using System;

namespace BRILERO.Core.Reports
{
	public interface IReportData
	{
		ReportChartData[] ChartDataByOS { get; }

		ReportChartData[] ChartDataByStatus { get; }

		/// <summary>
		/// Only ScanTime and OperationUid are settable; every other member is read-only.
		/// </summary>
		TimeSpan ScanTime { get; set; }

		int FoundDevices { get; }

		int WindowsEndpoints { get; }

		int LinuxEndpoints { get; }

		int MacEndpoints { get; }

		int OthersDevices { get; }
		
		int StoppedDeployments { get; }

		int SuccessfulDeployments { get; }

		int FailedDeployments { get; }
		
		int SkippedDeployments { get; }

		IDeploymentReportModel DeploymentByDomain { get; }

		IDeploymentReportModel DeploymentByIPRange { get; }

		IDeploymentReportModel DeploymentByWorkgroup { get; }

		string OperationUid { get; set; }
	}
}
