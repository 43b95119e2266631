/*
 * Renders a Telerik report to a PDF file named after the given base name plus .pdf.
 */
using System.Collections;
using System.IO;
using Telerik.Reporting;
using Telerik.Reporting.Processing;

namespace BRILERO.Core.Reports
{
    public class RenderPdfStrategy : IRenderStrategy
    {
        public string Render(Report report, IReportData data, string fileName)
        {
            string outputPath = fileName + ".pdf";
            var source = new InstanceReportSource();

            // The passed report object is changed: its data source is set to the report data
            // before rendering.
            report.DataSource = data;

            source.ReportDocument = report;

            var repProcessor = new ReportProcessor();
            Hashtable extensionSettings = new Hashtable();
            RenderingResult result = repProcessor.RenderReport("PDF", source, extensionSettings);

            // FileMode.Create replaces any existing file of the same name with the rendered bytes.
            using (FileStream fs = new FileStream(outputPath, FileMode.Create))
            {
                fs.Write(result.DocumentBytes, 0, result.DocumentBytes.Length);
            }



            return outputPath;
        }

        
    }
}
