/*
 * Builds a report of a chosen type and format from report data.
 */
namespace BRILERO.Core.Reports
{
	public interface IReportBuilder
	{
		string Build(IReportData data, ReportType reportType, ReportFormat reportFormat);
	}
}
