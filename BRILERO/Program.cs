using System;

namespace BRILERO
{
    /// <summary>
    /// The instrument's start. The main form and the start order come with the instrument's start issue.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
        }
    }
}
