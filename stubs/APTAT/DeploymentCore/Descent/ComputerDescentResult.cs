// Stand-in for APTAT.DeploymentCore.Descent.ComputerDescentResult.
using System;

namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// Result of one computer; every change takes a new time stamp.
    /// </summary>
    public class ComputerDescentResult : IComputerDescentResultInternal
    {
        private readonly ITimeStampProvider _timeStampProvider;

        public ComputerDescentResult(IComputer computer, Guid operationUid, ITimeStampProvider timeStampProvider)
        {
            Computer = computer;
            OperationUid = operationUid;
            _timeStampProvider = timeStampProvider;
            Modified = timeStampProvider.GetTimeStamp();
        }

        public IComputer Computer { get; private set; }

        public Guid OperationUid { get; private set; }

        public TimeSpan Modified { get; private set; }

        public int Percentage { get; private set; }

        public FormattedText ShortStatusMessage { get; private set; }

        public FormattedText StatusMessage { get; private set; }

        public DescentStatus? Status { get; private set; }

        public bool Completed { get; private set; }

        /// <summary>
        /// Success and the installer's success exit codes count as succeeded.
        /// </summary>
        public bool Succeeded
        {
            get
            {
                return Status == DescentStatus.Success
                    || Status == DescentStatus.InstallerSuccessExitCodeAsRestartRequired
                    || Status == DescentStatus.InstallerSuccessExitCodeAsThisVersionIsAlreadyInstalled;
            }
        }

        /// <summary>
        /// The architecture bits (PackageKindMask, AMD64Processor) are not the system: only the rest
        /// replaces the computer's system kind.
        /// </summary>
        public void SetSystemKind(SystemKind systemKind)
        {
            var system = systemKind & ~(SystemKind.PackageKindMask | SystemKind.AMD64Processor);
            if (system != SystemKind.Unknown)
            {
                Computer.SystemKind = system;
            }
            Modified = _timeStampProvider.GetTimeStamp();
        }

        public void SetProgress(int percentage, FormattedText message)
        {
            if (Completed)
            {
                return;
            }
            Percentage = percentage;
            ShortStatusMessage = StatusMessage = message;
            Modified = _timeStampProvider.GetTimeStamp();
        }

        public void Complete(DescentStatus status, FormattedText message, FormattedText shortMessage)
        {
            Status = status;
            StatusMessage = message;
            ShortStatusMessage = shortMessage;
            Percentage = 100;
            Completed = true;
            Modified = _timeStampProvider.GetTimeStamp();
        }
    }
}
