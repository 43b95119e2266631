/*
 * Returns deployment items grouped by the DeploymentItemSource they came from, one array per key,
 * with an optional error. The dictionary reference is stored as passed, without being copied.
 */
using System;
using System.Collections.Generic;
using BRILERO.Application.Models;

namespace BRILERO.Application.Services
{
    public class GetByMixedConditionCompletedEventArgs : DomainEventArgs
    {
        public Dictionary<DeploymentItemSource, DeploymentItem[]> Items { get; private set; }

        public GetByMixedConditionCompletedEventArgs(Dictionary<DeploymentItemSource, DeploymentItem[]> items,
            Exception error = null)
        {
            Items = items;
            Exception = error;
        }
    }
}
