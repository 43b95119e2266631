/*
 * Runs one target's package install through a helper executable placed in the remote working
 * directory, then follows its progress by polling a response file that it writes there.
 * ExecuteAction puts the agent's own arguments in front of the action's, lets the base
 * DescentHelper run it, and reads the response file once a second until the status leaves the
 * in-progress states. Status, error code, error text and trailing output end up in the shared
 * _response. Along the way it raises SystemKindSpeciefied once with the target's system kind and
 * InstallProgressChanged on each in-progress poll; PackageDescentMod subscribes to both. Each kind
 * of failure has its own retry budget, and an exhausted budget ends the install with a
 * DescentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;
using System.Resources;
using System.Threading;
using System.Diagnostics.CodeAnalysis;

using APTAT.Common;
using APTAT.DeploymentCore;
using APTAT.DeploymentCore.Descent;
using APTAT.DeploymentCore.Descent.Helpers;
using APTAT.DeploymentCore.Descent.Exceptions;
using APTAT.DeploymentCore.Descent.Exceptions.Transport;
using APTAT.DeploymentCore.Descent.Helpers.Transport;
using APTAT.DeploymentCore.Facade.Descent.DataContracts;
using APTAT.DeploymentCore.Facade.Descent.DataContracts.DeploymentTargets;
using APTAT.DeploymentCore.Messages;
using APTAT.DeploymentCore.Directory;
using APTAT.DeploymentCore.Properties;

namespace BRILERO.Core.Descent
{
    public class PackageDescentHelper : DescentHelper
    {
        /// <summary>
        /// Every action runs this executable, whatever the target's bitness (see
        /// GetPackageFileName).
        /// </summary>
        private const string DescentAgentName = "DescentHelper.exe";

        /// <summary>
        /// Set in InitPaths, so only valid after the base has resolved RemoteWorkingDirectory.
        /// </summary>
        private string _responseFilePathForCurrentComputer;
        private const string DescentAgentResponseFileName = "DescentHelper.response";


        /// <summary>
        /// Raised on each in-progress poll of the response file. Both callbacks are public delegate
        /// fields rather than events, and subscribers use += and -= on them.
        /// </summary>
        public EventHandler<InstallProgressChangedEventArgs> InstallProgressChanged;
        /// <summary>
        /// Raised once per ExecuteAction, the first time the response file yields a valid header
        /// and system-kind line.
        /// </summary>
        public EventHandler<SystemKindSpecifyEventArgs> SystemKindSpeciefied;
        public class SystemKindSpecifyEventArgs: DescentHelperEventArgs
        {
            public SystemKindSpecifyEventArgs(Guid targetUid, SystemKind systemKind):base(targetUid)
            {
                SystemKind = systemKind;
            }
            public SystemKind SystemKind { get; private set; }
        }
        public class InstallProgressChangedEventArgs : DescentHelperEventArgs
        {
            public InstallProgressChangedEventArgs(Guid targetUid, int percentage, string actionName) : base(targetUid)
            {
                Percentage = percentage;
                ActionName = actionName;
            }

            public int Percentage { get; private set; }
            public string ActionName { get; private set; }
        }

        private readonly InstallPackageInfo _packageInfoX86;
        private readonly InstallPackageInfo _packageInfoX64;

        private readonly CancellationToken _cancellationToken;

        public PackageDescentHelper(RemoteHostInfo remoteHostInfo, InstallPackageInfo packageInfoX86, InstallPackageInfo packageInfoX64, CancellationToken cancellationToken)
            : base(remoteHostInfo, cancellationToken)
        {
            // The x86 package is mandatory, and a missing x64 package falls back to it, so both
            // fields are set after construction.
            if (packageInfoX86 == null)
            {
                throw new ArgumentNullException("packageInfoX86 can not be null");
            }
            _packageInfoX64 = packageInfoX64 ?? packageInfoX86;
            _packageInfoX86 = packageInfoX86;
            _cancellationToken = cancellationToken;
        }

        protected override void InitPaths()
        {
            base.InitPaths();
            // The response file sits beside the agent in the remote working directory.
            _responseFilePathForCurrentComputer = RemoteWorkingDirectory + "\\" + DescentAgentResponseFileName;
        }

        protected override string GetPackageFileName(bool is64)
        {
            return DescentAgentName;
        }

        protected override void CleanUpBeforeActionStarted()
        {
            base.CleanUpBeforeActionStarted();

            // Removes a response file left from an earlier run, so polling cannot read a stale
            // status.
            if (File.Exists(_responseFilePathForCurrentComputer))
            {
                File.Delete(_responseFilePathForCurrentComputer);
            }
        }

        public string GetRemotePath(string filePath)
        {
            // Creates the remote directory on demand and keeps only the file name: C:\pkg\app.msi
            // maps to RemoteWorkingDirectory\app.msi. It copies nothing itself.
            if (!Directory.Exists(RemoteWorkingDirectory))
            {
                Directory.CreateDirectory(RemoteWorkingDirectory);
            }
            return RemoteWorkingDirectory + "\\" + Path.GetFileName(filePath);
        }

        public bool Is64Bit()
        {
            // A SysWOW64 folder exists only on 64-bit Windows, so its presence under the remote
            // admin path decides the bitness.
            return Directory.Exists(Path.Combine(RemoteAdminPath, "SysWOW64"));
        }

        protected override string[] GetAdditionalFilesToCopy(bool is64)
        {
            // The package files are sent along with the agent; with no separate x64 package, both
            // branches yield the x86 paths.
            return is64 ? _packageInfoX64.GetPaths() : _packageInfoX86.GetPaths();
        }

        public override void ExecuteAction(string actionName, string[] parameters, int timeoutInMs)
        {
            // The agent's command line is: agent name, process_response_action, the action name,
            // the response file path and the timeout in ms, followed by the caller's parameters.
            // These five fixed positions must stay in this order.
            var descentAgentParameters = new List<string>();
            descentAgentParameters.Add(DescentAgentName);
            descentAgentParameters.Add("process_response_action");
            descentAgentParameters.Add(actionName);
            descentAgentParameters.Add(_responseFilePathForCurrentComputer);
            descentAgentParameters.Add(timeoutInMs.ToString());

            foreach (var parameter in parameters)
                descentAgentParameters.Add(parameter);

            // The base runs the agent; the loop below then waits on its response file.
            base.ExecuteAction(actionName, descentAgentParameters.ToArray(), timeoutInMs);

            #region check file

            // Separate retry budgets, each spent at one attempt per second. They cover opening the
            // file (30 before the first successful open, 20 after), an empty file, a bad header,
            // and consecutive polls that see the agent service stopped.
            int checkFileAttemptsCount = 30;
            int checkFileHeaderAttemptsCount = 20;
            int checkFileEmptyAttemptsCount = 20;
            int checkServiceCrashedCount = 20;
            // Stays null until the first good read, which limits the system-kind event to one per
            // call.
            SystemKind? systemKind = null;

            while (checkFileAttemptsCount > 0)
            {
                checkFileAttemptsCount--;

                try
                {
                    var fileLines = new string[4];

                    // Service state is sampled before the file is read; a null answer counts as
                    // running.
                    bool? isAgentServiceRunning = ServiceHelper.IsServiceRunning(0);

                    using (TextReader reader = new StreamReader(_responseFilePathForCurrentComputer, Encoding.Unicode))
                    {
                        // A successful open refills the open budget to 20.
                        checkFileAttemptsCount = 20;
                        fileLines[0] = reader.ReadLine();

                        #region headerValidation

                        // No first line means the agent has not written anything yet. Each
                        // consecutive empty read spends one of 20 tries, and a non-empty read
                        // refills them.
                        if (fileLines[0] == null)
                        {
                            if (checkFileEmptyAttemptsCount > 0)
                            {
                                checkFileEmptyAttemptsCount--;
                            }
                            throw new StatusFileEmptyException();
                        }

                        checkFileEmptyAttemptsCount = 20;
                        for (int i = 1; i < fileLines.Length; i++)
                        {
                            fileLines[i] = reader.ReadLine();
                        }

                        _response.Response += fileLines[1];
                        _response.Response = "";
                        string text;
                        while ((text = reader.ReadLine()) != null)
                            _response.Response += text;
                        reader.Close();

                        #endregion
                    }

                    // The header must split on ';' or '#' into exactly three fields, in the form
                    // status;error#text: status number, Win32 error and error text.
                    var fileHeader = fileLines[0].Split(';', '#');

                    if (fileHeader.Length != 3)
                    {
                        if (checkFileHeaderAttemptsCount > 0)
                        {
                            checkFileHeaderAttemptsCount--;
                        }

                        throw new ResponseFileHeaderInvalidException();
                    }
                    checkFileHeaderAttemptsCount = 20;
                    // A parse failure here lands in the generic catch and ends the call at once.
                    _response.Status = (DescentStatus)int.Parse(fileHeader[0]);
                    _response.Win32Error = int.Parse(fileHeader[1]);
                    _response.ErrorString = fileHeader[2];

                    if (!systemKind.HasValue)
                    {
                        systemKind = (SystemKind)uint.Parse(fileLines[3]);
                        InvokeSystemKindSpecified(RemoteHostInfo.TargetUid, systemKind.Value);
                    }

                    #region ProgressChanger Support

                    // These three statuses mean the agent is still working. Any other status ends
                    // the loop, with the final result left in _response.
                    if (_response.Status == DescentStatus.DescentInProgress ||
                        Response.Status == DescentStatus.DescentFileSaveWarning ||
                        Response.Status == DescentStatus.DescentResultRetrievedAsXml)
                    {
                        // Cancellation is checked only while the agent is still working; the catch
                        // below turns it into ScanCanceledException.
                        if (_cancellationToken.IsCancellationRequested)
                        {
                            throw new OperationCanceledException();
                        }

                        if (isAgentServiceRunning.HasValue && !isAgentServiceRunning.Value)
                        {
                            // Because this is a post-decrement, with 20 left in the budget the
                            // throw happens on the 21st consecutive stopped poll.
                            if (checkServiceCrashedCount-- == 0)
                            {
                                throw new DescentException(DescentStatus.ServiceCrashedError, "Agent was crashed.");
                            }
                        }
                        // A poll that does not see the service stopped refills the crash
                        // budget.
                        else checkServiceCrashedCount = 20;


                        // The progress line must split into two fields; only the first, the
                        // percentage, is used.
                        var progressLine = fileLines[2]?.Split(';', '#');
                        if (progressLine == null || progressLine.Length != 2)
                        {
                            throw new ResponseFileHeaderInvalidException();
                        }

                        var percentage = int.Parse(progressLine[0]);

                        InvokeInstallProgressChanged(RemoteHostInfo.TargetUid, percentage, actionName);

                        // One-second poll interval while the install runs.
                        Thread.Sleep(1000);
                    }
                    else
                        break;

                    #endregion
                }
                catch (IOException ex)
                {
                    // The file is not there yet or cannot be opened, which spends the open budget.
                    RaiseExceptionOrRetry(checkFileAttemptsCount, ex.Message);
                }
                catch (ResponseFileHeaderInvalidException ex)
                {
                    RaiseExceptionOrRetry(checkFileHeaderAttemptsCount, ex.Message);
                }
                catch (StatusFileEmptyException ex)
                {
                    RaiseExceptionOrRetry(checkFileEmptyAttemptsCount, ex.Message);
                }
                catch (OperationCanceledException)
                {
                    throw new ScanCanceledException();
                }
                catch (ThreadAbortException ex)
                {
                    // An abort that carries a bool state becomes a cancellation. Otherwise the
                    // runtime rethrows the abort at the end of this block.
                    if (ex.ExceptionState is bool)
                    {
                        throw new ScanCanceledException();
                    }
                }
                catch (DescentException)
                {
                    // Crash detection and other DescentExceptions pass straight through instead of
                    // being retried.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other error, including a number that fails to parse, gets no retry.
                    RaiseExceptionOrRetry(0, ex.Message);
                }
            }

            #endregion
        }

        /// <summary>
        /// Ends the install once the given budget is zero, and otherwise waits a second before the
        /// next attempt. When ending, it probes the agent service first; if the probe throws, its
        /// message is reported instead of the file error. Either way the status is
        /// RemoteStatusFileNotFound.
        /// </summary>
        private void RaiseExceptionOrRetry(int checkFileHeaderAttemptsCount, string exceptionMessage)
        {
            if (checkFileHeaderAttemptsCount == 0)
            {
                try
                {
                    ServiceHelper.IsServiceRunning(0);
                }
                catch (Exception ex)
                {
                    throw new DescentException(DescentStatus.RemoteStatusFileNotFound, ex.Message);
                }
                throw new DescentException(DescentStatus.RemoteStatusFileNotFound, exceptionMessage);
            }

            Thread.Sleep(1000);
        }

        private void InvokeInstallProgressChanged(Guid targetUid, int percentage, string actionName)
        {
            // Copies the delegate before the null check, so a concurrent unsubscribe cannot leave
            // it null at the call.
            var callback = InstallProgressChanged;
            if (callback != null)
            {
                callback(this, new InstallProgressChangedEventArgs(targetUid, percentage, actionName));
            }
        }

        private void InvokeSystemKindSpecified(Guid targetUid, SystemKind systemKind)
        {
            var callback = SystemKindSpeciefied;
            if (callback != null)
            {
                callback(this, new SystemKindSpecifyEventArgs(targetUid, systemKind));
            }
        }

    }
}
