// Stand-in for Telerik.Windows.Controls.RadPdfViewer: holds a PDF document; it draws, prints and finds
// nothing (the tool only compiles here), it shows the document's size.
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Documents.Fixed;

namespace Telerik.Windows.Controls
{
    public class RadPdfViewer : ContentControl
    {
        private PdfDocumentSource _documentSource;

        public RadPdfViewer()
        {
            CommandDescriptors = new PdfViewerCommandDescriptors();
        }

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;

        public PdfDocumentSource DocumentSource
        {
            get { return _documentSource; }
            set
            {
                _documentSource = value;
                Content = value == null ? null : string.Format("PDF document, {0} bytes", value.Bytes.Length);
                DocumentChanged?.Invoke(this, new DocumentChangedEventArgs());
            }
        }

        public double ScaleFactor { get; set; }

        public PdfViewerCommandDescriptors CommandDescriptors { get; private set; }
    }
}
