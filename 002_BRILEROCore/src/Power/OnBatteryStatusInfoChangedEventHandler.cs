/*
 * Handler signature for battery-state changes; PowerManager passes a null sender.
 */
namespace BRILERO.Core.Power
{
    public delegate void OnBatteryStatusInfoChangedEventHandler(object sender, BatteryStatusInfo info);
}
