/*
 * Renders a Telerik Report from report data and a file name, returning a string.
 */
using Telerik.Reporting;

namespace BRILERO.Core.Reports
{
	public interface IRenderStrategy
	{
		string Render(Report report, IReportData data, string fileName);
	}
}
