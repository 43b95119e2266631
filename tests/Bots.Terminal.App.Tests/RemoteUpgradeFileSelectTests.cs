/*
 * Builds a temporary folder tree reached through a file URI and points an UpgradeFile at it. It
 * then checks that RemoteUpgradeFileSelectViewModel lists the matching files from the main and
 * extra folders and preselects the current one. It also checks that OK writes the chosen file's
 * download path and name back to the UpgradeFile.
 */
using Bots.Terminal.App.ViweModel;
using Bots.TestBench.Device.Upgrade;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Bots.Terminal.App.Tests
{
    /// <summary>
    /// The remote file dialog: the service's JSON file lists, read and chosen from.
    /// </summary>
    public class RemoteUpgradeFileSelectTests
    {
        public RemoteUpgradeFileSelectTests()
        {
            // The view model touches WPF members, which on Mono resolve only once the resolver is
            // installed.
            WpfSurface.Install();
        }

        [Fact]
        public void LoadParsesTheRemoteListsAndOkPointsTheFileAtTheChoice()
        {
            string store = Path.Combine(Path.GetTempPath(), "remote-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(store, "fw"));
            Directory.CreateDirectory(Path.Combine(store, "extra"));
            // Only the .bin under fw and the .hex under extra fit their extensions, so notes.txt
            // must drop out of the list.
            File.WriteAllText(Path.Combine(store, "fw", "DPCEX_V2.bin"), "");
            File.WriteAllText(Path.Combine(store, "fw", "notes.txt"), "");
            File.WriteAllText(Path.Combine(store, "extra", "DPCEX_V3.hex"), "");
            try
            {
                // The trailing slash makes the URI end in a separator, so appending "api/..."
                // yields a valid path.
                string service = new Uri(store + "/").AbsoluteUri;
                UpgradeFile file = new UpgradeFile
                {
                    RemoteServicePath = service,
                    RemoteURL = "/fw/",
                    FileExtension = ".bin",
                    ExtendRemoteURL = "extra|.hex;no-extension",
                    RemoteFilePath = service + "api/upgradeFile/Download/fw/DPCEX_V2.bin"
                };
                RemoteUpgradeFileSelectViewModel vm = new RemoteUpgradeFileSelectViewModel(file);
                vm.LoadCmd.Execute(null);
                // Loading runs in the background; wait up to 10 seconds for IsLoadding to clear.
                SpinWait.SpinUntil(() => !vm.IsLoadding, 10000);

                Assert.Equal(new[] { "DPCEX_V2.bin", "DPCEX_V3.hex" }, vm.RemoteUpgradeFiles.Select(f => f.FileFullName));
                // The preselection matches RemoteFilePath, and FileGUID is the file's folder and
                // name.
                Assert.Equal("fw/DPCEX_V2.bin", vm.Current.FileGUID);

                bool? result = null;
                vm.CloseRequest += r => result = r;
                // Index 1 is the .hex from the extra folder.
                vm.Current = vm.RemoteUpgradeFiles[1];
                vm.OKCommand.Execute(null);
                Assert.True(result);
                // The path is rebuilt from the service root, the download route and the chosen
                // file's folder and name.
                Assert.Equal(service + "api/upgradeFile/Download/extra/DPCEX_V3.hex", file.RemoteFilePath);
                Assert.Equal("DPCEX_V3.hex", file.FileName);
            }
            finally
            {
                // The recursive delete runs in finally, so the tree goes away even when an
                // assertion fails.
                Directory.Delete(store, true);
            }
        }
    }
}
