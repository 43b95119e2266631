/*
 * Find, Remove and Add share a key of operation uid, report type and format; Add also takes a file
 * name.
 */
namespace BRILERO.Core.Reports
{
	public interface IReportNamesCache
	{
		string Find(string operationUid, ReportType reportType, ReportFormat reportFormat);

		void Remove(string operationUid, ReportType reportType, ReportFormat reportFormat);

		void Add(string operationUid, ReportType reportType, ReportFormat reportFormat, string fileName);
	}
}
