using System;
using System.IO;
using System.Linq;
using System.Text;
using APTAT.DeploymentCore;
using BRILERO.Application.Models;
using BRILERO.Application.Services;
using PdfSharp.Pdf.IO;
using Xunit;

namespace BRILERO.Application.Tests
{
    /// <summary>
    /// The report as GenerateReport asks for it: a PDF and a CSV file in the working folder.
    /// </summary>
    public class ReportTests
    {
        [Fact]
        public void PdfAndCsvReportsHoldTheResults()
        {
            var good = new DeploymentItem { Name = "pc01", IP = "127.0.0.2", TargetUid = Guid.NewGuid(), SystemKind = SystemKind.Linux | SystemKind.LinuxDebian, Is64 = false, PackageName = "app.msi", Value = "Successfully installed.", Succeded = true };
            var bad = new DeploymentItem { Name = "pc02", IP = "127.0.0.3", TargetUid = Guid.NewGuid(), SystemKind = SystemKind.Windows10, Is64 = true, PackageName = "app64.msi", Value = "Installation failed", Failed = true };
            var again = new DeploymentItem { Name = "pc01", IP = "127.0.0.2", TargetUid = good.TargetUid, Succeded = true };
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "addt-report-" + Guid.NewGuid().ToString("N"))).FullName;
            var previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                // No directory computer resolved: the view model passes a null group.
                var paths = Tool.Resolve<IReportService>().BuildDiscoveryAndDeploymentReport(new[] { good, bad }, null, new[] { again }, Guid.NewGuid()).Result;

                var csv = File.ReadAllLines(Path.Combine(folder, paths.Item2));
                Assert.Equal(new[]
                {
                    "Discovered By Network Addresses",
                    "IP,Device Name,OS,Status,Details,Package",
                    "127.0.0.2,pc01,Debian x86,Succeded,Successfully installed.,app.msi",
                    "127.0.0.3,pc02,Windows 10 x64,Failed,Installation failed,app64.msi",
                    "Discovered By Workgroup",
                    "IP,Device Name,OS,Status,Details,Package",
                    "127.0.0.2,pc01,Unknown,Succeded,,"
                }, csv);

                var pdf = PdfReader.Open(Path.Combine(folder, paths.Item1), PdfDocumentOpenMode.Import);
                var text = Encoding.GetEncoding(1252).GetString(pdf.Pages[0].Contents.Elements.Cast<PdfSharp.Pdf.Advanced.PdfReference>()
                    .SelectMany(r => ((PdfSharp.Pdf.PdfDictionary)r.Value).Stream.UnfilteredValue).ToArray());
                Assert.Contains("(Found devices: 2   Windows: 1   Linux: 1   Mac: 0   Others: 0)", text);
                Assert.Contains("(Successful: 1   Failed: 1   Skipped: 0   Stopped: 0)", text);
                Assert.Contains("(Windows 10 x64)", text);
                Assert.Contains("(Discovered By Workgroup)", text);
                Assert.DoesNotContain("(Discovered By Domain)", text);
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }
        }
    }
}
