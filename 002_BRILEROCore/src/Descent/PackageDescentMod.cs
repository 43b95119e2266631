/*
 * Runs package installs on many targets through the DescentMod base, which calls back into the
 * overrides here for each deployment. StartDeployment packs the target, callback, timeout and both
 * packages into PackageDeploymentThreadParams. CreateDescentHelper builds a PackageDescentHelper
 * from them and subscribes to its events, and DescentHelperBeforeRelease unsubscribes.
 * ExecuteAction picks the package for the target's bitness, builds the installer arguments and
 * runs the install action. It reports progress at 0, 50 and 90 percent, with the helper's install
 * progress mapped into the 50 to 90 band. System kind and package name go to the change tracker as
 * Added items, which PackageDescentResult applies to the per-computer results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Threading.Tasks;

using APTAT.DeploymentCore.Descent;
using APTAT.DeploymentCore.Messages;
using APTAT.DeploymentCore.Descent.Helpers;
using APTAT.DeploymentCore.Descent.Helpers.Transport;
using APTAT.DeploymentCore;
using APTAT.Common;
using APTAT.DeploymentCore.Facade.Descent.DataContracts;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Security;
using APTAT.DeploymentCore.Descent.Exceptions;
using APTAT.DeploymentCore.Properties;

namespace BRILERO.Core.Descent
{
    public class PackageDescentMod : DescentMod
    {
        /// <summary>
        /// Extra per-deployment data. Every params object this class handles must be of this type,
        /// since the overrides cast to it.
        /// </summary>
        protected class PackageDeploymentThreadParams: InstallAgentThreadParams
        {
            public InstallPackageInfo PackageInfoX86 { get; set; }
            public InstallPackageInfo PackageInfoX64 { get; set; }
            public TimeSpan TimeOut { get; set; }
        }

        private const string InstallMsiActionName = "action_install_msi";
        private const string InstallExeActionName = "action_install_exe";

        /// <summary>
        /// Set by SetCancellationToken; from then on the overridden progress report always checks
        /// for cancellation.
        /// </summary>
        private bool _isCancel;

        public PackageDescentMod(TaskFactory taskFactory, IChangeTrackingSubSystem changeTrackingSubSystem)
            : base(taskFactory, changeTrackingSubSystem)
        {   
        }

        protected override DescentHelper CreateDescentHelper(InstallAgentThreadParams tp)
        {
            PackageDeploymentThreadParams dtp = (PackageDeploymentThreadParams)tp;
            // The helper shares the TaskFactory's cancellation token, so cancelling the factory
            // also stops the helper's polling loop.
            var descentHelper = new PackageDescentHelper(tp.RemoteHostInfo, dtp.PackageInfoX86, dtp.PackageInfoX64, TaskFactory.CancellationToken);
            descentHelper.InstallProgressChanged += OnInstallProgressChanged;
            descentHelper.SystemKindSpeciefied += OnSystemKindSpecified;
            return descentHelper;
        }

        /// <summary>
        /// Sets only the flag; the token itself is left as it is.
        /// </summary>
        public void SetCancellationToken()
        {
            _isCancel = true;
        }

        protected override void DescentHelperBeforeRelease(DescentHelper dh)
        {
            base.DescentHelperBeforeRelease(dh);

            PackageDescentHelper descentHelper = (PackageDescentHelper)dh;
            descentHelper.InstallProgressChanged -= OnInstallProgressChanged;
            descentHelper.SystemKindSpeciefied -= OnSystemKindSpecified;
        }

        protected override void NotifyProgressChanged(Guid operationUid, string hostName, Guid computerUid, ResourceText resourceMessage, int percentage, bool checkCancellation = true)
        {
            // Once the flag is set, even reports made with checkCancellation false, such as
            // install progress, check for cancellation.
            if (_isCancel) checkCancellation = true;
            base.NotifyProgressChanged(operationUid, hostName, computerUid, resourceMessage, percentage, checkCancellation);
        }

        protected virtual void OnInstallProgressChanged(object sender, PackageDescentHelper.InstallProgressChangedEventArgs args)
        {
            // EXE installs and a 0% report show text without a percentage.
            var description =
                args.ActionName == InstallExeActionName
                || args.Percentage == 0
                    ? new ResourceText("null", "Installation... ")
                    : new ResourceText("null", string.Format("Installation ({0}%). ", args.Percentage));

            const int installationPercentAddition = (90 - 50);

            var installParams = ParamsByUid[args.TargetUid];
            // Maps the helper's 0 to 100 into the 50 to 90 band, e.g. 25% gives 50 + 0.25 × 40 =
            // 60, and 100% gives 90.
            var installPercentageValue = (args.Percentage * 1.0 / 100.0) * installationPercentAddition;
            NotifyProgressChanged(installParams.OperationUid, installParams.RemoteHostInfo.HostName, installParams.AgentIdentity , description, (int)(50 + installPercentageValue), false);

        }

        protected virtual void OnSystemKindSpecified(object sender, PackageDescentHelper.SystemKindSpecifyEventArgs args)
        {
            var installParams = ParamsByUid[args.TargetUid];
            NotifyProgressChanged(installParams.OperationUid, installParams.RemoteHostInfo.HostName, installParams.AgentIdentity,args.SystemKind);
        }

        /// <summary>
        /// Throws if the factory's token is cancelled; otherwise posts an Added SystemKindItem for
        /// the target to the tracker.
        /// </summary>
        private void NotifyProgressChanged(Guid operationUid, string hostName, Guid targetUid, SystemKind systemKind)
        {            
            if (TaskFactory.CancellationToken.IsCancellationRequested)
            {
                throw new OperationCanceledException();
            }
            Tracker.NotifyChanged(new ChangesTrackingItem(ChangeType.Added, new SystemKindItem(systemKind, operationUid, targetUid)), false);
        }

        /// <summary>
        /// Like the overload above, but posts a PackageNameSpecified that carries the package file
        /// name and bitness.
        /// </summary>
        private void NotifyProgressChanged(Guid operationUid, Guid targetUid, SystemKind systemKind, bool is64, string packageName)
        {
                if (TaskFactory.CancellationToken.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }
                Tracker.NotifyChanged(new ChangesTrackingItem(ChangeType.Added, new PackageNameSpecified(systemKind, packageName, is64, operationUid, targetUid)), false);
        }

        protected override void DeploymentThread(object obj)
        {
            var tp = (InstallAgentThreadParams)obj;
            // Reports 0% connecting before the base does its work.
            NotifyProgressChanged(tp.OperationUid, tp.RemoteHostInfo.HostName, tp.AgentIdentity, ServerSideMessagesResources.DescentProgressAgentInstallConnectingToTarget, 0, true);
            base.DeploymentThread(obj);
        }

        public void StartDeployment(RemoteHostInfo ri, IDescentCallback cb, Guid targetUid, Guid operationUid, TimeSpan timeout, InstallPackageInfo packageX86, InstallPackageInfo packageX64)
        {
            var tp = new PackageDeploymentThreadParams()
            {
                RemoteHostInfo = ri,
                DescentCallback = cb,
                AgentIdentity = targetUid,
                OperationUid = operationUid,
                PackageInfoX86 = packageX86,
                PackageInfoX64 = packageX64,
                TimeOut = timeout
            };
            StartDeploymentThread(tp);
        }

        protected override void ExecuteAction(DescentHelper dh, InstallAgentThreadParams tp)
        {
            PackageDeploymentThreadParams intallParams = (PackageDeploymentThreadParams)tp;
            PackageDescentHelper descentHelper = (PackageDescentHelper)dh;

            // Bitness comes from the remote SysWOW64 check. A 64-bit target adds the AMD64 flag to
            // the package-kind mask and prefers the x64 package, falling back to x86.
            var is64 = descentHelper.Is64Bit();
            SystemKind systemKind = SystemKind.PackageKindMask;
            
            InstallPackageInfo package;
            if (is64)
            {
                package = intallParams.PackageInfoX64 ?? intallParams.PackageInfoX86;
                systemKind = systemKind | SystemKind.AMD64Processor;
            }
            else
            {
                package = intallParams.PackageInfoX86;
            }

            // Announces system kind and package file name before the 50% copying report.
            NotifyProgressChanged(tp.OperationUid, tp.AgentIdentity, systemKind, is64, Path.GetFileName(package.Path));
            NotifyProgressChanged(tp.OperationUid, tp.RemoteHostInfo.HostName, tp.AgentIdentity, ServerSideMessagesResources.DescentProgressAgentInstallCopyingAgentPackage, 50, true);

            string parameters = package.Parameters ?? string.Empty;
            // An MSI transform file is referenced by its remote path. Without a transforms
            // property, a new one is appended as transforms="path". If one exists, the path is
            // inserted as ;"path" before the first space after it, or a new property is appended
            // when no space follows. For example, TRANSFORMS=a.mst /qn becomes
            // TRANSFORMS=a.mst;"remote\b.mst" /qn.
            if(package.PackageType==InstallPackageType.Msi && !string.IsNullOrEmpty(package.MstPath))
            {
                var mstRemotePath = descentHelper.GetRemotePath(package.MstPath);
                var transfIndex = parameters.IndexOf("transforms", StringComparison.InvariantCultureIgnoreCase);
                if(transfIndex!=-1)
                {
                    var valueIndex = parameters.IndexOf(" ", transfIndex, StringComparison.InvariantCultureIgnoreCase);
                    if (valueIndex == -1)
                        parameters += string.Format(@" transforms=""{0}""", mstRemotePath);
                    else
                        parameters = parameters.Insert(valueIndex, string.Format(@";""{0}""", mstRemotePath));
                }
                else
                {
                    parameters += string.Format(@" transforms=""{0}""", mstRemotePath);
                }           
            }

            var remoteFilePath = descentHelper.GetRemotePath(package.Path);

            string actionParameters = string.Format(@"{0}*{1}", remoteFilePath, parameters);

            var paramerers = new List<string>() { actionParameters };
            // Only EXE packages can run as the logged-on user, which two extra arguments signal.
            if(package.PackageType == InstallPackageType.Exe)
            {
                if(package.ImpersonateToCurrentLoggedUser)
                {
                    paramerers.Add(@"-impersonate");
                    paramerers.Add(@"LoggedUserExecutionContext");
                }
            }

            // Runs the install and returns when the helper's polling loop ends; the timeout is
            // passed as whole milliseconds.
            dh.ExecuteAction(package.PackageType==InstallPackageType.Msi ? InstallMsiActionName : InstallExeActionName , 
                             paramerers.ToArray(), 
                             (int)intallParams.TimeOut.TotalMilliseconds);

            // Reached only when the install action returns without throwing.
            NotifyProgressChanged(tp.OperationUid, tp.RemoteHostInfo.HostName, tp.AgentIdentity, ServerSideMessagesResources.DescentProgressAgentInstallFinalizingAgentInstallation, 90, false);

        }

        protected override void ProcessResults(InstallAgentThreadParams tp, DescentHelper dh)
        {
            base.ProcessResults(tp, dh);
        }
    }
}
