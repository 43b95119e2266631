// Stand-in for Telerik.Reporting.ReportSource and InstanceReportSource.
namespace Telerik.Reporting
{
    public abstract class ReportSource
    {
    }

    public class InstanceReportSource : ReportSource
    {
        public Report ReportDocument { get; set; }
    }
}
