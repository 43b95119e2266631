using System.Linq;
using APTAT.Common;

namespace BRILERO.Application.Models
{
    /// <summary>
    /// A results group: the computers found by one discovery source and the group's status.
    /// </summary>
    public class DiscoveryTargetWrapper : DomainObject
    {
        #region Fields

        private string _value;
        private bool _inProgress;
        private bool _stopping;
        private bool _succeded;

        #endregion

        #region Properties

        public DiscoveryTargetType Type { get; set; }

        /// <summary>
        /// Null when the source resolved no computer.
        /// </summary>
        public DeploymentItem[] Items { get; set; }

        public string Value
        {
            get { return _value; }
            set { _value = value; RaisePropertyChanged("Value"); }
        }

        public bool InProgress
        {
            get { return _inProgress; }
            set { _inProgress = value; RaisePropertyChanged("InProgress"); }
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

        /// <summary>
        /// True when any computer of the group failed.
        /// </summary>
        public bool Failed
        {
            get { return Items != null && Items.Any(i => i.Failed); }
        }

        #endregion
    }
}
