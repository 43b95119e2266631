// Stand-in: the change a job reports for its computer (progress, or the final status).
using System;

namespace APTAT.DeploymentCore.Descent
{
    public class DescentProgressItem
    {
        public Guid OperationUid { get; set; }

        public Guid TargetUid { get; set; }

        public int Percentage { get; set; }

        /// <summary>
        /// Set on the final change only.
        /// </summary>
        public DescentStatus? Status { get; set; }

        public FormattedText Message { get; set; }

        public FormattedText ShortMessage { get; set; }
    }
}
