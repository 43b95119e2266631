/*
 * Holds enumerated workgroup names with an optional exception. Workgroups can be set only through
 * the constructor.
 */
using System;

namespace BRILERO.Application.Services
{
    public class EnumerateWorkgroupsResponse : DomainEventArgs
    {
        public EnumerateWorkgroupsResponse(string[] workgroups, Exception exception = null)
        {
            Workgroups = workgroups;
            Exception = exception;
        }

        public string[] Workgroups { get; }
    }
}
