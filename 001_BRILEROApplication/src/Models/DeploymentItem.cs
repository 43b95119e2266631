using System;
using APTAT.Common;
using APTAT.DeploymentCore;
using BRILERO.Application.Extensions;
using BRILERO.Core.Reports;

namespace BRILERO.Application.Models
{
    /// <summary>
    /// One computer to deploy to and its deployment state. TargetUid identifies the host, so the
    /// same computer found by several discovery sources has one TargetUid.
    /// </summary>
    public class DeploymentItem : DomainObject
    {
        #region Fields

        private string _name;
        private string _ip;
        private string _packageName;
        private string _value;
        private bool _isOnline;
        private bool _stopping;
        private bool _succeded;
        private bool _failed;
        private SystemKind? _systemKind;
        private bool? _is64;
        private double _percentage;

        #endregion

        #region Properties

        /// <summary>
        /// Host name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; RaisePropertyChanged("Name"); }
        }

        /// <summary>
        /// IPv4 address, empty when the name did not resolve.
        /// </summary>
        public string IP
        {
            get { return _ip; }
            set { _ip = value; RaisePropertyChanged("IP"); }
        }

        /// <summary>
        /// Operating system text from SystemKind and Is64.
        /// </summary>
        public string OS
        {
            get { return SystemKind.ToFormattedString(Is64); }
        }

        public Guid TargetUid { get; set; }

        public string PackageName
        {
            get { return _packageName; }
            set { _packageName = value; RaisePropertyChanged("PackageName"); }
        }

        /// <summary>
        /// Status text.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; RaisePropertyChanged("Value"); }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
            set { _isOnline = value; RaisePropertyChanged("IsOnline"); }
        }

        public bool Stopping
        {
            get { return _stopping; }
            set { _stopping = value; RaisePropertyChanged("Stopping"); }
        }

        public bool Succeded
        {
            get { return _succeded; }
            set { _succeded = value; RaisePropertyChanged("Succeded"); }
        }

        public bool Failed
        {
            get { return _failed; }
            set { _failed = value; RaisePropertyChanged("Failed"); }
        }

        public SystemKind? SystemKind
        {
            get { return _systemKind; }
            set { _systemKind = value; RaisePropertyChanged("SystemKind"); RaisePropertyChanged("OS"); }
        }

        public bool? Is64
        {
            get { return _is64; }
            set { _is64 = value; RaisePropertyChanged("Is64"); RaisePropertyChanged("OS"); }
        }

        public double Percentage
        {
            get { return _percentage; }
            set { _percentage = value; RaisePropertyChanged("Percentage"); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The report status: the outcome, Stopped when stopped, else Skipped (offline or not run).
        /// </summary>
        public DeploymentStatus CalculateDeploymentStatus()
        {
            if (Succeded)
            {
                return DeploymentStatus.Succeded;
            }
            if (Failed)
            {
                return DeploymentStatus.Failed;
            }
            return Stopping ? DeploymentStatus.Stopped : DeploymentStatus.Skipped;
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
