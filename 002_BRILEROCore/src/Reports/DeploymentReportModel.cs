/*
 * Summarizes one group of scan details for a report. The details are copied into a list once, and
 * each counter property counts the matching entries again on every read, either by system family
 * or by deployment status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using APTAT.DeploymentCore;

namespace BRILERO.Core.Reports
{
    public class DeploymentReportModel : IDeploymentReportModel
    {
        public DeploymentReportModel(IEnumerable<IDetailsOfScan> details)
        {
            // ToList takes a snapshot, so later changes to the source sequence don't reach the
            // counters, and a null sequence throws here.
            Details = details.ToList();
        }

        public IEnumerable<IDetailsOfScan> Details { get; private set; }

        public int FoundDevices
        {
            get { return Details.Count(); }
        }

        public int WindowsEndpoints
        {
            get { return Details.Count(i => i.SystemFamilyKind == SystemFamilyKind.Windows); }
        }

        public int LinuxEndpoints
        {
            get { return Details.Count(i => i.SystemFamilyKind == SystemFamilyKind.Linux); }
        }

        public int MacEndpoints
        {
            get { return Details.Count(i => i.SystemFamilyKind == SystemFamilyKind.Mac); }
        }

        public int OthersDevices
        {
            // Only Unknown counts here. A family value outside the four tested ones is included in
            // FoundDevices but in none of the family counters.
            get { return Details.Count(i => i.SystemFamilyKind == SystemFamilyKind.Unknown); }
        }

        public int SuccessfulDeployments
        {
            get { return Details.Count(d => d.DeploymentStatus == DeploymentStatus.Succeded); }
        }

        public int FailedDeployments
        {
            get { return Details.Count(d => d.DeploymentStatus == DeploymentStatus.Failed); }
        }

        public int SkippedDeployments
        {
            get { return Details.Count(d => d.DeploymentStatus == DeploymentStatus.Skipped); }
        }

        public int StoppedDeployments
        {
            get { return Details.Count(d => d.DeploymentStatus == DeploymentStatus.Stopped); }
        }
    }
}
