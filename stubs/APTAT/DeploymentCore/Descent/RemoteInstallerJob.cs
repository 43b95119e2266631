// Stand-in for APTAT.DeploymentCore.Descent.RemoteInstallerJob.
using APTAT.DeploymentCore.Facade.Descent.DataContracts.DeploymentTargets;

namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// Writes a target's final status, described by the scanner, into the operation's result.
    /// </summary>
    public class RemoteInstallerJob : IDescentCallback
    {
        private readonly IDescentQueryResult _result;
        private readonly IChangeTrackingSubSystem _tracker;
        private readonly Scanner _scanner;
        private readonly DeploymentTarget _target;

        public RemoteInstallerJob(IDescentQueryResult result, IChangeTrackingSubSystem tracker, Scanner scanner, DeploymentTarget target)
        {
            _result = result;
            _tracker = tracker;
            _scanner = scanner;
            _target = target;
        }

        public void Completed(DescentStatus status, int win32Error, string errorString)
        {
            ResourceText description, suggestion;
            _scanner.GetDescriptionAndSuggestionByStatus(status, out description, out suggestion);
            FormattedText shortMessage;
            var message = _scanner.GetDescentStatusInformation(description, status, win32Error, errorString, out shortMessage);
            _tracker.NotifyChanged(new ChangesTrackingItem(ChangeType.Modified, new DescentProgressItem
            {
                OperationUid = _result.OperationUid,
                TargetUid = _target.Uid,
                Percentage = 100,
                Status = status,
                Message = message,
                ShortMessage = shortMessage
            }), false);
        }
    }
}
