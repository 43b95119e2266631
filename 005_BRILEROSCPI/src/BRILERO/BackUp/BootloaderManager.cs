/*
 * Copies recovery files from a Bootloader folder under the startup path to the flash disk and the
 * SD card on a background thread, copying each group only when its marker file is missing.
 * CopyDirectory is a separate recursive tree copy that skips entries that fail.
 */
using System;
using System.IO;
using BRILERO.BackUp;
using System.Threading;
using SelreFen.OS;
using BRILERO;
namespace BRILERO.BackUp
{
    public class BootloaderManager
    {
        private static string ProgramPath = "\\FlashDisk\\BRILERO\\";
        private static string BootloaderPath = "\\FlashDisk\\BRILERO\\boot_serialport_recovery.exe";
        private static string AutorunPath = "\\SD Card\\AutoRun\\RecoverMonitor.exe";
        private static string SDCardBootloaderPath = "\\SD Card\\BackUp\\Recovery\\boot_serialport_recovery.exe";

        // Each list ends with its group's marker file, so a group whose copy failed part way is
        // copied again on the next check.
        private static string[] BootloaderList = { "Bootloader.exe", "Bootloader.exe", "boot_serialport_recovery.exe" };
        private static string[] AutoRunList = { "AutoRun\\RecoveryMonitor.Config", "AutoRun\\RecoverMonitor.exe" };
        private static string[] SDCardBootloaderList = { "BackUp\\Recovery\\Recovery.config", "BackUp\\Recovery\\boot_serialport_recovery.exe" };

        /// <summary>
        /// Returns at once. The copying runs on its own thread, so callers cannot tell when it has
        /// finished. A single catch covers all three groups, so the first exception abandons every
        /// group after it.
        /// </summary>
        public static void Check()
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    // If this source folder is absent, nothing is copied at all.
                    string bootlaoderpath = Utility.StartupPath + "\\Bootloader\\";
                    if (Directory.Exists(bootlaoderpath))
                    {

                        if (!File.Exists(BootloaderPath))
                        {
                            foreach (string str in BootloaderList)
                            {
                                // The destination folder is not created here. If it is missing,
                                // File.Copy throws and the outer catch skips the SD card groups.
                                // Overwriting replaces files left by an earlier partial copy.
                                File.Copy(bootlaoderpath + str, ProgramPath + str, true);
                            }
                        }

                        if (!File.Exists(AutorunPath))
                        {
                            foreach (string str in AutoRunList)
                            {
                                // SD card entries carry subfolders, such as AutoRun\ or
                                // BackUp\Recovery\, so the parent folder is created before copying
                                // into it.
                                FileInfo info = new FileInfo(@"\SD Card\" + str);
                                if (!info.Directory.Exists)
                                {
                                    info.Directory.Create();
                                }
                                File.Copy(bootlaoderpath + str, @"\SD Card\" + str, true);
                            }
                        }
                        // Checked independently of the AutoRun group, so either SD card group can
                        // be restored alone.
                        if (!File.Exists(SDCardBootloaderPath))
                        {
                            foreach (string str in SDCardBootloaderList)
                            {
                                FileInfo info = new FileInfo(@"\SD Card\" + str);
                                if (!info.Directory.Exists)
                                {
                                    info.Directory.Create();
                                }
                                File.Copy(bootlaoderpath + str, @"\SD Card\" + str, true);
                            }
                        }
                    }
                }
                catch { }
            });
            // As a background thread it does not keep the process alive at exit, and an unfinished
            // copy is simply cut off.
            thread.IsBackground = true;
            thread.Priority = ThreadPriority.AboveNormal;
            thread.Start();
        }



        /// <summary>
        /// Copies files into destPath and recurses into each subfolder after creating it. For
        /// example, a source holding x.txt and folder B yields destPath\x.txt, then destPath\B,
        /// then B's contents. The top-level destPath must already exist. Each entry has its own
        /// catch, so one failed entry does not stop its siblings.
        /// </summary>
        public static void CopyDirectory(string sourcePath,string destPath)
        {
            DirectoryInfo dir = new DirectoryInfo(sourcePath);
            FileSystemInfo[] fileList = dir.GetFileSystemInfos();
            foreach (FileSystemInfo file in fileList)
            {
                try
                {
                    if (file is DirectoryInfo)
                    {
                        if (!Directory.Exists(destPath + "\\" + file.Name))
                        {
                            Directory.CreateDirectory(destPath + "\\" + file.Name);
                        }
                        CopyDirectory(file.FullName, destPath + "\\" + file.Name);
                    }
                    else
                    {
                        File.Copy(file.FullName, destPath + "\\" + file.Name, true);
                    }
                }
                catch (Exception) { }
            }

        }
    }
}
