/*
 * Reports the operation GUID of a started deployment. The parameterless form leaves it as
 * Guid.Empty.
 */
using System;

namespace BRILERO.Application.Services
{
    public class DeploymentStartedEventArgs : DomainEventArgs
    {
        public DeploymentStartedEventArgs(Guid operationUid)
        {
            OperationUid = operationUid;
        }

        public DeploymentStartedEventArgs() { }

        public Guid OperationUid { get; private set; }
    }
}
