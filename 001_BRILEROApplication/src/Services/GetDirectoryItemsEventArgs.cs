/*
 * Holds an array of directory items for event handlers and stores the optional error in the
 * inherited Exception property; it defaults to null.
 */
using System;
using BRILERO.Application.Models;

namespace BRILERO.Application.Services
{
    public class GetDirectoryItemsEventArgs : DomainEventArgs
    {
        public DirectoryItem[] Items { get; private set; }
        public GetDirectoryItemsEventArgs(DirectoryItem[] items, Exception error = null)
        {
            Items = items;
            Exception = error;
        }
    }
}
