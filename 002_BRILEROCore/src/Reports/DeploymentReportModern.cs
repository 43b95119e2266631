/*
 * Builds the deployment report entirely in the constructor by adding items in a fixed order: a
 * bold title, text boxes whose {Fields.…} placeholders show the operation and its totals, two
 * category-and-count tables, then three tables of computers, one per discovery source. Chart and
 * Details are table factories that differ only in their columns; each takes a title and a field
 * path naming the collection its rows come from.
 */
using Telerik.Reporting;

namespace BRILERO.Core.TelerikReports
{
    /// <summary>
    /// The deployment report: totals by system family and by outcome, then the computers of each
    /// discovery source. Its data source is an IReportData.
    /// </summary>
    public class DeploymentReportModern : Report
    {
        public DeploymentReportModern()
        {
            Items.Add(new TextBox { Value = "Discovery and Deployment Report", FontSize = 16, Bold = true });
            Items.Add(new TextBox { Value = "Operation {Fields.OperationUid}" });
            Items.Add(new TextBox { Value = "Found devices: {Fields.FoundDevices}   Windows: {Fields.WindowsEndpoints}   Linux: {Fields.LinuxEndpoints}   Mac: {Fields.MacEndpoints}   Others: {Fields.OthersDevices}" });
            Items.Add(new TextBox { Value = "Successful: {Fields.SuccessfulDeployments}   Failed: {Fields.FailedDeployments}   Skipped: {Fields.SkippedDeployments}   Stopped: {Fields.StoppedDeployments}" });
            // Each row shows an element's Name and Count, so these collections must carry both
            // fields.
            Items.Add(Chart("Endpoints by operating system", "Fields.ChartDataByOS"));
            Items.Add(Chart("Deployments by status", "Fields.ChartDataByStatus"));
            // These paths reach one level deeper, into the Details collection of each discovery
            // source.
            Items.Add(Details("Discovered By Network Addresses", "Fields.DeploymentByIPRange.Details"));
            Items.Add(Details("Discovered By Workgroup", "Fields.DeploymentByWorkgroup.Details"));
            Items.Add(Details("Discovered By Domain", "Fields.DeploymentByDomain.Details"));
        }

        private static Table Chart(string title, string dataSource)
        {
            var table = new Table { Title = title, DataSource = dataSource };
            table.Columns.Add(new TableColumn { Header = "Category", Value = "{Fields.Name}" });
            table.Columns.Add(new TableColumn { Header = "Count", Value = "{Fields.Count}" });
            return table;
        }

        /// <summary>
        /// Six columns per computer; Width is given only to the four longer text columns.
        /// </summary>
        private static Table Details(string title, string dataSource)
        {
            var table = new Table { Title = title, DataSource = dataSource };
            table.Columns.Add(new TableColumn { Header = "IP", Value = "{Fields.IP}" });
            table.Columns.Add(new TableColumn { Header = "Device Name", Value = "{Fields.DeviceName}", Width = 1.5 });
            table.Columns.Add(new TableColumn { Header = "OS", Value = "{Fields.OS}", Width = 1.5 });
            table.Columns.Add(new TableColumn { Header = "Status", Value = "{Fields.DeploymentStatus}" });
            table.Columns.Add(new TableColumn { Header = "Details", Value = "{Fields.Details}", Width = 2 });
            table.Columns.Add(new TableColumn { Header = "Package", Value = "{Fields.PackageName}", Width = 1.5 });
            return table;
        }
    }
}
