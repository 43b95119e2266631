// Stand-in for SelreFen.OS.Native, the framework's coredll calls. Each member is a managed
// replacement: drawing through GDI+, system figures from /proc and the file system, window calls
// on this process's own forms, and WM_COPYDATA between our own processes through IPC.WindowChannel.
// Calls that would change the host (reboot, locale) are recorded, never applied.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SelreFen.OS.IPC;

namespace SelreFen.OS
{
    /// <summary>
    /// Managed replacements of the native calls the instrument makes.
    /// </summary>
    public static class Native
    {
        #region Text format
        /// <summary>
        /// DrawText format flags (DT_*), with the values Windows gives them.
        /// </summary>
        [Flags]
        public enum TextFormatOption
        {
            DT_TOP = 0x0,
            DT_LEFT = 0x0,
            DT_CENTER = 0x1,
            DT_RIGHT = 0x2,
            DT_VCENTER = 0x4,
            DT_BOTTOM = 0x8,
            DT_WORDBREAK = 0x10,
            DT_SINGLELINE = 0x20,
            DT_NOPREFIX = 0x800,
            DT_END_ELLIPSIS = 0x8000,
            DT_WORD_ELLIPSIS = 0x40000,
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public struct PAINTSTRUCT
        {
            public IntPtr hdc;
            public bool fErase;
            public RECT rcPaint;
        }

        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        #endregion

        #region Drawing
        /// <summary>
        /// Fills a rounded rectangle (corner ellipse rw x rh) and draws its outline.
        /// </summary>
        public static void RoundRect(Graphics g, DashStyle style, int penWidth, Color border, Color fill, Rectangle rect, int rw, int rh)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                int w = Math.Max(1, Math.Min(rw, rect.Width)), h = Math.Max(1, Math.Min(rh, rect.Height));
                Rectangle r = new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                path.AddArc(r.X, r.Y, w, h, 180, 90);
                path.AddArc(r.Right - w, r.Y, w, h, 270, 90);
                path.AddArc(r.Right - w, r.Bottom - h, w, h, 0, 90);
                path.AddArc(r.X, r.Bottom - h, w, h, 90, 90);
                path.CloseFigure();
                SmoothingMode old = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (SolidBrush brush = new SolidBrush(fill))
                    g.FillPath(brush, path);
                using (Pen pen = new Pen(border, penWidth))
                {
                    pen.DashStyle = style;
                    g.DrawPath(pen, path);
                }
                g.SmoothingMode = old;
            }
        }

        /// <summary>
        /// Draws text in a rectangle with DrawText's alignment and ellipsis flags.
        /// </summary>
        public static int DrawText(Graphics g, string text, Font font, Color color, Rectangle rect, int format)
        {
            TextFormatOption o = (TextFormatOption)format;
            using (StringFormat sf = new StringFormat())
            using (SolidBrush brush = new SolidBrush(color))
            {
                sf.Alignment = (o & TextFormatOption.DT_CENTER) != 0 ? StringAlignment.Center
                    : (o & TextFormatOption.DT_RIGHT) != 0 ? StringAlignment.Far : StringAlignment.Near;
                sf.LineAlignment = (o & TextFormatOption.DT_VCENTER) != 0 ? StringAlignment.Center
                    : (o & TextFormatOption.DT_BOTTOM) != 0 ? StringAlignment.Far : StringAlignment.Near;
                if ((o & (TextFormatOption.DT_END_ELLIPSIS | TextFormatOption.DT_WORD_ELLIPSIS)) != 0)
                    sf.Trimming = (o & TextFormatOption.DT_END_ELLIPSIS) != 0 ? StringTrimming.EllipsisCharacter : StringTrimming.EllipsisWord;
                if ((o & TextFormatOption.DT_WORDBREAK) == 0)
                    sf.FormatFlags |= StringFormatFlags.NoWrap;
                if ((o & TextFormatOption.DT_NOPREFIX) == 0)
                    sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                g.DrawString(text, font, brush, rect, sf);
                return (int)g.MeasureString(text, font, rect.Width, sf).Height;
            }
        }

        /// <summary>
        /// The size the text takes when wrapped to the rectangle's width.
        /// </summary>
        public static Size MeasureString(IntPtr hWnd, string text, Rectangle rect, Font font)
        {
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                SizeF s = g.MeasureString(text, font, Math.Max(1, rect.Width));
                return new Size((int)Math.Ceiling(s.Width), (int)Math.Ceiling(s.Height));
            }
        }

        private static int cursorCount = 0;
        /// <summary>
        /// The cursor display counter, as ShowCursor keeps it.
        /// </summary>
        public static int ShowCursor(bool show)
        {
            return show ? Interlocked.Increment(ref cursorCount) : Interlocked.Decrement(ref cursorCount);
        }
        #endregion

        #region Windows
        /// <summary>
        /// A window of this process with the title, else one that another of our processes
        /// announced on its loopback channel; IntPtr.Zero when none.
        /// </summary>
        public static IntPtr FindWindow(string className, string windowName)
        {
            foreach (Form form in System.Windows.Forms.Application.OpenForms)
            {
                if (!form.IsDisposed && form.IsHandleCreated && form.Text == windowName)
                    return form.Handle;
            }
            return WindowChannel.Find(windowName);
        }

        /// <summary>
        /// Redraw and paint requests for our own controls; other messages are not delivered.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            Control c = Control.FromHandle(hWnd);
            if (c != null && msg == WM.PAINT)
                c.Invalidate();
            return IntPtr.Zero;
        }

        /// <summary>
        /// Delivers WM_COPYDATA to the window's WndProc, in this process or through its channel.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, WM msg, IntPtr wParam, ref COPYDATASTRUCT data)
        {
            byte[] bytes = new byte[data.cbData];
            if (data.cbData > 0)
                System.Runtime.InteropServices.Marshal.Copy(data.lpData, bytes, 0, data.cbData);
            Control c = Control.FromHandle(hWnd);
            if (c != null)
                return WindowChannel.Deliver(c, (int)msg, wParam, data.dwData, bytes);
            return WindowChannel.Send(hWnd, (int)msg, wParam, data.dwData, bytes);
        }

        /// <summary>
        /// Window styles and procedures cannot be changed under Mono's X11 driver: reads give 0.
        /// </summary>
        public static int GetWindowLong(IntPtr hWnd, GWL index) { return 0; }
        public static int SetWindowLong(IntPtr hWnd, GWL index, int value) { return 0; }
        public static int SetWindowLong(IntPtr hWnd, GWL index, IntPtr value) { return 0; }
        public static IntPtr CallWindowProc(IntPtr prev, IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam) { return IntPtr.Zero; }
        public static IntPtr GetWindowDC(IntPtr hWnd) { return IntPtr.Zero; }
        public static int ReleaseDC(IntPtr hWnd, IntPtr hDC) { return 1; }
        public static IntPtr BeginPaint(IntPtr hWnd, ref PAINTSTRUCT ps) { return IntPtr.Zero; }
        public static bool EndPaint(IntPtr hWnd, ref PAINTSTRUCT ps) { return true; }

        /// <summary>
        /// The window's screen rectangle (our own controls only).
        /// </summary>
        public static bool GetWindowRect(IntPtr hWnd, ref RECT rc)
        {
            Control c = Control.FromHandle(hWnd);
            if (c == null)
                return false;
            Rectangle r = c.RectangleToScreen(new Rectangle(Point.Empty, c.Size));
            rc.Left = r.Left; rc.Top = r.Top; rc.Right = r.Right; rc.Bottom = r.Bottom;
            return true;
        }

        public static bool GetClientRect(IntPtr hWnd, ref RECT rc)
        {
            Control c = Control.FromHandle(hWnd);
            if (c == null)
                return false;
            rc.Left = 0; rc.Top = 0; rc.Right = c.ClientSize.Width; rc.Bottom = c.ClientSize.Height;
            return true;
        }
        #endregion

        #region System
        /// <summary>
        /// The path of the file recording reboot requests (beside the program).
        /// </summary>
        public static string RebootRecordPath
        {
            get { return Path.Combine(Utility.StartupPath, "reboot.request"); }
        }

        /// <summary>
        /// Records the reboot request in RebootRecordPath; the host is never rebooted.
        /// </summary>
        public static void Reboot()
        {
            File.AppendAllText(RebootRecordPath, DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + " reboot\n");
        }

        /// <summary>
        /// The assembly version of a program file, else its file version; null when it has none.
        /// </summary>
        public static Version GetProductVersionCe(string path)
        {
            try
            {
                return AssemblyName.GetAssemblyName(path).Version;
            }
            catch (Exception)
            {
            }
            try
            {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(path);
                return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static uint MemInfo(string key)
        {
            foreach (string line in File.ReadAllLines("/proc/meminfo"))
            {
                if (line.StartsWith(key + ":", StringComparison.Ordinal))
                {
                    ulong kb = ulong.Parse(line.Substring(key.Length + 1).Trim().Split(' ')[0], CultureInfo.InvariantCulture);
                    return (uint)Math.Min(uint.MaxValue, kb * 1024);
                }
            }
            return 0;
        }

        /// <summary>
        /// Memory figures of this machine (/proc/meminfo) and of this process's address space.
        /// </summary>
        public static void GlobalMemoryStatus(ref OSMemoryStatus ms)
        {
            ms.dwLength = System.Runtime.InteropServices.Marshal.SizeOf(typeof(OSMemoryStatus));
            ms.dwTotalPhys = MemInfo("MemTotal");
            ms.dwAvailPhys = MemInfo("MemAvailable");
            ms.dwTotalPageFile = MemInfo("SwapTotal");
            ms.dwAvailPageFile = MemInfo("SwapFree");
            ms.dwMemoryLoad = ms.dwTotalPhys == 0 ? 0 : (uint)(100 - 100.0 * ms.dwAvailPhys / ms.dwTotalPhys);
            Process p = Process.GetCurrentProcess();
            ms.dwTotalVirtual = uint.MaxValue;
            ms.dwAvailVirtual = (uint)Math.Max(0L, uint.MaxValue - p.VirtualMemorySize64);
        }

        public static void GlobalMemoryStatusCE(ref OSMemoryStatus ms)
        {
            GlobalMemoryStatus(ref ms);
        }

        private static long[] CpuTimes()
        {
            string[] f = File.ReadAllLines("/proc/stat")[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            long total = 0;
            for (int i = 1; i < f.Length; i++)
                total += long.Parse(f[i], CultureInfo.InvariantCulture);
            return new long[] { total, long.Parse(f[4], CultureInfo.InvariantCulture) };
        }

        /// <summary>
        /// The share of CPU time spent idle over a 100 ms sample (/proc/stat).
        /// </summary>
        public static int GetCpuIdelPercent()
        {
            long[] a = CpuTimes();
            Thread.Sleep(100);
            long[] b = CpuTimes();
            long total = b[0] - a[0];
            return total <= 0 ? 100 : (int)(100 * (b[1] - a[1]) / total);
        }

        /// <summary>
        /// The free and total bytes of the disk holding the folder.
        /// </summary>
        public static bool GetDiskFreeSpaceEx(string directory, ref ulong freeBytesAvailable, ref ulong totalBytes, ref ulong totalFreeBytes)
        {
            string path = directory.Replace('\\', '/');
            if (!Directory.Exists(path))
                return false;
            DriveInfo drive = new DriveInfo(Path.GetFullPath(path));
            freeBytesAvailable = (ulong)drive.AvailableFreeSpace;
            totalBytes = (ulong)drive.TotalSize;
            totalFreeBytes = (ulong)drive.TotalFreeSpace;
            return true;
        }

        /// <summary>
        /// Removable disks: the mount points under /media and /run/media.
        /// </summary>
        public static string[] GetUsbDiskVolumes()
        {
            var list = new System.Collections.Generic.List<string>();
            foreach (string line in File.ReadAllLines("/proc/mounts"))
            {
                string[] f = line.Split(' ');
                if (f.Length > 1 && (f[1].StartsWith("/media/", StringComparison.Ordinal) || f[1].StartsWith("/run/media/", StringComparison.Ordinal)))
                    list.Add(f[1]);
            }
            return list.ToArray();
        }

        public static int GetUsbDiskCount()
        {
            return GetUsbDiskVolumes().Length;
        }

        /// <summary>
        /// The process culture's name; 0 when it has none (the invariant culture under LANG=C).
        /// </summary>
        public static int GetUserDefaultLocaleName(StringBuilder buffer, int size)
        {
            string name = CultureInfo.CurrentCulture.Name;
            if (string.IsNullOrEmpty(name) || name.Length >= size)
                return 0;
            buffer.Length = 0;
            buffer.Append(name);
            return name.Length + 1;
        }

        /// <summary>
        /// The locale id last requested; the host's locale is not changed.
        /// </summary>
        public static int UserDefaultLCID { get; private set; }

        public static bool SetUserDefaultLCID(int lcid)
        {
            UserDefaultLCID = lcid;
            return true;
        }
        #endregion
    }
}
