// Stand-in part: gives PDFsharp the report font from the system's font files (Arial on Windows,
// DejaVu Sans on Debian), since PDFsharp's core build finds no fonts by itself here.
using System;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

namespace Telerik.Reporting.Processing
{
    internal class FileFontResolver : IFontResolver
    {
        private static readonly string WindowsFonts = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Fonts");

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            return new FontResolverInfo(bold ? "bold" : "regular");
        }

        public byte[] GetFont(string faceName)
        {
            var files = faceName == "bold"
                ? new[] { Path.Combine(WindowsFonts, "arialbd.ttf"), "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf" }
                : new[] { Path.Combine(WindowsFonts, "arial.ttf"), "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf" };
            return File.ReadAllBytes(files.First(File.Exists));
        }
    }
}
