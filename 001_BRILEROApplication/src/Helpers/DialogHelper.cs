/*
 * Shows a single-file open dialog through one shared instance built by the static constructor. It
 * returns the chosen path and puts a readable file size in an out parameter.
 */
using Microsoft.Win32;
using System;
using System.IO;

namespace BRILERO.Application.Helpers
{
    public class DialogHelper
    {
        private DialogHelper() { }

        public static DialogHelper Instance { get; private set; }


        static DialogHelper()
        {
            Instance = new DialogHelper();
        }

        /// <summary>
        /// Returns null when the dialog is cancelled, and fileSize then stays "0 bytes".
        /// checkFileExists drives both the file-exists and path-exists checks.
        /// </summary>
        public string OpenFileDialog(string filter, out string fileSize, bool checkFileExists = true)
        {
            fileSize = "0 bytes";

            string path = null;

            var dialog = new OpenFileDialog
            {
                AddExtension = true,
                CheckFileExists = checkFileExists,
                CheckPathExists = checkFileExists,
                Filter = filter,
                Multiselect = false
            };

            if (dialog.ShowDialog() == true)
            {
                path = dialog.FileName;

                string[] sizes = { "bytes", "Kbytes", "Mbytes" };
                int order = 0;
                double size = new FileInfo(dialog.FileName).Length;

                // if fileSize >= 1Kb
                while (size >= 1024 && order + 1 < sizes.Length)
                {
                    order++;
                    // divide by 1Kb
                    size = size / 1024;
                }

                // set result filesize
                fileSize = String.Format("{0:0.##} {1}", size, sizes[order]);
            }

            return path;
        }
    }
}
