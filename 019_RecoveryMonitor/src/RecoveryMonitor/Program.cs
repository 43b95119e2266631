/*
 * Runs in one of two modes, chosen by its arguments. With at least three arguments, the first
 * ending in "OS", it records an update job in RecoveryMonitorConfig and reboots: the image file,
 * the current kernel version, VID/PID, a program to launch and a retry count of 2. Otherwise,
 * while that job is pending, UpdateSystem flashes the image and reboots until the kernel version
 * changes or the retries run out. Then it launches the recorded program once, waits, and scans the
 * process list. If no app or boot process is found, it starts the recovery program.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using SelreFen.IO.Profile;

namespace RecoveryMonitor
{
  internal class Program
  {
    private const int MAX_PATH = 260;
    /// <summary>
    /// These two values sum to 1073741826, the flag that CheckAppNormal and KillApp pass to
    /// CreateToolhelp32Snapshot.
    /// </summary>
    private const int TH32CS_SNAPPROCESS = 2;
    private const int TH32CS_SNAPNOHEAPS = 1073741824;
    private const int INVALID_HANDLE_VALUE = -1;

    /// <summary>
    /// Every exception is swallowed, so a failure before the process check ends the run without
    /// starting the recovery program.
    /// </summary>
    private static void Main(string[] args)
    {
      try
      {
        // EndsWith is case-sensitive: "xOS" selects setup, but "xos" falls through to the normal
        // run.
        if (args != null && args.Length >= 3 && args[0].EndsWith("OS"))
        {
          Program.initSystemConfig(args[1], args[2]);
        }
        else
        {
          if (RecoveryMonitorConfig.IsSystemUpdate)
            Program.UpdateSystem();
          Program.RunApp();
          // Gives the program started by RunApp CheckWaitTime milliseconds to appear in the
          // process list before it is checked.
          System.Threading.Thread.Sleep(RecoveryMonitorConfig.CheckWaitTime);
          if (!Program.CheckAppNormal(RecoveryMonitorConfig.AppName, RecoveryMonitorConfig.BootName))
          {
            ProcessStartInfo RecoveryInfo = new ProcessStartInfo();
            RecoveryInfo.FileName = RecoveryMonitorConfig.RecoveryPath;
            Process.Start(RecoveryInfo);
          }
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// IsSystemUpdate is set before anything can fail, so the next start enters UpdateSystem even
    /// if the file or registry lookup throws; VID/PID, autoPath and the retry count are stored
    /// regardless.
    /// </summary>
    private static void initSystemConfig(string fileName, string autoPath)
    {
      RecoveryMonitorConfig.IsSystemUpdate = true;
      try
      {
        System.IO.DirectoryInfo zipDir = new System.IO.DirectoryInfo("\\SD Card\\ZipPath");
        System.IO.FileInfo[] binFiles = null;
        // A name of one character or blank falls back to the "*.bin" pattern; only the first match
        // is kept.
        if (fileName.Trim().Length > 1)
        {
          binFiles = zipDir.GetFiles(fileName);
        }
        else
        {
          binFiles = zipDir.GetFiles("*.bin");
        }
        char[] chArray;
        if (binFiles != null && binFiles.Length >= 1)
          RecoveryMonitorConfig.BinPath = binFiles[0].FullName;
        chArray = new char[1]{'V'};
        // Keeps the text after the first 'V': "XV5.0" gives "5.0". A value with no 'V' throws
        // inside the try and leaves SystemVersion unchanged.
        RecoveryMonitorConfig.SystemVersion = Registry.GetValue("HKEY_LOCAL_MACHINE\\Ident", "KernelVersion", "").ToString().Split(chArray)[1];
      }
      catch
      {
      }
      ushort vid;
      ushort pid;
      PlatformHelper.GetVIDPID(out vid, out pid);
      RecoveryMonitorConfig.VendorId = vid;
      RecoveryMonitorConfig.ProductId = pid;
      RecoveryMonitorConfig.AutoRunPath = autoPath;
      // Caps the flashing attempts made by UpdateSystem at two.
      RecoveryMonitorConfig.RebootCount = 2;
      PlatformHelper.ReBoot();
    }

    private static void UpdateSystem()
    {
      System.Threading.Thread.Sleep(5000);
      try
      {
        char[] chArray = new char[1] { 'V' };
        string str = Registry.GetValue("HKEY_LOCAL_MACHINE\\Ident", "KernelVersion", "").ToString().Split(chArray)[1];
        // An empty or malformed SystemVersion throws here, which skips flashing and goes to RunApp
        // and then cleanup.
        Version version1 = new Version(RecoveryMonitorConfig.SystemVersion);
        Version version2 = new Version(str);
        // Flashing repeats only while the running kernel still matches the recorded version and
        // attempts remain, for example count 2 then 1. A changed version or a zero count goes
        // straight to cleanup.
        if (version2 == version1 && RecoveryMonitorConfig.RebootCount > 0)
        {
          if (Program.CheckAppNormal(RecoveryMonitorConfig.AppName, RecoveryMonitorConfig.BootName))
          {
            PlatformHelper.ClearRegistry();
            PlatformHelper.SetVIDPID(RecoveryMonitorConfig.VendorId, RecoveryMonitorConfig.ProductId);
            PlatformHelper.Reboot(500U);
          }
          // Every attempt counts, whether or not flashing reports success.
          PlatformHelper.UpdateSystem(RecoveryMonitorConfig.BinPath);
          --RecoveryMonitorConfig.RebootCount;
          PlatformHelper.ReBoot();
        }
      }
      catch (Exception)
      {
        Program.RunApp();
      }
      // Clearing the flag and BinPath makes the next start skip UpdateSystem.
      PlatformHelper.ClearRegistry();
      RecoveryMonitorConfig.IsSystemUpdate = false;
      RecoveryMonitorConfig.BinPath = "";
      PlatformHelper.Reboot(500U);
    }

    private static void RunApp()
    {
      // AutoRunPath is emptied before the launch, so each stored path starts at most once.
      if (string.IsNullOrEmpty(RecoveryMonitorConfig.AutoRunPath)) return;
      PlatformHelper.SetVIDPID(RecoveryMonitorConfig.VendorId, RecoveryMonitorConfig.ProductId);
      ProcessStartInfo ProcInfo = new ProcessStartInfo();
      ProcInfo.FileName = RecoveryMonitorConfig.AutoRunPath;
      RecoveryMonitorConfig.AutoRunPath = "";
      Process.Start(ProcInfo);
    }

    public static bool CheckAppNormal(string appName, string bootName)
    {
      // Matches are case-insensitive substrings of the module path: appName "app" matches
      // "\\Windows\\MyApp.exe". A failed snapshot returns false.
      IntPtr snapshot = Native.CreateToolhelp32Snapshot(1073741826U, 0U);
      bool flag = false;
      if (snapshot == new IntPtr(INVALID_HANDLE_VALUE))
        return flag;
      try
      {
        Native.PROCESSENTRY entry = new Native.PROCESSENTRY();
        // dwSize must be set before Process32First reads the entry.
        entry.dwSize = (uint) Marshal.SizeOf(entry);
        StringBuilder path = new StringBuilder(1024);
        for (int found = Native.Process32First(snapshot, ref entry); found == 1; found = Native.Process32Next(snapshot, ref entry))
        {
          IntPtr process = new IntPtr((int) entry.th32ProcessID);
          Native.GetModuleFileName(process, path, path.Capacity);
          if (path.ToString().ToLower().Contains(appName.ToLower()) || path.ToString().ToLower().Contains(bootName.ToLower()))
          {
            flag = true;
            break;
          }
        }
      }
      finally
      {
        // Runs on break and on exceptions, so the snapshot handle is always closed.
        Native.CloseToolhelp32Snapshot(snapshot);
      }
      return flag;
    }

    /// <summary>
    /// Uses the same matching as CheckAppNormal, but kills the first match and returns
    /// CEProcess.Kill's result. It returns false if the snapshot fails or nothing matches.
    /// </summary>
    public static bool KillApp(string appName, string bootName)
    {
      IntPtr snapshot = Native.CreateToolhelp32Snapshot(1073741826U, 0U);
      if (snapshot == new IntPtr(INVALID_HANDLE_VALUE))
        return false;
      try
      {
        Native.PROCESSENTRY entry = new Native.PROCESSENTRY();
        entry.dwSize = (uint) Marshal.SizeOf(entry);
        StringBuilder path = new StringBuilder(1024);
        for (int found = Native.Process32First(snapshot, ref entry); found == 1; found = Native.Process32Next(snapshot, ref entry))
        {
          IntPtr process = new IntPtr((int) entry.th32ProcessID);
          Native.GetModuleFileName(process, path, path.Capacity);
          if (path.ToString().ToLower().Contains(appName.ToLower()) || path.ToString().ToLower().Contains(bootName.ToLower()))
            return CEProcess.Kill(process);
        }
      }
      finally
      {
        Native.CloseToolhelp32Snapshot(snapshot);
      }
      return false;
    }
  }
}
