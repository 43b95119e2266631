using System;
using APTAT.DeploymentCore;

namespace BRILERO.Application.Models
{
    /// <summary>
    /// The deployment state of one computer as a poll returns it.
    /// </summary>
    public class ComputerDescentResultModel
    {
        public Guid TargetUid { get; set; }

        /// <summary>
        /// Time of the last change; polls ask for changes after the newest one seen.
        /// </summary>
        public TimeSpan ModifiedTime { get; set; }

        public IComputer Computer { get; set; }

        public string PackageName { get; set; }

        public bool? Is64 { get; set; }

        public double Percentage { get; set; }

        /// <summary>
        /// Status text; ToString renders it.
        /// </summary>
        public object ShortStatusMessage { get; set; }

        public bool Completed { get; set; }

        public bool Succeeded { get; set; }
    }
}
