/*
 * Checks whether an executable at a given path can be launched by actually starting it.
 */
using System.Diagnostics;

namespace BRILERO.Core.Helper
{
    public class ProcessHelper : IProcessHelper
    {
        public bool IsProcessExist(string path)
        {
            bool isExist = true;
            Process nmapProcess = null;
            try
            {

                nmapProcess = new Process();
                nmapProcess.StartInfo.CreateNoWindow = true;
                nmapProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                nmapProcess.StartInfo.UseShellExecute = false;
                nmapProcess.StartInfo.RedirectStandardOutput = true;
                nmapProcess.StartInfo.FileName = path;
                nmapProcess.StartInfo.Arguments = "-sP";
                // Any exception during setup or Start, such as a missing file, is caught and
                // yields false.
                nmapProcess.Start();

            }
            catch
            {
                isExist = false;
            }
            finally
            {
                if (nmapProcess != null && isExist)
                {
                    // Close only releases the local Process object; the launched program is
                    // neither stopped nor awaited here.
                    nmapProcess.Close();
                }
            }
            return isExist;
        }
    }

}
