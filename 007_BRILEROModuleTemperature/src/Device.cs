/*
 * Declares the callback and event signatures that the temperature module uses to report channel
 * state. One pair has a channel return its item code and internal CJC flag through out parameters.
 * The rest, grouped per channel 1, channel 2 and the TMDiff channel, carry feature state,
 * over-range, over-range alarm, process value, configuration and resolution changes.
 */
using System;

using BRILERO.Core;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Base;
using BRILERO.Module.Functions;

using SelreFen.Application.Core;
using SelreFen.Protocols;
using System.Reflection;

using BRILERO.Module.Temperature.Channels;

namespace BRILERO.Module.Temperature
{
    /// <summary>
    /// Same out-parameter shape as the GetTheOtherChannelInfos call in RTD_MChannel.Load, which
    /// fills the other channel's item code and CJC flag.
    /// </summary>
    public delegate void OnGetChannel1Infos(out Byte itemCode, out Boolean innerCJCEnabled);
    public delegate void OnGetChannel2Infos(out Byte itemCode, out Boolean innerCJCEnabled);

    public delegate void OnMChannel1FeatureTypeChangedEventHandler(FeatureType type, bool isRunning);
    public delegate void OnMChannel2FeatureTypeChangedEventHandler(FeatureType type, bool isRunning);
    public delegate void OnMChannelTMDiffFeatureTypeChangedEventHandler(FeatureType type, bool isRunning);

    /// <summary>
    /// isOverrange carries the new over-range state for the channel named in the delegate.
    /// </summary>
    public delegate void OnMChannel1OverrangeChangedEventHandler(Temperature entity, Boolean isOverrange);
    public delegate void OnMChannel2OverrangeChangedEventHandler(Temperature entity, Boolean isOverrange);
    public delegate void OnMChannelTMDiffOverrangeChangedEventHandler(Temperature entity, Boolean isOverrange);

    public delegate void OnMChannel1OverrangeAlarmChangedEventHandler(Temperature entity, Boolean isOverrangeAlarm);
    public delegate void OnMChannel2OverrangeAlarmChangedEventHandler(Temperature entity, Boolean isOverrangeAlarm);
    public delegate void OnMChannelTMDiffOverrangeAlarmChangedEventHandler(Temperature entity, Boolean isOverrangeAlarm);

    public delegate void OnMChannel1ProcessValueChangedEventHandler(Temperature entity);
    public delegate void OnMChannel2ProcessValueChangedEventHandler(Temperature entity);
    public delegate void OnMChannelTMDiffProcessValueChangedEventHandler(Temperature entity);

    /// <summary>
    /// Channel 1 and 2 change notices pass only the entity; the TMDiff variant also passes the new
    /// config.
    /// </summary>
    public delegate void OnMChannel1ChangedEventHandler(Temperature entity);
    public delegate void OnMChannel2ChangedEventHandler(Temperature entity);
    public delegate void OnMChannelTMDiffConfigChangedEventHandler(Temperature entity, ChannelConfig config);

    public delegate void OnMChannel1ConfigChangedEventHandler(Temperature entity, ChannelConfig config);
    public delegate void OnMChannel2ConfigChangedEventHandler(Temperature entity, ChannelConfig config);

    /// <summary>
    /// digits and decimals give the new display resolution.
    /// </summary>
    public delegate void OnMChannel1ResolutionChangedEventHandler(Temperature entity, Int32 digits, Int32 decimals);
    public delegate void OnMChannel2ResolutionChangedEventHandler(Temperature entity, Int32 digits, Int32 decimals);
    public delegate void OnMChannelTMDiffResolutionChangedEventHandler(Temperature entity, Int32 digits, Int32 decimals);
}
