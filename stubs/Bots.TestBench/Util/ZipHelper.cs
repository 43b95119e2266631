// Stand-in for Bots.TestBench.Util.IO.Zip.ZipHelper (password zip, over DotNetZip).
using System;
using Ionic.Zip;

namespace Bots.TestBench.Util.IO.Zip
{
    /// <summary>
    /// Extracts password zip files.
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// Extracts zip into dest with the password; false when it fails.
        /// </summary>
        public bool Extract(string zip, string password, string dest)
        {
            try
            {
                using (ZipFile file = ZipFile.Read(zip))
                {
                    file.Password = password;
                    file.ExtractAll(dest, ExtractExistingFileAction.OverwriteSilently);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
