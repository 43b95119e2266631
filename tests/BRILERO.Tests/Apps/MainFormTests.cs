using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using SelreFen.OS;
using Xunit;

namespace BRILERO.Tests.Apps
{
    /// <summary>
    /// The home screen as the program's start builds it.
    /// </summary>
    public class MainFormTests
    {
        [Fact]
        public void ExitNoticeOfTheShutdownScreenClosesIt()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Application.DoEvents();

                // As App.Shuttingdown sends it.
                IntPtr hWnd = Native.FindWindow("#NETCF_AGL_BASE_", "BRILERO");
                byte[] bytes = Encoding.Default.GetBytes("EXIT_BRILERO_EXE_NOTIFY");
                IntPtr ptr = Marshal.AllocHGlobal(bytes.Length);
                Marshal.Copy(bytes, 0, ptr, bytes.Length);
                COPYDATASTRUCT data = new COPYDATASTRUCT { cbData = bytes.Length, lpData = ptr };
                Native.SendMessage(hWnd, WM.COPYDATA, IntPtr.Zero, ref data);
                Marshal.FreeHGlobal(ptr);

                Assert.True(form.IsDisposed);
            }
        }
    }
}
