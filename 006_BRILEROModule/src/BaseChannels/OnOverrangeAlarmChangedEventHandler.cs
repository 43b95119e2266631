/*
 * Handler signature passing a channel and its over-range alarm flag.
 */
using BRILERO.Module.Base;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnOverrangeAlarmChangedEventHandler(IChannel sender, bool isOverrangeAlarm);
}
