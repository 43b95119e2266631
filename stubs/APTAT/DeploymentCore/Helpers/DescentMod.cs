// Stand-in for APTAT.DeploymentCore.Descent.Helpers.DescentMod: one deployment thread per target.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using APTAT.DeploymentCore.Descent.Exceptions;

namespace APTAT.DeploymentCore.Descent.Helpers
{
    /// <summary>
    /// Per target: connect, copy the agent and package, run the action, hand the result to the
    /// target's callback. Any failure ends the job with a status.
    /// </summary>
    public abstract class DescentMod
    {
        private readonly List<DescentHelper> _helpers = new List<DescentHelper>();

        protected DescentMod(TaskFactory taskFactory, IChangeTrackingSubSystem tracker)
        {
            TaskFactory = taskFactory;
            Tracker = tracker;
            ParamsByUid = new ConcurrentDictionary<Guid, InstallAgentThreadParams>();
        }

        public TaskFactory TaskFactory { get; private set; }

        public IChangeTrackingSubSystem Tracker { get; private set; }

        public IDictionary<Guid, InstallAgentThreadParams> ParamsByUid { get; private set; }

        protected abstract DescentHelper CreateDescentHelper(InstallAgentThreadParams tp);

        protected virtual void DescentHelperBeforeRelease(DescentHelper dh)
        {
        }

        protected abstract void ExecuteAction(DescentHelper dh, InstallAgentThreadParams tp);

        /// <summary>
        /// Hands the agent's final status to the callback.
        /// </summary>
        protected virtual void ProcessResults(InstallAgentThreadParams tp, DescentHelper dh)
        {
            tp.DescentCallback.Completed(dh.Response.Status, dh.Response.Win32Error, dh.Response.ErrorString);
        }

        protected virtual void NotifyProgressChanged(Guid operationUid, string hostName, Guid computerUid, ResourceText resourceMessage, int percentage, bool checkCancellation = true)
        {
            if (checkCancellation && TaskFactory.CancellationToken.IsCancellationRequested)
            {
                throw new OperationCanceledException();
            }
            Tracker.NotifyChanged(new ChangesTrackingItem(ChangeType.Modified, new DescentProgressItem
            {
                OperationUid = operationUid,
                TargetUid = computerUid,
                Percentage = percentage,
                Message = new FormattedText(resourceMessage)
            }), false);
        }

        protected void StartDeploymentThread(InstallAgentThreadParams tp)
        {
            ParamsByUid[tp.AgentIdentity] = tp;
            new Thread(RunDeploymentThread) { IsBackground = true }.Start(tp);
        }

        /// <summary>
        /// The steps of one target's job.
        /// </summary>
        protected virtual void DeploymentThread(object obj)
        {
            var tp = (InstallAgentThreadParams)obj;
            var dh = CreateDescentHelper(tp);
            lock (_helpers)
            {
                _helpers.Add(dh);
            }
            try
            {
                var is64 = dh.Connect();
                dh.PrepareAction(is64);
                ExecuteAction(dh, tp);
                ProcessResults(tp, dh);
            }
            finally
            {
                DescentHelperBeforeRelease(dh);
                dh.Dispose();
                lock (_helpers)
                {
                    _helpers.Remove(dh);
                }
            }
        }

        private void RunDeploymentThread(object obj)
        {
            var tp = (InstallAgentThreadParams)obj;
            try
            {
                DeploymentThread(obj);
            }
            catch (DescentException e)
            {
                tp.DescentCallback.Completed(e.Status, e.Win32Error, e.Message);
            }
            catch (Exception e) when (e is ScanCanceledException || e is OperationCanceledException)
            {
                tp.DescentCallback.Completed(DescentStatus.ScanAbortedByUser, 0, null);
            }
            catch (FileNotFoundException)
            {
                tp.DescentCallback.Completed(DescentStatus.DescentError, 2, null);
            }
            catch (IOException e)
            {
                tp.DescentCallback.Completed(DescentStatus.RemoteStatusFileNotFound, 0, e.Message);
            }
            catch (Exception e)
            {
                tp.DescentCallback.Completed(DescentStatus.DescentError, e.HResult, e.Message);
            }
        }

        /// <summary>
        /// Ends the agents of jobs still running.
        /// </summary>
        public void Release()
        {
            lock (_helpers)
            {
                foreach (var dh in _helpers)
                {
                    dh.Dispose();
                }
            }
        }
    }
}
