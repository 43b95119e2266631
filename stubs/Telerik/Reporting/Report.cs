// Stand-in for Telerik.Reporting.Report: a report definition, its items laid out top to bottom.
using System.Collections.Generic;

namespace Telerik.Reporting
{
    public class Report
    {
        /// <summary>
        /// The object whose properties the items' {Fields.X} expressions read.
        /// </summary>
        public object DataSource { get; set; }

        public List<ReportItemBase> Items { get; } = new List<ReportItemBase>();
    }
}
