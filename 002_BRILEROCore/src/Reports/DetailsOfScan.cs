/*
 * Holds one scanned device's row for a report, with identity defined only by TargetUid.
 */
using System;
using APTAT.DeploymentCore;

namespace BRILERO.Core.Reports
{
    public class DetailsOfScan : IEquatable<DetailsOfScan>, IDetailsOfScan
    {
        public string IP { get; set; }

        public string DeviceName { get; set; }

        public string OS { get; set; }

        public Guid TargetUid { get; set; }

        public SystemFamilyKind SystemFamilyKind { get; set; }

        public string Details { get; set; }

        public DeploymentStatus DeploymentStatus { get; set; }

        #region Overrides of Object
        /// <summary>
        /// Objects of different runtime types are never equal, even when they share a TargetUid, so
        /// a subclass instance doesn't equal a base one.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }
            DetailsOfScan a = obj as DetailsOfScan;
            return Equals(a);
        }

        public string PackageName { get; set; }

        public override int GetHashCode()
        {
            return TargetUid.GetHashCode();
        }
        #endregion

        #region IEquatable<DetailsOfScan> Members

        /// <summary>
        /// IP, name, status and the other fields are ignored. Two entries with the same TargetUid
        /// but different IP addresses compare equal, which matches GetHashCode.
        /// </summary>
        public bool Equals(DetailsOfScan other)
        {
            if (other == null)
            {
                return false;
            }
            return TargetUid == other.TargetUid;
        }
        #endregion
    }
}
