/*
 * Carries an array of directory items and an optional exception, null by default, to event
 * handlers; both are set at construction.
 */
using System;
using BRILERO.Application.Models;

namespace BRILERO.Application.Services
{
    public class GetWorkgroupEventArgs : DomainEventArgs
    {
        public DirectoryItem[] Items { get; private set; }
        public GetWorkgroupEventArgs(DirectoryItem[] items, Exception error = null)
        {
            Items = items;
            Exception = error;
        }
    }
}
