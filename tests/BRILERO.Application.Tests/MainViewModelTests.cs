/*
 * Drives MainViewModel from end to end as the window would. Every command runs on the dispatcher
 * thread through Ui and Click, the private Window answers the view model's screen-change and
 * confirm messages, and Until reads state on that same thread until a job settles. Start,
 * AddAddresses and Deploy chain the screens in the order the commands allow: Packages,
 * DiscoveryTargets, a source screen, then DeploymentCredentials. The last tests call the field's
 * commands directly on the test thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BRILERO.Application.Messages;
using BRILERO.Application.ViewModels;
using PdfSharp.Pdf.IO;
using Telerik.Windows.Controls;
using Xunit;
using static BRILERO.Application.Tests.WpfSurface;

namespace BRILERO.Application.Tests
{
    /// <summary>
    /// The jobs through MainViewModel's commands, clicked on the UI thread as the window does, from
    /// the licence to the report; then the view model's own rules: address entry checks and the
    /// deploy condition.
    /// </summary>
    public class MainViewModelTests
    {
        /// <summary>
        /// Made on the test thread rather than through Start, so the validation tests run its
        /// commands without the UI thread.
        /// </summary>
        private readonly MainViewModel _viewModel = Tool.Resolve<MainViewModel>();

        [Fact]
        public void WholeDomainSelectedUnexpandedDeploysToTheOnlineComputersOfItsUnits()
        {
            Tool.StartDirectory();
            Tool.Network("127.0.0.1");
            var viewModel = Start(v => v.Package = "[4 KB] " + Tool.Package("app.msi", 4096));
            // The current domain, looked up on leaving the licence, is offered before the tree is asked.
            Until(() => viewModel.UseCurrentDomainForActiveDirectory);
            OpenSource(viewModel, ChangeScreenTypes.ActiveDirectoryCredentials);
            Click(viewModel.DiscoverActiveDirectoryCommand);
            Until(() => !viewModel.HasProgress);
            // Single: discovery must return just the one domain root, and its Items are its units
            // in name order.
            var domain = viewModel.ActiveDirectoryItems.Single();
            Assert.Equal(new[] { "Servers", "Workstations" }, domain.Items.Select(i => i.Name));
            // The domain node itself is selected without being expanded, yet deployment must still
            // reach computers under both units.
            Ui(() => domain.IsSelected = true);
            Click(viewModel.ChangeScreenCommand, ChangeScreenTypes.DiscoveryTargets);

            Deploy(viewModel);

            var computers = viewModel.Results.Single().Items;
            Assert.Equal(new[] { "localhost", "pc01.corp.local", "pc02.corp.local" }, computers.Select(c => c.Name));
            Assert.Equal(new[] { "Successfully installed.", "Endpoint is offline.", "Endpoint is offline." }, computers.Select(c => c.Value));
        }

        [Fact]
        public void WholeWorkgroupPickedUnexpandedDeploysToEachOfItsComputers()
        {
            // "LAB" and "lab" differ only in case, yet one LAB entry is expected below, so
            // workgroups are grouped without regard to case.
            Tool.Network("127.0.0.2:WORKGROUP", "127.0.0.3:x64:LAB", "127.0.0.4:lab");
            var viewModel = Start(v => v.Package = "[4 KB] " + Tool.Package("app.msi", 4096));
            OpenSource(viewModel, ChangeScreenTypes.WorkgroupCredentials);
            Click(viewModel.DiscoverWorkgroupCommand);
            Until(() => !viewModel.HasProgress);
            Assert.Equal(new[] { "LAB", "WORKGROUP" }, viewModel.WorkgroupItems.Select(i => i.Name));
            Ui(() => viewModel.WorkgroupItems[0].IsSelected = true);
            Click(viewModel.ChangeScreenCommand, ChangeScreenTypes.DiscoveryTargets);

            Deploy(viewModel);

            var computers = viewModel.Results.Single().Items;
            Assert.Equal(new[] { "127.0.0.3", "127.0.0.4" }, computers.Select(c => c.Name));
            Assert.All(computers, c => Assert.Equal("Successfully installed.", c.Value));
        }

        [Fact]
        public void AddressesDeployWithProgressAndTheMissing64BitPackageFails()
        {
            var hosts = Tool.Network("127.0.0.2", "127.0.0.3:x64");
            var viewModel = Start(v =>
            {
                v.Package = "[256 KB] " + Tool.Package("app.msi", 256 << 10);
                // With valid false the 16 bytes stay zero, with no package header, yet the
                // transform's path still reaches the install log.
                v.Transform = "[16 B] " + Tool.Package("fix.mst", 16, false);
                v.IsInstallationParametersSpecified = true;
                v.InstallationParameters = "TRANSFORMS=base.mst /qn";
                // With SeparatePackages on, the 64-bit host is given Package64, a file that does
                // not exist, which leads to the error asserted below.
                v.SeparatePackages = true;
                v.Package64 = "[4 KB] " + Path.Combine(Path.GetTempPath(), "no-such-package.msi");
            });
            AddAddresses(viewModel, "127.0.0.2-127.0.0.3");

            var labels = new List<string>();
            // The callback always returns false, so it never ends the wait; it only samples the
            // group's label on each poll.
            Deploy(viewModel, () =>
            {
                labels.Add(viewModel.Results.FirstOrDefault()?.Value);
                return false;
            });

            var group = viewModel.Results.Single();
            // A label such as "[50%] Deploying... (1/2)" must have been seen while the first of
            // two computers was in progress.
            Assert.Contains(labels, l => l != null && l.StartsWith("[") && l.EndsWith("%] Deploying... (1/2)"));
            Assert.Equal("Completed with errors.", group.Value);
            Assert.Equal(new[] { "Successfully installed.", "Error \"2\" occurred during installation" }, group.Items.Select(i => i.Value));
            var installed = Path.Combine(hosts, "127.0.0.2", "ADMIN$", "Program Files", "app");
            Assert.Equal(256 << 10, new FileInfo(Path.Combine(installed, "app.msi")).Length);
            // The typed TRANSFORMS value and the chosen transform's quoted path are joined by a
            // semicolon, and the rest of the parameters, /qn, stays at the end.
            Assert.StartsWith("TRANSFORMS=base.mst;\"", File.ReadAllText(Path.Combine(installed, "install.log")));
            Assert.EndsWith("fix.mst\" /qn", File.ReadAllText(Path.Combine(installed, "install.log")));
            Assert.True(viewModel.GenerateReportCommand.CanExecute(null));
        }

        [Fact]
        public void StopEndsARunningDeployment()
        {
            Tool.Network("127.0.0.2");
            var viewModel = Start(v => v.Package = "[3 MB] " + Tool.Package("big.msi", 3 << 20));
            AddAddresses(viewModel, "127.0.0.2");
            // The wait ends once the single computer reports 50% or more, so the 3 MB install is
            // still running when Stop is clicked.
            Deploy(viewModel, () => viewModel.Results.Any() && viewModel.Results[0].Items[0].Percentage >= 50);

            // Stop sends a bool? ChangeScreen message, and Window confirms it with true.
            Click(viewModel.StopDeployCommand);

            Until(() => viewModel.GenerateReportAvailable);
            var group = viewModel.Results.Single();
            Assert.Equal("Stopped.", group.Value);
            Assert.Equal("Stopped.", group.Items.Single().Value);
        }

        [Fact]
        public void ReportHoldsTheDeployment()
        {
            Tool.Network("127.0.0.2");
            var viewModel = Start(v => v.Package = "[4 KB] " + Tool.Package("app.msi", 4096));
            AddAddresses(viewModel, "127.0.0.2");
            Deploy(viewModel);
            // A fresh folder becomes the working directory while the report is made, because the
            // report paths read back are combined with it. The previous directory is restored even
            // if the click or the wait fails.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "addt-report-" + Guid.NewGuid().ToString("N"))).FullName;
            var previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                Click(viewModel.GenerateReportCommand);
                Until(() => viewModel.ReportCSVPath != null);
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }

            var computer = viewModel.Results.Single().Items.Single();
            Assert.Equal(new[]
            {
                "Discovered By Network Addresses",
                "IP,Device Name,OS,Status,Details,Package",
                "127.0.0.2," + computer.Name + ",Debian x86,Succeded,Successfully installed.,app.msi"
            }, File.ReadAllLines(Path.Combine(folder, viewModel.ReportCSVPath)));
            var pdf = PdfReader.Open(Path.Combine(folder, viewModel.ReportPDFPath), PdfDocumentOpenMode.Import);
            // The page's content streams are decoded with code page 1252 and joined, so the PDF's
            // text appears as literal strings in parentheses.
            var text = Encoding.GetEncoding(1252).GetString(pdf.Pages[0].Contents.Elements.Cast<PdfSharp.Pdf.Advanced.PdfReference>()
                .SelectMany(r => ((PdfSharp.Pdf.PdfDictionary)r.Value).Stream.UnfilteredValue).ToArray());
            // The CSV row reports Debian x86, so the one device is counted under Linux.
            Assert.Contains("(Found devices: 1   Windows: 0   Linux: 1   Mac: 0   Others: 0)", text);
            Assert.Contains("(Successful: 1   Failed: 0   Skipped: 0   Stopped: 0)", text);
            Assert.Contains("(Discovered By Network Addresses)", text);
        }

        /// <summary>
        /// Each row gives one bad address: a part over 255, a reversed range, a prefix shorter than
        /// /16, and text that fits none of the accepted forms.
        /// </summary>
        [Theory]
        [InlineData("127.0.0.300", "Each part of an IP address must be between 0 and 255")]
        [InlineData("127.0.0.9-127.0.0.1", "The first address of a range must not be greater than the last")]
        [InlineData("10.0.0.0/8", "The network prefix of a CIDR block must be between /16 and /32")]
        [InlineData("bad_name!", "\"bad_name!\" is not an IP address, CIDR block, address range or endpoint name")]
        public void InvalidAddressIsRefusedWithItsReason(string address, string message)
        {
            _viewModel.NetworkAddress = address;
            _viewModel.AddNetworkAddressCommand.Execute(null);

            Assert.Equal(message, _viewModel.ErrorMessage);
            Assert.Empty(_viewModel.NetworkAddresses);
        }

        [Fact]
        public void AddressIsAddedOnceAndARepeatIsRefused()
        {
            // "Localhost" then "localhost": the repeat check ignores case, so the second is
            // refused and only the first stays.
            _viewModel.NetworkAddress = "Localhost";
            _viewModel.AddNetworkAddressCommand.Execute(null);
            _viewModel.NetworkAddress = "localhost";
            _viewModel.AddNetworkAddressCommand.Execute(null);

            Assert.Single(_viewModel.NetworkAddresses);
            Assert.Equal("Please add unique network addresses that are not in the list", _viewModel.ErrorMessage);
            Assert.True(_viewModel.HasNetworkAddress);
        }

        [Fact]
        public void DeployNeedsBothCredentialsOrTheCurrentDomain()
        {
            Assert.False(_viewModel.DeployCommand.CanExecute(null));
            _viewModel.Login = "admin";
            Assert.False(_viewModel.DeployCommand.CanExecute(null));
            _viewModel.Password = "secret";
            Assert.True(_viewModel.DeployCommand.CanExecute(null));

            // With the password cleared, the current-domain option alone still lets Deploy run,
            // and turning it on clears the login typed above.
            _viewModel.Password = null;
            _viewModel.UseCurrentDomainForDeploy = true;
            Assert.True(_viewModel.DeployCommand.CanExecute(null));
            Assert.Null(_viewModel.Login);
        }

        #region Helpers

        /// <summary>
        /// A new window's view model (animations off, as on the Options screen): the licence
        /// accepted, the package chosen and the discovery sources shown.
        /// </summary>
        private static MainViewModel Start(Action<MainViewModel> choosePackage)
        {
            // Window.Open registers one listener for the whole run, so the ChangeScreen messages
            // the view model sends get their callbacks run.
            Window.Open();
            MainViewModel viewModel = null;
            Ui(() =>
            {
                // Created on the UI thread so that any dispatcher it captures on creation is that
                // thread's.
                viewModel = Tool.Resolve<MainViewModel>();
                viewModel.ShowAnimations = false;
            });
            // The Packages screen comes first, as in the window, and the package is then chosen on
            // the UI thread.
            Click(viewModel.ChangeScreenCommand, ChangeScreenTypes.Packages);
            Ui(() => choosePackage(viewModel));
            Click(viewModel.ChangeScreenCommand, ChangeScreenTypes.DiscoveryTargets);
            return viewModel;
        }

        /// <summary>
        /// The addresses typed on the Network Addresses screen, back at the discovery sources.
        /// </summary>
        private static void AddAddresses(MainViewModel viewModel, params string[] addresses)
        {
            OpenSource(viewModel, ChangeScreenTypes.NetworkAddresses);
            foreach (var address in addresses)
            {
                // Each address is set on the UI thread before Add is clicked, and Click first
                // asserts that Add can run.
                Ui(() => viewModel.NetworkAddress = address);
                Click(viewModel.AddNetworkAddressCommand);
            }
            Click(viewModel.ChangeScreenCommand, ChangeScreenTypes.DiscoveryTargets);
        }

        /// <summary>
        /// Deploys with credentials and waits while the computers are found and deployed to
        /// (while Stop is offered); until is also asked on the way.
        /// </summary>
        private static void Deploy(MainViewModel viewModel, Func<bool> until = null)
        {
            Click(viewModel.ChangeScreenCommand, ChangeScreenTypes.DeploymentCredentials);
            Ui(() =>
            {
                viewModel.Login = "admin";
                viewModel.Password = "secret";
            });
            Click(viewModel.DeployCommand);
            // The wait ends when until returns true, or when Stop is no longer offered and no
            // progress shows, which is after discovery and deployment both end; until is asked on
            // every poll while the job runs.
            Until(() => (until != null && until()) || (!viewModel.StopAvailable && !viewModel.HasProgress));
        }

        /// <summary>
        /// A discovery source's button, which runs ChangeScreenCommand without asking it
        /// (DiscoveryTargetsView).
        /// </summary>
        private static void OpenSource(MainViewModel viewModel, ChangeScreenTypes screen)
        {
            // Execute is called without the CanExecute check that Click makes.
            Ui(() => viewModel.ChangeScreenCommand.Execute(screen));
        }

        private static void Click(DelegateCommand command, object parameter = null)
        {
            Ui(() =>
            {
                // A command that cannot run fails the test here, where a real button would be
                // disabled.
                Assert.True(command.CanExecute(parameter));
                command.Execute(parameter);
            });
        }

        /// <summary>
        /// Waits (a minute at most) until the condition, read on the UI thread, holds.
        /// </summary>
        private static void Until(Func<bool> condition)
        {
            var done = false;
            // Polls every 100 ms; the one-minute limit is checked before each read, so a condition
            // that never holds fails with a message rather than hanging.
            for (var started = DateTime.UtcNow; !done; Thread.Sleep(100))
            {
                Assert.True(DateTime.UtcNow - started < TimeSpan.FromMinutes(1), "The view model did not get there.");
                // The condition is read on the UI thread, so it sees view model state in step with
                // the dispatcher's queued work.
                Ui(() => done = condition());
            }
        }

        /// <summary>
        /// The main window's side of a screen change: it shows the screen and runs the view
        /// model's callback; a stop is confirmed.
        /// </summary>
        private class Window
        {
            /// <summary>
            /// Static, so that repeated Open calls register the one listener only once.
            /// </summary>
            private static Window _instance;

            public static void Open()
            {
                if (_instance == null)
                {
                    _instance = new Window();
                    MessageManager.Instance.RegisterListener(_instance);
                }
            }

            [MessageReceiver]
            public void AcceptMessage(ChangeScreen<ChangeScreenTypes> message)
            {
                // Runs the view model's callback for the requested screen, as the window does
                // after switching to it.
                message.Action(message.Screen);
            }

            [MessageReceiver]
            public void AcceptMessage(ChangeScreen<bool?> message)
            {
                // Answers every bool? question, such as the Stop confirmation, with true.
                message.Action(true);
            }
        }

        #endregion
    }
}
