/*
 * Checks whether a file exists via File.Exists, which returns false rather than throwing for null
 * or invalid paths.
 */
using System.IO;

namespace BRILERO.Core
{
    public class FileHelper : IFileHelper
    {
        #region Public methods
        
        public bool IsFileExists(string filePath)
        {
            return File.Exists(filePath);
        }
        #endregion
    }
}
