/*
 * Exposes Environment.Is64BitOperatingSystem through the IEnvironmentHelper interface.
 */
using System;

namespace BRILERO.Core.Helper
{
    public class EnvironmentHelper : IEnvironmentHelper
    {
        public bool Is64BitOperatingSystem()
	    {
		    return Environment.Is64BitOperatingSystem;
	    }
    }
}
