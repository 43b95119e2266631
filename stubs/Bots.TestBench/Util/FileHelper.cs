// Stand-in for Bots.TestBench.Util.IO.FileHelper.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Bots.TestBench.Util.IO
{
    /// <summary>
    /// File helpers.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// The files of dir matching pattern, in name order; empty when dir does not exist.
        /// </summary>
        public static List<string> GetFiles(string dir, string pattern)
        {
            if (!Directory.Exists(dir))
            {
                return new List<string>();
            }
            return Directory.GetFiles(dir, pattern).OrderBy(f => f, StringComparer.Ordinal).ToList();
        }
    }
}
