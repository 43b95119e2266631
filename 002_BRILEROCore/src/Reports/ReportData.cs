/*
 * Aggregates the three discovery groups, by domain, IP range and workgroup, into one report data
 * object. The main constructor merges their details, keeps one entry per TargetUid, and computes
 * all device and status totals once from that merged set. The chart properties then turn those
 * totals into fixed-order category lists. The parameterless constructor yields empty groups and
 * leaves every total at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using APTAT.Common;
using APTAT.DeploymentCore;

namespace BRILERO.Core.Reports
{
    public class ReportData : IReportData
    {
        private readonly IDetailsOfScan[] _allItems;

        public ReportData()
        {
            DeploymentByDomain = new DeploymentReportModel(new List<DetailsOfScan>());
            DeploymentByIPRange = new DeploymentReportModel(new List<DetailsOfScan>());
            DeploymentByWorkgroup = new DeploymentReportModel(new List<DetailsOfScan>());
            _allItems = new DetailsOfScan[0];
        }

        public ChartData[] ChartDataByOS
        {
            get
            {
                // A new array is built on each read. A zero total becomes a null Count, so a
                // category with no devices carries no number.
                return new[]
                {
                    new ChartData {Name = "Windows", Count = WindowsEndpoints == 0 ? (int?) null : WindowsEndpoints},
                    new ChartData {Name = "Mac", Count = MacEndpoints == 0 ? (int?) null : MacEndpoints},
                    new ChartData {Name = "Linux", Count = LinuxEndpoints == 0 ? (int?) null : LinuxEndpoints},
                    new ChartData {Name = "Others", Count = OthersDevices == 0 ? (int?) null : OthersDevices}
                };
            }
        }

        public ChartData[] ChartDataByStatus
        {
            get
            {
                // Status categories always appear in the order Successful, Stopped, Skipped,
                // Failed, with zero mapped to null as in ChartDataByOS.
                return new[]
                {
                    new ChartData
                    {
                        Name = "Successful",
                        Count = SuccessfulDeployments == 0 ? (int?) null : SuccessfulDeployments
                    },
                    new ChartData
                    {
                        Name = "Stopped",
                        Count = StoppedDeployments == 0 ? (int?) null : StoppedDeployments
                    },
                    new ChartData
                    {
                        Name = "Skipped",
                        Count = SkippedDeployments == 0 ? (int?)null : SkippedDeployments
                    },
                    new ChartData
                    {
                        Name = "Failed",
                        Count = FailedDeployments == 0 ? (int?)null : FailedDeployments
                    }
                };
            }
        }

        public TimeSpan ScanTime { get; set; }

        /// <summary>
        /// The totals have no setters and are fixed in the constructor, unlike
        /// DeploymentReportModel, whose counters recount on every read.
        /// </summary>
        public int FoundDevices { get; }

        public int WindowsEndpoints { get; }

        public int LinuxEndpoints { get; }

        public int MacEndpoints { get; }

        public int OthersDevices { get; }

        public int StoppedDeployments { get; }

        public int SuccessfulDeployments { get; }

        public int FailedDeployments { get; }

        public int SkippedDeployments { get; }

        public IDeploymentReportModel DeploymentByDomain { get; private set; }

        public IDeploymentReportModel DeploymentByIPRange { get; private set; }

        public IDeploymentReportModel DeploymentByWorkgroup { get; private set; }

        public string OperationUid { get; set; }

        /// <summary>
        /// The parameter order is workgroup, IP range, domain, which differs from the merge order
        /// below. A null group throws when its Details is read.
        /// </summary>
        public ReportData(IDeploymentReportModel deploymentByWorkgroup, IDeploymentReportModel deploymentByIPRange,
            IDeploymentReportModel deploymentByDomain)
        {
            DeploymentByDomain = deploymentByDomain;
            DeploymentByIPRange = deploymentByIPRange;
            DeploymentByWorkgroup = deploymentByWorkgroup;

            // A device found through several groups counts only once. For example, with domain
            // entries A and B and IP range entries B and C, where both B entries share a
            // TargetUid, FoundDevices is 3, while the two groups' own FoundDevices sum to 4.
            _allItems = (DeploymentByDomain.Details.Union(DeploymentByIPRange.Details).
                Union(DeploymentByWorkgroup.Details)).DistinctBy(i => i.TargetUid).ToArray();
            FoundDevices = (from i in _allItems select i).Count();

            // Each family total counts only its exact SystemFamilyKind, so the totals sum to
            // FoundDevices only when every entry has one of the four tested families.
            WindowsEndpoints = (from i in _allItems where i.SystemFamilyKind == SystemFamilyKind.Windows select i).Count();
            OthersDevices = (from i in _allItems
                where i.SystemFamilyKind == SystemFamilyKind.Unknown
                select i).Count();
            MacEndpoints = (from i in _allItems where i.SystemFamilyKind == SystemFamilyKind.Mac select i).Count();
            LinuxEndpoints = (from i in _allItems where i.SystemFamilyKind == SystemFamilyKind.Linux select i).Count();

            SkippedDeployments = (from d in _allItems
                                    where d.DeploymentStatus == DeploymentStatus.Skipped
                                    select d).Count();
            StoppedDeployments = (from d in _allItems
                where d.DeploymentStatus == DeploymentStatus.Stopped
                select d).Count();
            FailedDeployments = (from d in _allItems
                where d.DeploymentStatus == DeploymentStatus.Failed
                select d).Count();
            SuccessfulDeployments = (from d in _allItems
                where d.DeploymentStatus == DeploymentStatus.Succeded
                select d).Count();
        }
    }
}
