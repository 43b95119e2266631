// Stand-in for Telerik.Reporting.Processing.ReportProcessor: renders a report to PDF with PDFsharp.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Telerik.Reporting.Processing
{
    public class ReportProcessor
    {
        private const double Margin = 40;
        private PdfDocument _document;
        private XGraphics _graphics;
        private double _y;

        /// <summary>
        /// Only the "PDF" format exists here.
        /// </summary>
        public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
        {
            // Only PDF renders here and deviceInfo is ignored; the library offers other formats,
            // such as image and Word output.
            if (format != "PDF")
            {
                throw new NotSupportedException(format);
            }
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new FileFontResolver();
            }
            // Any source other than InstanceReportSource fails this cast here, while the library
            // also takes type and URI sources.
            var report = ((InstanceReportSource)reportSource).ReportDocument;
            _document = new PdfDocument();
            // PDFsharp's deflate streams fail their checksum under Mono; the document is written uncompressed.
            _document.Options.NoCompression = true;
            _document.Options.CompressContentStreams = false;
            NewPage();
            foreach (var item in report.Items)
            {
                var textBox = item as TextBox;
                if (textBox != null)
                {
                    WriteLine(new[] { Evaluate(textBox.Value, report.DataSource) }, new[] { 1.0 }, textBox.FontSize, textBox.Bold);
                }
                else
                {
                    WriteTable((Table)item, report.DataSource);
                }
            }
            _graphics.Dispose();
            using (var stream = new MemoryStream())
            {
                _document.Save(stream);
                return new RenderingResult(stream.ToArray());
            }
        }

        private void WriteTable(Table table, object dataSource)
        {
            var rows = ((IEnumerable)Resolve(table.DataSource, dataSource) ?? new object[0]).Cast<object>().ToArray();
            if (rows.Length == 0)
            {
                return;
            }
            var widths = table.Columns.Select(c => c.Width).ToArray();
            WriteLine(new[] { table.Title }, new[] { 1.0 }, 11, true);
            WriteLine(table.Columns.Select(c => c.Header).ToArray(), widths, 8, true);
            foreach (var row in rows)
            {
                WriteLine(table.Columns.Select(c => Evaluate(c.Value, row)).ToArray(), widths, 8, false);
            }
            _y += 8;
        }

        private void WriteLine(string[] cells, double[] widths, double size, bool bold)
        {
            var font = new XFont("Arial", size, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.WinAnsi));
            var height = size * 1.6;
            if (_y + height > _graphics.PageSize.Height - Margin)
            {
                _graphics.Dispose();
                NewPage();
            }
            var x = Margin;
            var unit = (_graphics.PageSize.Width - 2 * Margin) / widths.Sum();
            for (int i = 0; i < cells.Length; i++)
            {
                _graphics.DrawString(cells[i] ?? string.Empty, font, XBrushes.Black, new XRect(x, _y, widths[i] * unit - 4, height), XStringFormats.TopLeft);
                x += widths[i] * unit;
            }
            _y += height;
        }

        private void NewPage()
        {
            _graphics = XGraphics.FromPdfPage(_document.AddPage());
            _y = Margin;
        }

        /// <summary>
        /// Replaces each {Fields.Path} with the value read from the item.
        /// </summary>
        private static string Evaluate(string text, object item)
        {
            // Only {Fields.Path} property paths are replaced here; the library evaluates a full
            // expression language with functions and operators.
            return Regex.Replace(text ?? string.Empty, @"\{(Fields\.[\w.]+)\}", m => Convert.ToString(Resolve(m.Groups[1].Value, item)));
        }

        private static object Resolve(string path, object item)
        {
            foreach (var name in path.Split('.').Skip(1))
            {
                item = item?.GetType().GetProperty(name).GetValue(item);
            }
            return item;
        }
    }
}
