/*
 * Wraps the deployment items found by an IP lookup and an optional error. Items is stored as
 * passed, and no check stops it from being null.
 */
using BRILERO.Application.Models;
using System;

namespace BRILERO.Application.Services
{
    public class GetByIpAddressEventArgs : DomainEventArgs
    {
        public DeploymentItem[] Items { get; private set; }

        public GetByIpAddressEventArgs(DeploymentItem[] items, Exception error = null)
        {
            Items = items;
            Exception = error;
        }
    }
}
