/*
 * Carries the deployment items found by IP address, by workgroup and by domain, each as its own
 * array, plus an optional error inherited from DomainEventArgs.
 */
using System;
using BRILERO.Application.Models;

namespace BRILERO.Application.Services
{
    public class AggregatedDeploymentItemsResolvedEventArgs : DomainEventArgs
    {
        public DeploymentItem[] ItemsByIp { get; set; }
        public DeploymentItem[] ItemsByWorkgroup { get; set; }
        public DeploymentItem[] ItemsByDomain { get; set; }

        /// <summary>
        /// The parameters come in IP, domain, workgroup order, unlike the properties. Each argument
        /// is assigned to its property by name.
        /// </summary>
        public AggregatedDeploymentItemsResolvedEventArgs(DeploymentItem[] itemsByIp,
            DeploymentItem[] itemsByDomain,
            DeploymentItem[] itemsByWorkgroup,
            Exception error = null)
        {
            ItemsByIp = itemsByIp;
            ItemsByWorkgroup = itemsByWorkgroup;
            ItemsByDomain = itemsByDomain;
            Exception = error;
        }

        /// <summary>
        /// This form starts all three arrays empty rather than null, so readers can enumerate them
        /// at once.
        /// </summary>
        public AggregatedDeploymentItemsResolvedEventArgs()
        {
            ItemsByIp = new DeploymentItem[0];
            ItemsByWorkgroup = new DeploymentItem[0];
            ItemsByDomain = new DeploymentItem[0];
        }

        /// <summary>
        /// This form sets only the error and leaves all three arrays null.
        /// </summary>
        public AggregatedDeploymentItemsResolvedEventArgs(Exception error)
        {
            Exception = error;
        }
    }
}
