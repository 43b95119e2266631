// Stand-in for APTAT.DeploymentCore.Descent.Scanner: the base of a scan (deployment) request.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using APTAT.DeploymentCore.Facade.Descent.DataContracts.DeploymentTargets;

namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// Targets and credentials of one scan, its cancellation, and the status texts of its results.
    /// </summary>
    public abstract class Scanner : IDisposable
    {
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        protected Scanner(IEnumerable<DeploymentTarget> targets, string login, string password, IDevicesSourceDescription devicesSourceDescription)
        {
            Targets = targets;
            Login = login;
            Password = password;
            DevicesSourceDescription = devicesSourceDescription;
            TaskFactory = new TaskFactory(_cancellation.Token);
        }

        public IEnumerable<DeploymentTarget> Targets { get; private set; }

        public string Login { get; private set; }

        public string Password { get; private set; }

        public IDevicesSourceDescription DevicesSourceDescription { get; private set; }

        /// <summary>
        /// Its token is cancelled when the scan is aborted.
        /// </summary>
        public TaskFactory TaskFactory { get; private set; }

        /// <summary>
        /// Creates the result object the scan fills.
        /// </summary>
        public abstract IDescentQueryResult ValidateAndGetResult();

        /// <summary>
        /// Starts the work for every target; changes go to the tracker.
        /// </summary>
        public abstract void StartScan(IChangeTrackingSubSystem changeTrackingSubSystem, IDescentQueryResult result);

        /// <summary>
        /// Cancels the scan's jobs.
        /// </summary>
        public virtual void AbortAllThread(int code = 0)
        {
            _cancellation.Cancel();
        }

        /// <summary>
        /// Describes a final status.
        /// </summary>
        protected internal virtual void GetDescriptionAndSuggestionByStatus(DescentStatus status, out ResourceText description, out ResourceText suggestion)
        {
            suggestion = ResourceText.Empty;
            switch (status)
            {
                case DescentStatus.Success:
                    description = new ResourceText("Success", "Successfully installed.");
                    break;
                case DescentStatus.RemoteStatusFileNotFound:
                    description = new ResourceText("RemoteStatusFileNotFound", "The agent's status file could not be read.");
                    break;
                default:
                    description = new ResourceText(status.ToString(), "Deployment failed.");
                    break;
            }
        }

        /// <summary>
        /// The full and the short message of a final status; an error string from the agent or the
        /// transport replaces the description.
        /// </summary>
        public virtual FormattedText GetDescentStatusInformation(ResourceText errorFormat, DescentStatus status, int win32Error, string errorString, out FormattedText shortMessage)
        {
            shortMessage = new FormattedText(string.IsNullOrEmpty(errorString) ? errorFormat : new ResourceText(null, errorString));
            return shortMessage;
        }

        public virtual void Dispose()
        {
            _cancellation.Cancel();
        }
    }
}
