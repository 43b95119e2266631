/*
 * Builds a password-protected zip in a new temporary folder for each test with Ionic.Zip, then
 * extracts it with ZipHelper and checks the contents, the progress reports and the failures.
 * Dispose deletes the folder and everything extracted into it.
 */
using System;
using System.IO;
using Ionic.Zip;
using SelreFen.IO.Zip;
using Xunit;

namespace BRILERO.Tests.Setup
{
    /// <summary>
    /// A service pack made with the password UpdateHelper and the SCPI extract command pass, extracted
    /// the way they extract it.
    /// </summary>
    public class PasswordPackageTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the Guid gives each test its own folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "zip_" + Guid.NewGuid().ToString("N"));
        private readonly string package;

        public PasswordPackageTests()
        {
            Directory.CreateDirectory(dir);
            package = Path.Combine(dir, "BRILERO.ddtupdate");
            using (ZipFile zip = new ZipFile())
            {
                zip.Password = "<zip-password>";
                zip.AddEntry("App.Updater.exe.txt", "updater");
                zip.AddEntry("lang/de-DE", "Key=Wert");
                zip.Save(package);
            }
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PackageIsExtractedWithItsPasswordAndReportsProgress()
        {
            ZipHelper zip = new ZipHelper();
            int progress = 0;
            zip.UpdateProgressEvent += x => progress = x;
            // The "lang/de-DE" entry has to come out as a nested folder, and the last progress
            // value reported is 100.
            Assert.True(zip.Extract(package, "<zip-password>", Path.Combine(dir, "out")));
            Assert.Equal("Key=Wert", File.ReadAllText(Path.Combine(dir, "out", "lang", "de-DE")));
            Assert.Equal(100, progress);
        }

        [Fact]
        public void WrongPasswordOrMissingPackageFails()
        {
            // A wrong password and a missing package both return false rather than throw.
            Assert.False(new ZipHelper().Extract(package, "wrong", Path.Combine(dir, "out")));
            Assert.False(new ZipHelper().Extract(Path.Combine(dir, "none.zip"), "<zip-password>", Path.Combine(dir, "out")));
        }
    }
}
