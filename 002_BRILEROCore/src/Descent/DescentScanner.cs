/*
 * Runs package installation across a set of deployment targets and turns installer statuses into
 * text for the user. StartScan creates one PackageDescentMod per scan and starts one deployment
 * per target on it. Each deployment gets a RemoteInstallerJob as its callback, built around the
 * result that ValidateAndGetResult created. The mod is the state that StartScan, AbortAllThread
 * and Dispose share: StartScan replaces it and Dispose releases it. The two status methods give a
 * few statuses package-specific messages and defer every other status to the base Scanner.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Resources;

using APTAT.DeploymentCore.Descent;
using APTAT.DeploymentCore.Directory;
using APTAT.DeploymentCore.Messages;
using APTAT.DeploymentCore.Descent.Exceptions.Directory;
using APTAT.DeploymentCore.Descent.Exceptions;
using APTAT.DeploymentCore.Descent.Exceptions.Deployment;
using APTAT.DeploymentCore.Descent.Exceptions.Transport;
using APTAT.DeploymentCore;
using APTAT.DeploymentCore.EventLogging;
using APTAT.Common;
using APTAT.DeploymentCore.Diagnostics;
using APTAT.DeploymentCore.Facade.Descent.DataContracts.DeploymentTargets;
using APTAT.DeploymentCore.Descent.Helpers;
using APTAT.DeploymentCore.Properties;

namespace BRILERO.Core.Descent
{
    public class DescentScanner:Scanner
    {
        /// <summary>
        /// Default abort code, which goes to the base abort without touching the mod's cancel flag.
        /// </summary>
        public const int CancelItemsInQueue = 0;
        /// <summary>
        /// Abort code that also sets the mod's cancel flag, so later progress reports check for
        /// cancellation even when their caller asked them not to.
        /// </summary>
        public const int CancelAllITems = 1;
        
        private PackageDescentMod _descentMod;
        /// <summary>
        /// Per-target install timeout. It is passed to each deployment and is also shown, in
        /// minutes, in the timeout message.
        /// </summary>
        private readonly TimeSpan _timeout;

        /// <summary>
        /// Package for 32-bit targets. The 64-bit package may be null, in which case the helper and
        /// PackageDescentMod.ExecuteAction fall back to this one.
        /// </summary>
        private readonly InstallPackageInfo _packageX86;
        private readonly InstallPackageInfo _packageX64;
        public DescentScanner(IEnumerable<DeploymentTarget> targets, string login, string password, IDevicesSourceDescription devicesSourceDescription,  TimeSpan timeout, InstallPackageInfo packageX86, InstallPackageInfo packageX64)
            : base(targets, login, password, devicesSourceDescription)
        {
            _timeout = timeout;
            _packageX86 = packageX86;
            _packageX64 = packageX64;
        }

        public override IDescentQueryResult ValidateAndGetResult()
        {
            return new PackageDescentResult(Targets, DevicesSourceDescription);
        }

        public override void StartScan(IChangeTrackingSubSystem changeTrackingSubSystem, IDescentQueryResult result)
        {
            // A repeated StartScan releases the previous mod before replacing it, so only one mod
            // is live per scanner.
            if (_descentMod != null)
            {
                _descentMod.Release();
            }

            _descentMod = new PackageDescentMod(TaskFactory, changeTrackingSubSystem);

            foreach (var target in Targets)
            {
                // A target with a known IP address is reached by the string form of that address,
                // otherwise by its DNS name.
                var remoteHostInfo = new RemoteHostInfo(target.Uid,
                                                        target.IPAddress != null
                                                            ? target.IPAddress.ToString()
                                                            : target.DnsName,
                                                        Login, Password, target.IsLocalComputer);

                // One job per target, passed to the mod as that deployment's callback.
                var remoteInstallerJob = new RemoteInstallerJob(result, changeTrackingSubSystem, this, target);
                _descentMod.StartDeployment(remoteHostInfo, remoteInstallerJob, target.Uid, result.OperationUid, _timeout, _packageX86, _packageX64);
            }
        }

        public override void AbortAllThread(int code = CancelItemsInQueue)
        {
            // Only the CancelAllITems code flags the mod; both codes then reach the base abort.
            if(code == CancelAllITems)
            {
                _descentMod.SetCancellationToken();
            }
            base.AbortAllThread(code);
        }

        protected override void GetDescriptionAndSuggestionByStatus(DescentStatus status, out ResourceText description, out ResourceText suggestion)
        {
            suggestion = ResourceText.Empty;
            description = ResourceText.Empty;
            bool isPreDefined = false;
            // Five statuses get fixed descriptions with an empty suggestion. Any other status sets
            // isPreDefined, and the base Scanner then answers it, overwriting both out values.
            switch (status)
            {
                case DescentStatus.ScanAbortedByUser:
                    description = new ResourceText(@"", "null", @"Deployment operation was stopped.");
                    break;
                case DescentStatus.InvalidCommandLineArguments:
                    description = new ResourceText(@"", "null", @"Invalid command line argument.");
                    break;
                
                case DescentStatus.InstallerSuccessExitCodeAsThisVersionIsAlreadyInstalled:
                    description = new ResourceText(@"", "null", @"Another version of this product is already installed. Installation of this version cannot continue.");
                    break;
                case DescentStatus.InstallerSuccessExitCodeAsRestartRequired:
                    description = new ResourceText(@"", "null", @"Installation was successful, but changes will not be effective until the system is rebooted.");
                    break;
                case DescentStatus.ServiceCrashedError:
                    description = new ResourceText(@"", "null", @"Agent was crashed.");
                    break;
                default:
                    isPreDefined = true;
                    break;

            }

            if(isPreDefined)
            {
                base.GetDescriptionAndSuggestionByStatus(status, out description, out suggestion);
            }
        }

        public override FormattedText GetDescentStatusInformation(ResourceText errorFormat, DescentStatus status, int win32Error, string errorString, out FormattedText shortMessage)
        {
            switch (status)
            {
                case DescentStatus.RemoteStatusFileNotFound:
                    // Only this exact system message is passed through unchanged as both the long
                    // and the short text. Any other error string for this status falls through to
                    // the base handling.
                    if (errorString == "The network path was not found.")
                    {
                        var message = new FormattedText(new ResourceText(@"", "null", errorString));
                        shortMessage = message;
                        return message;
                    }
                    break;
                case DescentStatus.DescentError:
                    {
                        // Embeds the number, e.g. win32Error 2 gives: Error "2" occurred during
                        // installation.
                        var message = new FormattedText(new ResourceText(@"", "null", string.Format("Error \"{0}\" occurred during installation", win32Error)));
                        shortMessage = message;
                        return message;
                    }
                case DescentStatus.AgentFinishedDescentDueToError:
                    {
                        var message = new FormattedText(new ResourceText(@"", "null", string.Format("Installation finished with error code \"{0}\"", win32Error)));
                        shortMessage = message;
                        return message;
                    }
                case DescentStatus.ScanTimeoutError:
                    {
                        // Minutes is the TimeSpan's minutes component (0 to 59), not its total, so
                        // a timeout of 2 h 5 min is shown as 5.
                        var message = new FormattedText(ServerSideMessagesResources.InstallationTimeoutMessage, _timeout.Minutes);
                        shortMessage = message;
                        return message;
                    }
                default:
                    break;
            }
            return base.GetDescentStatusInformation(errorFormat, status, win32Error, errorString, out shortMessage);
        }

        public override void Dispose()
        {
            // The mod is released after the base has disposed, and the field is cleared so a
            // second Dispose does nothing more with it.
            base.Dispose();
            if (_descentMod != null)
            {
                _descentMod.Release();
                _descentMod = null;
            }
        }
    }
}
