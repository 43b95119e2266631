/*
 * Tests for the home screen that Home.Show builds. The first checks how the temperature panels are
 * laid out in thermometer mode and in calibration mode. The second drags down from the status bar
 * to open the control centre, once unlocked and once locked. The third sends the WM_COPYDATA exit
 * notice. Presses are delivered by calling Control's protected mouse handlers through reflection,
 * not through window messages. The shared singletons ChannelManager.Entity and ScreenLocker.Entity
 * are put back to their starting state before each test ends.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using BRILERO.Tests.Screens;
using BRILERO.UI.Base;
using BRILERO.UI.Base.Channels;
using BRILERO.Windows;
using SelreFen.OS;
using Xunit;

namespace BRILERO.Tests.Apps
{
    /// <summary>
    /// The home screen as the program's start builds it.
    /// </summary>
    public class MainFormTests
    {
        /// <summary>
        /// Invokes a non-public Control handler such as OnMouseDown with a left-button,
        /// single-click MouseEventArgs at (x, y), so the form's own handlers run as they would for
        /// a real press; a handler name GetMethod cannot find gives null and the Invoke call then
        /// throws.
        /// </summary>
        private static void Send(Control control, string handler, int x, int y)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        [Fact]
        public void ThermometerShowsBothInternalChannelsAndTheCalibratorItsChannelAlone()
        {
            using (MainForm form = Home.Show())
            {
                // Panels in the form's Controls order; the index order is what the later asserts
                // on panels[0] and panels[1] rely on.
                Control[] panels = form.Controls.OfType<ucTemperatureMeasure>().ToArray();
                // The two panels are stacked: 30 + 340 = 370, so the second starts where the first
                // ends.
                Assert.Equal(new[] { 30, 370 }, panels.Select(p => p.Top));
                Assert.All(panels, p => Assert.True(p.Visible && p.Height == 340));
                Assert.All(form.Controls.OfType<ucExtMeasure>(), p => Assert.False(p.Visible));

                // In calibration mode the first panel grows to 680, the height of both panels (2 x
                // 340), and the second is hidden.
                form.OpenCalibrator();
                Assert.Equal(ManagerMode.ChannelCalibration, ChannelManager.Entity.Mode);
                Assert.True(panels[0].Visible && panels[0].Height == 680);
                Assert.False(panels[1].Visible);

                // Closing puts back the mode of the shared ChannelManager.Entity as well as the
                // layout, so later tests find thermometer mode.
                form.CloseCalibratorForm();
                Assert.Equal(ManagerMode.Thermometer, ChannelManager.Entity.Mode);
                Assert.All(panels, p => Assert.True(p.Visible && p.Height == 340));
            }
        }

        [Fact]
        public void PullDownFromTheStatusBarOpensTheControlCentreLockedWhileTheScreenIs()
        {
            // controls[i] keeps the number of child controls of the centre opened in pass i: pass
            // 0 with the screen unlocked, pass 1 with it locked.
            int[] controls = new int[2];
            try
            {
                using (MainForm form = Home.Show())
                {
                    for (int i = 0; i < 2; i++)
                    {
                        // ScreenLocker.Entity is shared by the process, so the finally block
                        // resets it even when an assert fails.
                        ScreenLocker.Entity.Locked = i == 1;
                        // Registered before the gesture that opens the centre; the handler records
                        // the count and closes the centre with Cancel.
                        Dialogs.WhenShown<ucControlCenter>(center =>
                        {
                            controls[i] = center.Controls.Count;
                            center.DialogResult = DialogResult.Cancel;
                        });
                        // Press near the top edge at y = 10 and release at y = 300 with the same
                        // x: a 290 px downward drag.
                        Send(form, "OnMouseDown", 200, 10);
                        Send(form, "OnMouseUp", 200, 300);
                    }
                }
            }
            finally
            {
                ScreenLocker.Entity.Locked = false;
            }
            // The unlocked centre has more than two child controls; the locked one has exactly
            // two.
            Assert.True(controls[0] > 2);
            Assert.Equal(2, controls[1]);
        }

        [Fact]
        public void ExitNoticeOfTheShutdownScreenClosesIt()
        {
            using (MainForm form = Home.Show())
            {

                // As App.Shuttingdown sends it.
                IntPtr hWnd = Native.FindWindow("#NETCF_AGL_BASE_", "BRILERO");
                // The text is encoded with Encoding.Default, and the receiver in ShuttingdownTests
                // decodes it the same way; cbData is the byte count, with no terminator added.
                byte[] bytes = Encoding.Default.GetBytes("EXIT_BRILERO_EXE_NOTIFY");
                // WM_COPYDATA carries a pointer, so the bytes go into unmanaged memory, which is
                // freed once SendMessage has returned.
                IntPtr ptr = Marshal.AllocHGlobal(bytes.Length);
                Marshal.Copy(bytes, 0, ptr, bytes.Length);
                COPYDATASTRUCT data = new COPYDATASTRUCT { cbData = bytes.Length, lpData = ptr };
                // If FindWindow found no window, hWnd is IntPtr.Zero.
                Native.SendMessage(hWnd, WM.COPYDATA, IntPtr.Zero, ref data);
                Marshal.FreeHGlobal(ptr);

                // The form must already be disposed when SendMessage returns, with no message
                // pumping in between.
                Assert.True(form.IsDisposed);
            }
        }
    }
}
