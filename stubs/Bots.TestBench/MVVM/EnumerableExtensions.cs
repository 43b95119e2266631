// Stand-in for Bots.TestBench.MVVM.Core's enumerable extensions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bots.TestBench.MVVM.Core.Extensions
{
    /// <summary>
    /// Extensions of sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs action on each item of a snapshot of source.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source.ToList())
            {
                action(item);
            }
        }
    }
}
