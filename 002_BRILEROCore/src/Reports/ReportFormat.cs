/*
 * Pdf aliases PDF (value 0) and Html aliases CSV (value 1).
 */
namespace BRILERO.Core.Reports
{
	public enum ReportFormat
	{
		PDF,
		CSV,
		Pdf = PDF,
		Html = CSV,
	}
}
