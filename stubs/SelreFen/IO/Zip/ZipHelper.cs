// Stands in for SelreFen.IO.Zip.ZipHelper of the SelreFen framework, on DotNetZip: extracts a
// (password) zip package into a folder.
using System;
using System.IO;
using Ionic.Zip;
using SelreFen.IO.Profile;

namespace SelreFen.IO.Zip
{
    /// <summary>
    /// Extracts zip packages.
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// Raised after each extracted entry with the percent done.
        /// </summary>
        public event UpdateProgressEventHandler UpdateProgressEvent;

        /// <summary>
        /// Extracts every entry of the package into the folder, overwriting; false when the package is
        /// missing or broken or the password is wrong.
        /// </summary>
        public bool Extract(string zipFile, string password, string destination)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(iProfile.MapPath(zipFile)))
                {
                    zip.Password = string.IsNullOrEmpty(password) ? null : password;
                    int done = 0;
                    foreach (ZipEntry entry in zip)
                    {
                        entry.Extract(iProfile.MapPath(destination), ExtractExistingFileAction.OverwriteSilently);
                        UpdateProgressEventHandler handler = UpdateProgressEvent;
                        if (handler != null)
                            handler(++done * 100 / zip.Count);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Extracts the package into the folder, reporting progress through UpdateProgressEvent.
        /// </summary>
        public void UnZipFile(string zipFile, string destination, string password)
        {
            Extract(zipFile, password, destination);
        }
    }
}
