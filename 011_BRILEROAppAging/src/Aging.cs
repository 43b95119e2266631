/*
 * Provides an application entry whose icons reuse the leak-test images and whose name comes from
 * the string table. Opening it turns the backlight off, stops BLE broadcasting if Bluetooth is on,
 * sets the sound aging flag and disables power management.
 */
using BRILERO.App.Base;
using BRILERO.Core;
using BRILERO.Core.Platform;
using BRILERO.Core.Power;
using BRILERO.Core.Settings.Configs;
using BRILERO.BGM111;
using Resources;
using System.Drawing;

namespace BRILERO.App.Aging
{
    public class Aging : ApplicationBase
    {
        public override Image AppActiveImage
        {
            get
            {
                return ImagesManager.Application.LeakTest_Active;
            }
        }

        public override Image AppImage
        {
            get
            {
                return ImagesManager.Application.LeakTest;
            }
        }

        public override string AppName
        {
            get
            {
                return StringsManager.GetString("Aging");
            }
        }

        public override void Open()
        {
            //关闭背光
            BackLight.SetBackLightOff();

            if (BLESettings.IsOpened)//如果蓝牙打开
            {
                BLEService.Instance.StopBroadcasting();
                // Clearing the flag after broadcasting stops keeps later IsOpened checks
                // consistent with the stopped service.
                BLESettings.IsOpened = false;
            }

            Sound.AgingExecuting = true;
            PowerManager.SetPowerManagerEnabled(false);//禁用电源管理
        }
    }
}
