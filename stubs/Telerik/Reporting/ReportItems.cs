// Stand-in for the Telerik.Reporting report items: a text box and a table.
using System.Collections.Generic;

namespace Telerik.Reporting
{
    public abstract class ReportItemBase
    {
    }

    /// <summary>
    /// Text with embedded {Fields.Path} expressions.
    /// </summary>
    public class TextBox : ReportItemBase
    {
        public string Value { get; set; }

        public double FontSize { get; set; } = 10;

        public bool Bold { get; set; }
    }

    /// <summary>
    /// One row per item of the sequence at DataSource (a Fields.Path); each column's Value is an
    /// expression on the row item. A table without rows is left out.
    /// </summary>
    public class Table : ReportItemBase
    {
        /// <summary>
        /// Heading shown above the rows.
        /// </summary>
        public string Title { get; set; }

        public string DataSource { get; set; }

        public List<TableColumn> Columns { get; } = new List<TableColumn>();
    }

    public class TableColumn
    {
        public string Header { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Share of the page width.
        /// </summary>
        public double Width { get; set; } = 1;
    }
}
