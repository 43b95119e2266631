// Stand-in for Telerik.Windows.Documents.Fixed.PdfDocumentSource and DocumentChangedEventArgs.
using System;
using System.IO;

namespace Telerik.Windows.Documents.Fixed
{
    /// <summary>
    /// A PDF document read from a stream.
    /// </summary>
    public class PdfDocumentSource
    {
        public PdfDocumentSource(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            Bytes = copy.ToArray();
        }

        public byte[] Bytes { get; private set; }
    }

    public class DocumentChangedEventArgs : EventArgs
    {
    }
}
