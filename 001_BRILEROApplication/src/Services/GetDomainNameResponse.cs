/*
 * Carries a resolved domain name and an exception. The exception argument has no default, so
 * callers must pass it even when it is null.
 */
using System;

namespace BRILERO.Application.Services
{
    public class GetDomainNameResponse : DomainEventArgs
    {
        public GetDomainNameResponse(string name, Exception exception)
        {
            Name = name;
            Exception = exception;
        }

        public string Name { get; }
    }
}
