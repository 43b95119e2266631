// Stand-in for APTAT.DeploymentCore.Descent.DescentResult.
using System;
using System.Collections.Generic;
using System.Linq;

namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// One result per computer; progress and completion changes update them.
    /// </summary>
    public class DescentResult : IDescentResult
    {
        public DescentResult(IEnumerable<IComputer> computers, IDevicesSourceDescription devicesSourceDescription, IComputerDescentResultFactory factory, DescentWatcherFactory watcherFactory)
        {
            OperationUid = Guid.NewGuid();
            var timeStampProvider = new TimeStampProvider();
            ResultsByUid = computers.ToDictionary(c => c.Uid, c => factory.CreateComputerDescentResult(c, OperationUid, timeStampProvider));
        }

        public Guid OperationUid { get; private set; }

        public IDictionary<Guid, IComputerDescentResultInternal> ResultsByUid { get; private set; }

        public bool Completed
        {
            get { lock (this) { return ResultsByUid.Values.All(r => r.Completed); } }
        }

        public IEnumerable<IComputerDescentResult> ComputerDescentResults
        {
            get { lock (this) { return ResultsByUid.Values.Cast<IComputerDescentResult>().ToArray(); } }
        }

        public IComputerDescentResult GetComputerDescentResultByTargetUid(Guid targetUid)
        {
            return ResultsByUid[targetUid];
        }

        /// <summary>
        /// Applies progress and completion items of this operation.
        /// </summary>
        public virtual void Changed(params IChangesTrackingItem[] items)
        {
            foreach (var item in items)
            {
                var progress = item.ChangedItem as DescentProgressItem;
                IComputerDescentResultInternal result;
                if (progress != null && progress.OperationUid == OperationUid && ResultsByUid.TryGetValue(progress.TargetUid, out result))
                {
                    if (progress.Status.HasValue)
                    {
                        result.Complete(progress.Status.Value, progress.Message, progress.ShortMessage);
                    }
                    else
                    {
                        result.SetProgress(progress.Percentage, progress.Message);
                    }
                }
            }
        }
    }
}
