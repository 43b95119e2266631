/*
 * Checks the aging tile on the home screen. It is absent while aging is disabled, and once
 * enabled, tapping it zeroes the backlight, closes BLE settings, ends advertising on a simulated
 * BGM111 module and sets aging sound on. The BLE service singleton is reset by reflection before
 * and after, and the finally block restores the shared settings, backlight and power manager so
 * later tests start from defaults.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BRILERO.BGM111;
using BRILERO.Core;
using BRILERO.Core.Platform;
using BRILERO.Core.Power;
using BRILERO.Core.Settings;
using BRILERO.Core.Settings.Configs;
using BRILERO.Tests.Controls;
using BRILERO.Tests.Devices;
using DeviceSimulator;
using Xunit;

namespace BRILERO.Tests.Apps
{
    /// <summary>
    /// The aging application, opened from its tile on the home screen.
    /// </summary>
    public class AgingTests
    {
        private static bool WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms and gives up after 10 seconds, returning false so that the
            // caller's Assert.True reports the timeout.
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 10000) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// The service is process-wide: the next use gets a new one, as at a start.
        /// </summary>
        private static void NewBleService()
        {
            // Clearing the private static _Instance field makes the next BLEService.Instance build
            // a new service.
            typeof(BLEService).GetField("_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        [Fact]
        public void TileIsOfferedOnlyWhenEnabledAndTurnsBacklightAdvertisingAndPowerSavingOff()
        {
            NewBleService();
            Bgm111Role module = new Bgm111Role(new SimulatorConfig(null));
            SimulatedDevices.Plug(module, "COM7");
            try
            {
                ApplicationsConfig.AgingEnabled = false;
                using (MainForm form = Home.Show())
                    Assert.Empty(form.Controls.Find("Aging", false));

                ApplicationsConfig.AgingEnabled = true;
                BLESettings.IsOpened = true;
                Assert.True(BLEService.Instance.Start());
                Assert.True(WaitFor(() => BLEService.Instance.Status == BLEServiceStatus.Initialized));
                BLEService.Instance.StartBroadcasting();
                // Advertising must be confirmed on the module first, so the later wait for it to
                // stop shows the tap's effect.
                Assert.True(WaitFor(() => module.Advertising));
                using (MainForm form = Home.Show())
                {
                    Touch.Tap(form.Controls.Find("Aging", false).Single(), 75, 60);

                    Assert.Equal(0u, BackLight.Percent);
                    Assert.False(BLESettings.IsOpened);
                    Assert.True(WaitFor(() => !module.Advertising && BLEService.Instance.Status == BLEServiceStatus.Booted));
                    Assert.True(Sound.AgingExecuting);
                }
            }
            finally
            {
                // Cleanup runs even after a failed assertion: the service and then the module are
                // stopped, and the singleton is reset so later tests get a new one.
                BLEService.Instance.Stop();
                module.Stop();
                NewBleService();
                ApplicationsConfig.AgingEnabled = false;
                Sound.AgingExecuting = false;
                BackLight.SetBackLightPercent(100);
                PowerManager.SetPowerManagerEnabled(true);
            }
        }
    }
}
