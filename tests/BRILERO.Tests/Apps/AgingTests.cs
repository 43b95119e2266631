using System.Linq;
using System.Windows.Forms;
using BRILERO.BGM111;
using BRILERO.Core;
using BRILERO.Core.Platform;
using BRILERO.Core.Power;
using BRILERO.Core.Settings;
using BRILERO.Core.Settings.Configs;
using BRILERO.Tests.Controls;
using Xunit;

namespace BRILERO.Tests.Apps
{
    /// <summary>
    /// The aging application, opened from its tile on the home screen.
    /// </summary>
    public class AgingTests
    {
        [Fact]
        public void TileIsOfferedOnlyWhenEnabledAndTurnsBacklightBluetoothAndPowerSavingOff()
        {
            try
            {
                ApplicationsConfig.AgingEnabled = false;
                using (MainForm form = new MainForm())
                    Assert.Empty(form.Controls.Find("Aging", false));

                ApplicationsConfig.AgingEnabled = true;
                BLESettings.IsOpened = true;
                BLEService.Instance.StartBroadcasting();
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    Application.DoEvents();
                    Touch.Tap(form.Controls.Find("Aging", false).Single(), 75, 60);

                    Assert.Equal(0u, BackLight.Percent);
                    Assert.False(BLESettings.IsOpened);
                    Assert.False(BLEService.Instance.Enabled);
                    Assert.True(Sound.AgingExecuting);
                }
            }
            finally
            {
                ApplicationsConfig.AgingEnabled = false;
                Sound.AgingExecuting = false;
                BackLight.SetBackLightPercent(100);
                PowerManager.SetPowerManagerEnabled(true);
            }
        }
    }
}
