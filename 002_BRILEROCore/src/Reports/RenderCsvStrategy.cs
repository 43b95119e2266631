/*
 * Writes report data as one CSV file with up to three sections, in the order network addresses,
 * workgroup, domain. Each non-empty group gets a title line followed by its own header row and
 * data rows from CSVHelper.
 */
using System.IO;
using System.Linq;
using System.Text;
using BRILERO.Core.Helper;
using Telerik.Reporting;

namespace BRILERO.Core.Reports
{
    public class RenderCsvStrategy : IRenderStrategy
    {
        public string Render(Report report, IReportData data, string fileName)
        {
            string outputPath = fileName + ".csv";
            IReportData model = data;

            var stringBuilder = new StringBuilder();

            // An empty group is left out entirely, title included, so if all three groups are
            // empty the file is created with no content.
            if (model.DeploymentByIPRange.Details.Any())
            {
                stringBuilder.AppendLine("Discovered By Network Addresses");

                // The columns come from the declared element type of Details, not from each item's
                // runtime class.
                string discoveredByAddressesCsv = CSVHelper.ToCsv(",", model.DeploymentByIPRange.Details);
                stringBuilder.Append(discoveredByAddressesCsv);
            }

            if (model.DeploymentByWorkgroup.Details.Any())
            {
                stringBuilder.AppendLine("Discovered By Workgroup");

                string discoveredByWordkgroupCsv = CSVHelper.ToCsv(",", model.DeploymentByWorkgroup.Details);
                stringBuilder.Append(discoveredByWordkgroupCsv);                
            }

            if (model.DeploymentByDomain.Details.Any())
            {
                stringBuilder.AppendLine("Discovered By Domain");

                string discoveredByDomainCsv = CSVHelper.ToCsv(",", model.DeploymentByDomain.Details);
                stringBuilder.Append(discoveredByDomainCsv);
            }

            File.WriteAllText(outputPath, stringBuilder.ToString());

            return outputPath;
        }
    }
}
