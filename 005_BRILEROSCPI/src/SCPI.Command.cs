/*
 * Handles SCPI commands that read or change per-channel measurement settings: live readings, range
 * text, zeroing, filtering, data statistics, and the unit and displayed digits of the external
 * pressure modules. Each handler resolves the channel name in ParamInfo[0] to a BaseChannel held
 * by the Temperature.Entity or ExternalModules.Entity singletons. It then checks that the channel
 * is non-null and online, plus any capability flag, before it reads or writes. Replies go out
 * through ScpiListener.Entity.WriteToOutBuffer. Failures queue an ExecutionError through
 * AddMessageToErrorQueue and return false, so the bool result is each handler's success flag.
 * Pressure channels are changed by editing CurrentConfig and passing it to SetConfig; other
 * channels have their ChannelSettings members replaced directly.
 */
using System;
using System.Windows.Forms;
using SelreFen.Protocols.SCPI;
using SelreFen.Comm;
using SelreFen.Protocols.SCPI.Framewroks;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.Temperature.Channels;
using BRILERO.Module.Base;
using BRILERO.Module.Functions;
using BRILERO.Module.ExternalModules;
using BRILERO.Module.Temperature;
namespace BRILERO.SCPI
{
    public partial class SCPICommand
    {
        /// <summary>
        /// Builds one comma-separated reading line for temperature channel 1 or 2. The layout
        /// depends on the channel's function type and on whether its sensor is
        /// temperature-convertible. Unlike the other handlers here, it has no try/catch, so an
        /// exception from a cast or property read propagates to the caller instead of being queued.
        /// </summary>
        private static bool GetCalibratorUpperMeasureValue(CommandInfo commandInfo)
        {
            // Only the exact string "CH1" selects channel 1. Any other value, including "ch1" or
            // an empty string, selects channel 2.
            BaseChannel currentMChannel = commandInfo.ParamInfo[0].Value.Equals("CH1") ? Temperature.Entity.CurrentMChannel1 : Temperature.Entity.CurrentMChannel2;
            String returnValue = String.Empty;
            // Only the four RTD/TC source and measure types produce a reply. Every other function
            // type falls to the default branch.
            switch (currentMChannel.FunctionType)
            {
                case FunctionType.RTDSourceSenser:
                    // The cast assumes an RTD function type always carries an RTDConfig. A
                    // different config type would throw InvalidCastException out of this method.
                    if (((RTDConfig)currentMChannel.CurrentConfig).Sensor.IsTemperatureConvertible)
                    {
                        // Convertible RTD gives seven fields: function type, PV text and unit id,
                        // trimmed sensor value and unit id, then raw sensor value and unit id.
                        returnValue = string.Format("{0},{1},{2},{3},{4},{5},{6}", currentMChannel.FunctionType.ToString(), currentMChannel.PVText, currentMChannel.PV.Unit.Id, currentMChannel.SensorTrimmedVar.ValueText, currentMChannel.SensorTrimmedVar.Unit.Id, currentMChannel.SensorRawVar.ValueText, currentMChannel.SensorRawVar.Unit.Id);

                    }
                    else
                    {
                        // Non-convertible RTD gives five fields: function type, PV text and unit
                        // id, raw sensor value and unit id. The trimmed value is left out.
                        returnValue = string.Format("{0},{1},{2},{3},{4}", currentMChannel.FunctionType.ToString(), currentMChannel.PVText, currentMChannel.PV.Unit.Id, currentMChannel.SensorRawVar.ValueText, currentMChannel.SensorRawVar.Unit.Id);
                    }

                    break;
                case FunctionType.TCSourceSenser:
                    if (((TCConfig)currentMChannel.CurrentConfig).Sensor.IsTemperatureConvertible)
                    {
                        // A TC function type is assumed to be backed by a TC_MChannel, which is
                        // what exposes the CJC channel and CalibrationPV.
                        TC_MChannel TCChannel = (TC_MChannel)currentMChannel;
                        // CJCData already holds a comma, so it fills two fields of the final line
                        // even though it is one format argument.
                        string CJCData = string.Format("{0},{1}", TCChannel.CjcChannel.CurrentCjc.ValueText, TCChannel.CjcChannel.CurrentCjc.Unit.Id);

                        // The ten placeholders therefore expand to eleven values: type, PV, PV
                        // unit, CJC value, CJC unit, CalibrationPV, PV unit id again, trimmed
                        // value and unit, raw value and unit. A client parsing this reply must
                        // split on eleven fields.
                        returnValue = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}", currentMChannel.FunctionType.ToString(), currentMChannel.PVText, currentMChannel.PV.Unit.Id, CJCData, (currentMChannel as TC_MChannel).CalibrationPV, currentMChannel.PV.Unit.Id, currentMChannel.SensorTrimmedVar.ValueText, currentMChannel.SensorTrimmedVar.Unit.Id, currentMChannel.SensorRawVar.ValueText, currentMChannel.SensorRawVar.Unit.Id);
                    }
                    else
                    {
                        // Non-convertible TC uses the same five-field layout as non-convertible
                        // RTD, with no CJC data.
                        returnValue = string.Format("{0},{1},{2},{3},{4}", currentMChannel.FunctionType.ToString(), currentMChannel.PVText, currentMChannel.PV.Unit.Id, currentMChannel.SensorRawVar.ValueText, currentMChannel.SensorRawVar.Unit.Id);
                    }
                    break;
                case FunctionType.RTDMeasure:
                    if (((RTDConfig)currentMChannel.CurrentConfig).Sensor.IsTemperatureConvertible)
                    {
                        // The measure form of RTD replies in exactly the same seven-field layout
                        // as the RTD source case.
                        returnValue = string.Format("{0},{1},{2},{3},{4},{5},{6}", currentMChannel.FunctionType.ToString(), currentMChannel.PVText, currentMChannel.PV.Unit.Id, currentMChannel.SensorTrimmedVar.ValueText, currentMChannel.SensorTrimmedVar.Unit.Id, currentMChannel.SensorRawVar.ValueText, currentMChannel.SensorRawVar.Unit.Id);
                    }
                    else
                    {
                        // Same five-field layout as the non-convertible RTD source case.
                        returnValue = string.Format("{0},{1},{2},{3},{4}", currentMChannel.FunctionType.ToString(), currentMChannel.PVText, currentMChannel.PV.Unit.Id, currentMChannel.SensorRawVar.ValueText, currentMChannel.SensorRawVar.Unit.Id);
                    }

                    break;
                case FunctionType.TCMeasure:
                    if (((TCConfig)currentMChannel.CurrentConfig).Sensor.IsTemperatureConvertible)
                    {
                        // Same TC_MChannel assumption and eleven-value layout as the TC source
                        // case.
                        TC_MChannel TCChannel = (TC_MChannel)currentMChannel;
                        string CJCData = string.Format("{0},{1}", TCChannel.CjcChannel.CurrentCjc.ValueText, TCChannel.CjcChannel.CurrentCjc.Unit.Id);

                        returnValue = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}", currentMChannel.FunctionType.ToString(), currentMChannel.PVText, currentMChannel.PV.Unit.Id, CJCData, (currentMChannel as TC_MChannel).CalibrationPV, currentMChannel.PV.Unit.Id, currentMChannel.SensorTrimmedVar.ValueText, currentMChannel.SensorTrimmedVar.Unit.Id, currentMChannel.SensorRawVar.ValueText, currentMChannel.SensorRawVar.Unit.Id);
                    }
                    else
                    {
                        // Same five-field layout as the other non-convertible cases.
                        returnValue = string.Format("{0},{1},{2},{3},{4}", currentMChannel.FunctionType.ToString(), currentMChannel.PVText, currentMChannel.PV.Unit.Id, currentMChannel.SensorRawVar.ValueText, currentMChannel.SensorRawVar.Unit.Id);
                    }
                    break;
                default:
                    {
                        // No reply is written for an unsupported function type, so the client sees
                        // only the queued error.
                        AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                        return false;
                    }
            }

            // Written once after the switch, so each supported case sends exactly one line.
            ScpiListener.Entity.WriteToOutBuffer(returnValue);
            return true;
        }
        /// <summary>
        /// Replies with the range text of the named channel. Unlike the other handlers, an unknown
        /// name or an offline channel writes nothing, queues nothing and still returns true. Only
        /// an exception gives AddressError_200.
        /// </summary>
        private static bool QueryCurrentChannelRange(CommandInfo commandInfo)
        {
            try
            {
                BaseChannel channelObject = null;

                // Six channel names are recognised, matched exactly and case-sensitively: CH1 and
                // CH2 map to the current temperature measure channels, and EMPA, EMPB, EMHA and
                // EMHB map to the external modules. Any other name leaves channelObject null.
                switch (commandInfo.ParamInfo[0].Value)
                {
                    case "CH1":
                        channelObject = Temperature.Entity.CurrentMChannel1;
                        break;
                    case "CH2":
                        channelObject = Temperature.Entity.CurrentMChannel2;
                        break;
                    case "EMPA":
                        channelObject = ExternalModules.Entity.ExtPA;
                        break;
                    case "EMPB":
                        channelObject = ExternalModules.Entity.ExtPB;
                        break;
                    case "EMHA":
                        channelObject = ExternalModules.Entity.ExtHA;
                        break;
                    case "EMHB":
                        channelObject = ExternalModules.Entity.ExtHB;
                        break;
                }

                // The null check covers unrecognised names. The IsOnline check keeps a
                // disconnected module from being read.
                if (channelObject != null && channelObject.IsOnline)
                {
                    SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(channelObject.RangeText);
                }
            }
            catch (Exception e)
            {
                // An exception from the channel lookup or the RangeText read is reported as
                // AddressError_200.
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Zeroes the named channel when it allows zeroing, and passes the channel's own Zero()
        /// result back as the handler result. A false from Zero() is returned without queuing any
        /// error.
        /// </summary>
        private static bool CalibratorFunctionZero(CommandInfo commandInfo)
        {
            try
            {
                BaseChannel channelObject = null;

                switch (commandInfo.ParamInfo[0].Value)
                {
                    case "CH1":
                        channelObject = Temperature.Entity.CurrentMChannel1;
                        break;
                    case "CH2":
                        channelObject = Temperature.Entity.CurrentMChannel2;
                        break;
                    case "EMPA":
                        channelObject = ExternalModules.Entity.ExtPA;
                        break;
                    case "EMPB":
                        channelObject = ExternalModules.Entity.ExtPB;
                        break;
                    case "EMHA":
                        channelObject = ExternalModules.Entity.ExtHA;
                        break;
                    case "EMHB":
                        channelObject = ExternalModules.Entity.ExtHB;
                        break;
                }

                // Three conditions must all hold: the name resolved, the channel is online, and
                // ZeroEnable is set. Failing any of them reports the same
                // HardwareNotAvailable_221.
                if (channelObject != null && channelObject.IsOnline && channelObject.ZeroEnable)
                {
                    bool returnValue = channelObject.Zero();
                    return returnValue;
                }
                else
                {
                    // This single code covers an unknown name, an offline module and a channel
                    // without zero support alike.
                    AddMessageToErrorQueue(ExecutionError.HardwareNotAvailable_221, commandInfo);
                    return false;
                }
            }
            catch (Exception e)
            {
                // Exceptions raised inside Zero() also land here, as AddressError_200.
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Same lookup and ZeroEnable gate as CalibratorFunctionZero, but it calls CancelZero.
        /// ZeroEnable therefore governs both applying and removing a zero.
        /// </summary>
        private static bool CalibratorFunctionCancelZero(CommandInfo commandInfo)
        {
            try
            {
                BaseChannel channelObject = null;

                switch (commandInfo.ParamInfo[0].Value)
                {
                    case "CH1":
                        channelObject = Temperature.Entity.CurrentMChannel1;
                        break;
                    case "CH2":
                        channelObject = Temperature.Entity.CurrentMChannel2;
                        break;
                    case "EMPA":
                        channelObject = ExternalModules.Entity.ExtPA;
                        break;
                    case "EMPB":
                        channelObject = ExternalModules.Entity.ExtPB;
                        break;
                    case "EMHA":
                        channelObject = ExternalModules.Entity.ExtHA;
                        break;
                    case "EMHB":
                        channelObject = ExternalModules.Entity.ExtHB;
                        break;
                }

                // Same three-part condition as the zero handler. A channel that cannot zero also
                // cannot cancel a zero.
                if (channelObject != null && channelObject.IsOnline && channelObject.ZeroEnable)
                {
                    bool returnValue = channelObject.CancelZero();
                    return returnValue;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.HardwareNotAvailable_221, commandInfo);
                    return false;
                }
            }
            catch (Exception e)
            {
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Replies "1" or "0" for whether the named channel's filter is enabled.
        /// </summary>
        private static bool GetCalibratorFilterEnable(CommandInfo commandInfo)
        {
            try
            {
                BaseChannel channelObject = null;

                switch (commandInfo.ParamInfo[0].Value)
                {
                    case "CH1":
                        channelObject = Temperature.Entity.CurrentMChannel1;
                        break;
                    case "CH2":
                        channelObject = Temperature.Entity.CurrentMChannel2;
                        break;
                    case "EMPA":
                        channelObject = ExternalModules.Entity.ExtPA;
                        break;
                    case "EMPB":
                        channelObject = ExternalModules.Entity.ExtPB;
                        break;
                    case "EMHA":
                        channelObject = ExternalModules.Entity.ExtHA;
                        break;
                    case "EMHB":
                        channelObject = ExternalModules.Entity.ExtHB;
                        break;
                }

                // FilterSupport alone is not enough: ChannelSettings.FilterConfig must also be
                // non-null, otherwise the Enable read below would throw.
                if (channelObject != null && channelObject.IsOnline && channelObject.FilterSupport && channelObject.ChannelSettings.FilterConfig != null)
                {
                    bool returnValue = channelObject.ChannelSettings.FilterConfig.Enable;
                    // The flag is sent as the digit form "1" or "0", the same form
                    // SetCalibratorFilterEnable accepts.
                    SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(returnValue ? "1" : "0");
                    return true;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.HardwareNotAvailable_221, commandInfo);
                    return false;
                }
            }
            catch (Exception e)
            {
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Turns the named channel's filter on or off. Pressure channels go through SetConfig;
        /// other filter-capable channels have their ChannelSettings.FilterConfig replaced.
        /// </summary>
        private static bool SetCalibratorFilterEnable(CommandInfo commandInfo)
        {
            try
            {
                // Only the exact string "1" enables the filter. Any other value, such as "ON" or
                // "0", disables it. A missing second parameter throws and is reported as
                // AddressError_200.
                bool newFilterValue = commandInfo.ParamInfo[1].Value.Equals("1");

                BaseChannel channelObject = null;

                switch (commandInfo.ParamInfo[0].Value)
                {
                    case "CH1":
                        channelObject = Temperature.Entity.CurrentMChannel1;
                        break;
                    case "CH2":
                        channelObject = Temperature.Entity.CurrentMChannel2;
                        break;
                    case "EMPA":
                        channelObject = ExternalModules.Entity.ExtPA;
                        break;
                    case "EMPB":
                        channelObject = ExternalModules.Entity.ExtPB;
                        break;
                    case "EMHA":
                        channelObject = ExternalModules.Entity.ExtHA;
                        break;
                    case "EMHB":
                        channelObject = ExternalModules.Entity.ExtHB;
                        break;
                }

                // The pressure branch is chosen by runtime type alone. It does not check
                // FilterSupport, because the filter lives in the pressure config itself.
                if (channelObject != null && channelObject is BRILERO.Module.BaseChannels.PressureChannel)
                {
                    if (channelObject.IsOnline)
                    {
                        // A new FilterConfig is built from the existing one, given the new Enable
                        // flag, and stored in the config. SetConfig's result becomes this
                        // handler's result.
                        PressureConfig presureChannelConfig = (PressureConfig)channelObject.CurrentConfig;
                        FilterConfig filterConfig = new FilterConfig(presureChannelConfig.FilterConfig);
                        filterConfig.Enable = newFilterValue;
                        presureChannelConfig.FilterConfig = filterConfig;
                        return channelObject.SetConfig(presureChannelConfig);
                    }
                }
                else if (channelObject != null && channelObject.IsOnline && channelObject.FilterSupport && channelObject.ChannelSettings.FilterConfig != null)
                {
                    // Non-pressure path: a new FilterConfig is built from the current settings and
                    // assigned back, so any other filter fields are kept and only Enable changes.
                    FilterConfig filterConfig = new FilterConfig(channelObject.ChannelSettings.FilterConfig);
                    filterConfig.Enable = newFilterValue;
                    channelObject.ChannelSettings.FilterConfig = filterConfig;
                    // This path has no hardware call to fail, so it reports success as soon as the
                    // assignment is made.
                    return true;
                }
                else
                {
                    // Reached for unknown names, and for offline or filter-less non-pressure
                    // channels.
                    AddMessageToErrorQueue(ExecutionError.HardwareNotAvailable_221, commandInfo);
                    return false;
                }
            }
            catch (Exception e)
            {
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
            // Reached only when a pressure channel is offline: the inner IsOnline test falls out
            // of the try without returning, so that case reports InvalidWhileInLocal_201 instead
            // of HardwareNotAvailable_221.
            AddMessageToErrorQueue(ExecutionError.InvalidWhileInLocal_201, commandInfo);
            return false;
        }
        /// <summary>
        /// Replies with the named channel's filter mode and its parameters, under the same gate as
        /// GetCalibratorFilterEnable.
        /// </summary>
        private static bool GetCalibratorFilterConfig(CommandInfo commandInfo)
        {
            try
            {
                BaseChannel channelObject = null;

                switch (commandInfo.ParamInfo[0].Value)
                {
                    case "CH1":
                        channelObject = Temperature.Entity.CurrentMChannel1;
                        break;
                    case "CH2":
                        channelObject = Temperature.Entity.CurrentMChannel2;
                        break;
                    case "EMPA":
                        channelObject = ExternalModules.Entity.ExtPA;
                        break;
                    case "EMPB":
                        channelObject = ExternalModules.Entity.ExtPB;
                        break;
                    case "EMHA":
                        channelObject = ExternalModules.Entity.ExtHA;
                        break;
                    case "EMHB":
                        channelObject = ExternalModules.Entity.ExtHB;
                        break;
                }


                if (channelObject != null && channelObject.IsOnline && channelObject.FilterSupport && channelObject.ChannelSettings.FilterConfig != null)
                {
                    // The reply is built from a FilterConfig made from the channel's settings, so
                    // formatting it cannot change the channel.
                    FilterConfig returnValue = new FilterConfig(channelObject.ChannelSettings.FilterConfig);

                    // First-order mode replies "0,<factor>", for example "0,0.5". Any other mode
                    // replies "1,<window>,<extremum count>", for example "1,20,3". These leading
                    // digits match the mode parameter SetCalibratorFilterConfig accepts.
                    if (returnValue.FilterMode == FilterType.FirstOrder)
                        ScpiListener.Entity.WriteToOutBuffer(string.Format("0,{0}", returnValue.FirstOrderFilterFactor));
                    else
                        ScpiListener.Entity.WriteToOutBuffer(string.Format("1,{0},{1}", returnValue.FilterWindow, returnValue.ExtremumNumber));
                    return true;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.HardwareNotAvailable_221, commandInfo);
                    return false;
                }
            }
            catch (Exception e)
            {
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Sets the filter mode and parameters of the named channel. Parameters are checked before
        /// the channel is looked up, so bad numbers are reported as DataOutOfRange_220 whatever the
        /// channel name.
        /// </summary>
        private static bool SetCalibratorFilterConfig(CommandInfo commandInfo)
        {
            try
            {
                // Defaults only; the branch not selected by the mode parameter leaves its values
                // at zero, and they are not applied below.
                double firstOrderFilterFactor = 0;
                int window = 0, extremuim = 0;
                // This inner try turns parse failures and a missing parameter index into
                // DataOutOfRange_220 instead of AddressError_200.
                try
                {
                    // Mode "0" means first order with one factor parameter. Any other mode string
                    // expects a window and an extremum count in parameters 2 and 3.
                    if (commandInfo.ParamInfo[1].Value == "0")
                    {
                        firstOrderFilterFactor = double.Parse(commandInfo.ParamInfo[2].Value);
                        // The factor must lie in 0.01..1 inclusive: 0.01 and 1 pass, 0.005 and 1.2
                        // are rejected.
                        if (firstOrderFilterFactor < 0.01 || firstOrderFilterFactor > 1)
                        {
                            AddMessageToErrorQueue(ExecutionError.DataOutOfRange_220, commandInfo);
                            return false;
                        }
                    }
                    else
                    {
                        // Both values must be integers. "20.5" fails int.Parse and is reported by
                        // the catch below.
                        window = int.Parse(commandInfo.ParamInfo[2].Value);
                        extremuim = int.Parse(commandInfo.ParamInfo[3].Value);
                        // The window must be 1..100 and the extremum count 0..10, both inclusive.
                        // For example, window 20 with extremum 3 passes, while window 0 or
                        // extremum 11 is rejected.
                        if (window < 1 || window > 100 || extremuim < 0 || extremuim > 10)
                        {
                            AddMessageToErrorQueue(ExecutionError.DataOutOfRange_220, commandInfo);
                            return false;
                        }
                    }
                }
                catch
                {
                    // A bare catch, so any exception here, including an index beyond ParamInfo,
                    // becomes DataOutOfRange_220.
                    AddMessageToErrorQueue(ExecutionError.DataOutOfRange_220, commandInfo);
                    return false;
                }

                BaseChannel channelObject = null;

                // Same six-name mapping as the other handlers.
                switch (commandInfo.ParamInfo[0].Value)
                {
                    case "CH1":
                        channelObject = Temperature.Entity.CurrentMChannel1;
                        break;
                    case "CH2":
                        channelObject = Temperature.Entity.CurrentMChannel2;
                        break;
                    case "EMPA":
                        channelObject = ExternalModules.Entity.ExtPA;
                        break;
                    case "EMPB":
                        channelObject = ExternalModules.Entity.ExtPB;
                        break;
                    case "EMHA":
                        channelObject = ExternalModules.Entity.ExtHA;
                        break;
                    case "EMHB":
                        channelObject = ExternalModules.Entity.ExtHB;
                        break;
                }

                // The new filter starts from the channel's current FilterConfig, so fields not set
                // below keep their present values.
                FilterConfig filter = new FilterConfig(channelObject.ChannelSettings.FilterConfig);
                // Mode is decided from the raw parameter again, the same way as in validation, so
                // "0" means FirstOrder and anything else means Normal.
                filter.FilterMode = commandInfo.ParamInfo[1].Value == "0" ? FilterType.FirstOrder : FilterType.Normal;
                // Only the parameters of the chosen mode are written. For example, "CH1,1,20,3"
                // sets Normal mode with window 20 and extremum 3, leaving FirstOrderFilterFactor
                // as it was.
                if (filter.FilterMode == FilterType.FirstOrder)
                    filter.FirstOrderFilterFactor = firstOrderFilterFactor;
                else
                {
                    filter.FilterWindow = window;
                    filter.ExtremumNumber = extremuim;
                }
                // Online pressure channels get the filter through their config and SetConfig. An
                // offline pressure channel skips this branch and fails the next one as well,
                // ending in HardwareNotAvailable_221.
                if (channelObject != null && channelObject.IsOnline && channelObject is BRILERO.Module.BaseChannels.PressureChannel)
                {
                    BRILERO.Module.ChannelConfigs.PressureConfig channelConfigValue = (BRILERO.Module.ChannelConfigs.PressureConfig)channelObject.CurrentConfig;
                    channelConfigValue.FilterConfig = filter;
                    // The hardware call decides the result; a false from SetConfig is returned
                    // without queuing an error.
                    return channelObject.SetConfig(channelConfigValue);
                }
                else if (channelObject != null && channelObject.IsOnline && channelObject.FilterSupport)
                {
                    // Other filter-capable channels take the new filter directly in
                    // ChannelSettings.
                    channelObject.ChannelSettings.FilterConfig = filter;
                    return true;
                }
                else
                {
                    // Covers unknown names, offline channels, and channels without FilterSupport.
                    AddMessageToErrorQueue(ExecutionError.HardwareNotAvailable_221, commandInfo);
                    return false;
                }
            }
            catch (Exception e)
            {
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Replies "1" or "0" for whether data statistics are enabled on the named channel. The
        /// gate mirrors GetCalibratorFilterEnable, using StatisticSupport and DataStatisticsConfig
        /// instead.
        /// </summary>
        private static bool GetCalibratorStatisticEnable(CommandInfo commandInfo)
        {
            try
            {
                BaseChannel channelObject = null;

                switch (commandInfo.ParamInfo[0].Value)
                {
                    case "CH1":
                        channelObject = Temperature.Entity.CurrentMChannel1;
                        break;
                    case "CH2":
                        channelObject = Temperature.Entity.CurrentMChannel2;
                        break;
                    case "EMPA":
                        channelObject = ExternalModules.Entity.ExtPA;
                        break;
                    case "EMPB":
                        channelObject = ExternalModules.Entity.ExtPB;
                        break;
                    case "EMHA":
                        channelObject = ExternalModules.Entity.ExtHA;
                        break;
                    case "EMHB":
                        channelObject = ExternalModules.Entity.ExtHB;
                        break;
                }

                // DataStatisticsConfig must be non-null as well as supported, because its Enable
                // flag is read next.
                if (channelObject != null && channelObject.IsOnline && channelObject.StatisticSupport && channelObject.ChannelSettings.DataStatisticsConfig != null)
                {
                    bool returnValue = channelObject.ChannelSettings.DataStatisticsConfig.Enable;
                    SelreFen.Protocols.SCPI.ScpiListener.Entity.WriteToOutBuffer(returnValue ? "1" : "0");
                    return true;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.HardwareNotAvailable_221, commandInfo);
                    return false;
                }
            }
            catch (Exception e)
            {
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Turns data statistics on or off for the named channel, through SetConfig for pressure
        /// channels and through ChannelSettings for the rest.
        /// </summary>
        private static bool SetCalibratorStatisticEnable(CommandInfo commandInfo)
        {
            try
            {
                // As with the filter flag, only the exact string "1" enables; every other value
                // disables.
                bool StatisticValue = commandInfo.ParamInfo[1].Value.Equals("1");

                BaseChannel channelObject = null;

                switch (commandInfo.ParamInfo[0].Value)
                {
                    case "CH1":
                        channelObject = Temperature.Entity.CurrentMChannel1;
                        break;
                    case "CH2":
                        channelObject = Temperature.Entity.CurrentMChannel2;
                        break;
                    case "EMPA":
                        channelObject = ExternalModules.Entity.ExtPA;
                        break;
                    case "EMPB":
                        channelObject = ExternalModules.Entity.ExtPB;
                        break;
                    case "EMHA":
                        channelObject = ExternalModules.Entity.ExtHA;
                        break;
                    case "EMHB":
                        channelObject = ExternalModules.Entity.ExtHB;
                        break;
                }

                // The type test is false for a null channel, so no separate null check is needed
                // here. An offline pressure channel falls through to the generic check below,
                // which fails on IsOnline and reports HardwareNotAvailable_221.
                if (channelObject is BRILERO.Module.BaseChannels.PressureChannel)
                {
                    if (channelObject.IsOnline)
                    {
                        PressureConfig channelConfigValue = (PressureConfig)channelObject.CurrentConfig;
                        // A fresh DataStatisticsConfig is built from the flag alone, so nothing
                        // from the previous statistics config is carried over.
                        DataStatisticsConfig dataStatisticsConfig = new DataStatisticsConfig(StatisticValue);
                        channelConfigValue.DataStatisticsConfig = dataStatisticsConfig;
                        return channelObject.SetConfig(channelConfigValue);

                    }
                }
                // Non-pressure path: it needs StatisticSupport and an existing config. The
                // existing config is then replaced by one built from the flag alone.
                if (channelObject != null && channelObject.IsOnline && channelObject.StatisticSupport && channelObject.ChannelSettings.DataStatisticsConfig != null)
                {
                    channelObject.ChannelSettings.DataStatisticsConfig = new DataStatisticsConfig(StatisticValue);
                    return true;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.HardwareNotAvailable_221, commandInfo);
                    return false;
                }
            }
            catch (Exception e)
            {
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Replies with the integer unit id of an external pressure module's PV. Only EMPA and EMPB
        /// are accepted.
        /// </summary>
        private static bool GetMeasureExtUnit(CommandInfo commandInfo)
        {
            try
            {
                BaseChannel channelObject;
                // Names are compared exactly, so "empa" and every other name skip both branches
                // and reach the InvalidWhileInLocal_201 at the end.
                if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
                {
                    channelObject = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
                    int returnValue = -1;
                    if (BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        // The reply is the numeric Unit.Id, the same id SetMeasureExtUnit takes as
                        // input, not a unit name.
                        returnValue = channelObject.PV.Unit.Id;
                    }
                    else
                    {
                        // An offline module reports InvalidWhileInLocal_201 rather than the
                        // HardwareNotAvailable_221 the channel-setting handlers use.
                        AddMessageToErrorQueue(ExecutionError.InvalidWhileInLocal_201, commandInfo);
                        return false;
                    }
                    ScpiListener.Entity.WriteToOutBuffer(returnValue.ToString());
                    return true;
                }
                else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
                {
                    channelObject = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
                    int returnValue = -1;
                    if (BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        returnValue = channelObject.PV.Unit.Id;
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.InvalidWhileInLocal_201, commandInfo);
                        return false;
                    }
                    ScpiListener.Entity.WriteToOutBuffer(returnValue.ToString());
                    return true;
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
            // Reached when the name is neither EMPA nor EMPB.
            AddMessageToErrorQueue(ExecutionError.InvalidWhileInLocal_201, commandInfo);
            return false;
        }
        /// <summary>
        /// Changes the unit of external pressure module EMPA or EMPB, given a numeric unit id in
        /// the second parameter.
        /// </summary>
        private static bool SetMeasureExtUnit(CommandInfo commandInfo)
        {
            try
            {
                BaseChannel channelObject;
                if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
                {
                    channelObject = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;
                    // A non-numeric or missing id throws here and is reported by the outer catch
                    // as AddressError_200, not as DataOutOfRange_220.
                    int unitID = int.Parse(commandInfo.ParamInfo[1].Value);
                    // The unit is looked up before the online check, so a bad id on an offline
                    // module still goes through this lookup first.
                    SelreFen.Application.Core.Unit newUnit = SelreFen.Application.Core.Units.GetUnitById(unitID);
                    if (BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        // The cast assumes ExtPA is a PressureChannel, since SetUnit is only
                        // reached through that type. SetUnit's result is returned as is.
                        return ((PressureChannel)channelObject).SetUnit(newUnit);
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.InvalidWhileInLocal_201, commandInfo);
                        return false;
                    }
                }
                else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
                {
                    channelObject = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
                    int unitID = int.Parse(commandInfo.ParamInfo[1].Value);
                    SelreFen.Application.Core.Unit newUnit = SelreFen.Application.Core.Units.GetUnitById(unitID);
                    if (BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        return ((PressureChannel)channelObject).SetUnit(newUnit);
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.InvalidWhileInLocal_201, commandInfo);
                        return false;
                    }
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
            // Reached for any name other than EMPA or EMPB.
            AddMessageToErrorQueue(ExecutionError.InvalidWhileInLocal_201, commandInfo);
            return false;
        }
        /// <summary>
        /// Replies with the digits setting from the PressureConfig of EMPA or EMPB.
        /// </summary>
        private static bool GetMeasureExtDecimal(CommandInfo commandInfo)
        {
            try
            {
                BaseChannel channelObject = null;
                if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
                {
                    channelObject = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;

                }
                else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
                {
                    channelObject = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
                }
                // Any other name leaves channelObject null and ends in InvalidWhileInLocal_201,
                // the same code an offline module gets.
                if (channelObject != null && channelObject.IsOnline)
                {
                    // Digits is read from CurrentConfig cast to PressureConfig. A different config
                    // type would throw and be reported as AddressError_200.
                    ScpiListener.Entity.WriteToOutBuffer(((PressureConfig)channelObject.CurrentConfig).Digits.ToString());
                    return true;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.InvalidWhileInLocal_201, commandInfo);
                    return false;
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Sets the displayed digits of EMPA or EMPB through the pressure config and SetConfig.
        /// </summary>
        private static bool SetMeasureExtDecimal(CommandInfo commandInfo)
        {
            try
            {
                BaseChannel channelObject = null;
                if (commandInfo.ParamInfo[0].Value.Equals("EMPA"))
                {
                    channelObject = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPA;

                }
                else if (commandInfo.ParamInfo[0].Value.Equals("EMPB"))
                {
                    channelObject = BRILERO.Module.ExternalModules.ExternalModules.Entity.ExtPB;
                }
                // The value is parsed before the channel check. A non-integer therefore gives
                // AddressError_200 from the outer catch, even for an unknown channel name.
                int digits = int.Parse(commandInfo.ParamInfo[1].Value);
                // Accepted range is 3..6 inclusive: "3" and "6" pass, while "2" and "7" give
                // DataOutOfRange_220.
                if (digits < 3 || digits > 6)
                {
                    AddMessageToErrorQueue(ExecutionError.DataOutOfRange_220, commandInfo);
                    return false;
                }

                // Unknown names and offline modules both report InvalidWhileInLocal_201.
                if (channelObject != null && channelObject.IsOnline)
                {
                    // Digits is changed on the channel's CurrentConfig and then sent with
                    // SetConfig, whose result becomes the handler's result. For example, "EMPA,4"
                    // sets Digits to 4.
                    PressureConfig pressureConfig = (PressureConfig)channelObject.CurrentConfig;
                    pressureConfig.Digits = digits;
                    return channelObject.SetConfig(pressureConfig);
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.InvalidWhileInLocal_201, commandInfo);
                    return false;
                }
            }
            catch
            {
                // Catches exceptions from parsing, the config cast and SetConfig alike, all
                // reported as AddressError_200.
                AddMessageToErrorQueue(ExecutionError.AddressError_200, commandInfo);
                return false;
            }
        }
    }
}
