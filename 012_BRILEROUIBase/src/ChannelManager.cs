/*
 * Keeps one shared list of active measurement channels and rebuilds it whenever the manager mode
 * changes. Thermometer mode uses four fixed slots: temperature module channels 1 and 2, then the
 * A-side and B-side external modules. DataLogger mode grows the list as channels are added, and
 * ChannelCalibration keeps one slot. The Mode setter tears down the old state by unsubscribing
 * module events and turning off over-range alarms, then calls the matching Initialize method. The
 * public LoadChannel and GetChannelList dispatch on the mode to per-mode helpers, which all reach
 * devices through the protected LoadChannel. The public entry points and the initializers lock the
 * static _SyncObject; the lock is re-entrant on the same thread, so nested calls can lock it
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using BRILERO.Module.Base;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.Common;

using BRILERO.Module.Temperature;
using BRILERO.Module.Temperature.Channels;

using BRILERO.Module.ExternalModules;
using BRILERO.BGM111;
using Resources;

namespace BRILERO.UI.Base
{
    public class ChannelManager
    {
        #region Fields
        /// <summary>
        /// Backing delegate for OnEPMAChanged; ChannelCalibrationLoadChannel invokes it directly
        /// when an external TC1 channel is loaded.
        /// </summary>
        private OnEPMAChangedEventHandler OnEPMAChangedEvent = null;
        /// <summary>
        /// Backing delegate for OnEPMBChanged, raised the same way for TC2.
        /// </summary>
        private OnEPMBChangedEventHandler OnEPMBChangedEvent = null;
        /// <summary>
        /// The mode that the channel manager uses
        /// </summary>
        protected ManagerMode _Mode = ManagerMode.Home;
        /// <summary>
        /// The list of current channels.
        /// </summary>
        protected List<BaseChannel> _CurrentChannels = new List<BaseChannel>();

        #endregion Fields

        #region Constructors

        public ChannelManager()
        { }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets or sets the mode that the channel manager uses.
        /// </summary>
        public ManagerMode Mode
        {
            get { return _Mode; }
            set
            {
                // The mode switch and list rebuild happen under the shared lock, so a reader
                // through CurrentChannels or GetChannelList never sees a half-built list for the
                // new mode.
                lock (_SyncObject)
                {
                    // Setting the current mode again does nothing, so the same mode can only be
                    // re-initialized by switching to another mode and back.
                    if (_Mode != value)
                    {
                        // Event handlers are removed before teardown so that no external-module
                        // status change writes into slots 2 or 3 while the list is being replaced.
                        // RegisterEvents(false) only removes the handlers and adds none.
                        RegisterEvents(false);
                        // Runs on every mode change, whatever the previous mode was. It turns off
                        // the over-range alarm on each non-pressure channel still in the old list.
                        // Example: leaving Thermometer for DataLogger clears alarms on slots 0–3,
                        // and then InitializeDataLogger replaces the list with an empty one.
                        ExitThermometer();

                        switch (value)
                        {
                            case ManagerMode.Home:

                                // Home only records the mode and keeps the old channel list.
                                // LoadChannel and GetChannelList then do nothing in this mode.
                                _Mode = ManagerMode.Home;
                                break;

                            case ManagerMode.Thermometer:

                                InitializeThermometer();
                                break;

                            case ManagerMode.DataLogger:

                                InitializeDataLogger();
                                break;

                            case ManagerMode.ChannelCalibration:

                                InitializeChannelCalibration();
                                break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets the list of current channels
        /// </summary>
        public List<BaseChannel> CurrentChannels
        {
            // Returns a new list on each read, so adding or removing entries on the result does
            // not change the manager's slots. The channel objects themselves are shared with the
            // manager.
            get { return new List<BaseChannel>(_CurrentChannels); }
        }

        #endregion Properties

        #region Events
        /// <summary>
        /// Occurs when the OnEPMAChangedEvent event
        /// </summary>
        public event OnEPMAChangedEventHandler OnEPMAChanged
        {
            // MethodImplOptions.Synchronized locks this instance for add and remove. That lock is
            // separate from _SyncObject.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { OnEPMAChangedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { OnEPMAChangedEvent -= value; }
        }

        /// <summary>
        /// Occurs when the OnEPMBChangedEventHandler event
        /// </summary>
        public event OnEPMBChangedEventHandler OnEPMBChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { OnEPMBChangedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { OnEPMBChangedEvent -= value; }
        }

        #endregion Events

        #region Static

        /// <summary>
        /// Sync object for blocking multiple threads
        /// </summary>
        protected static Object _SyncObject = new Object();

        /// <summary>
        /// The single instance of this class
        /// </summary>
        protected static ChannelManager _Entity = null;

        /// <summary>
        /// Gets the single entity of this manager
        /// </summary>
        public static ChannelManager Entity
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // creating an instance.
                if (_Entity == null)
                {
                    lock (_SyncObject)
                    {
                        if (_Entity == null)
                        {
                            _Entity = new ChannelManager();
                        }
                    }
                }
                return _Entity;
            }
        }

        #endregion "Static"

        #region Data Logger

        /// <summary>
        /// Defines the channel no for data logger
        /// </summary>
        public enum DataLoggerChannelNo
        {
            /// <summary>
            /// Use this when loading new channels
            /// </summary>
            AddedEnabled = -1,
            /// <summary>
            /// AddedEnabled = -1 matches the channelNo value that DataLoggerGetChannelList treats
            /// as "offer channels for a new row".
            /// </summary>
            TM_TC1 = 0,
            TM_RTD1 = 1,
            TM_TC2 = 2,
            TM_RTD2 = 3,
            ExtA = 4,
            ExtB = 5,
            ATM = 6
        }

        protected void InitializeDataLogger()
        {
            lock (_SyncObject)
            {
                _Mode = ManagerMode.DataLogger;
                // The data logger starts with no channels. Rows are appended or replaced by
                // DataLoggerLoadChannel.
                _CurrentChannels = new List<BaseChannel>();
            }
        }

        /// <summary>
        /// Clear all the channels for the data logger.
        /// </summary>
        /// <returns></returns>
        public bool DataLoggerClearChannels()
        {
            bool result = false;
            lock (_SyncObject)
            {
                // Returns true in DataLogger mode even when the list was already empty; it returns
                // false in every other mode.
                if (_Mode == ManagerMode.DataLogger)
                {
                    if (_CurrentChannels.Count > 0)
                    {
                        // Each channel gets its stop hook before the list is cleared, so the hook
                        // still sees the channel while it is listed.
                        foreach (var ch in _CurrentChannels)
                        {
                            DataLoggerOnStopUsingChannel(ch);
                        }
                        _CurrentChannels.Clear();
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes a specified channel by index for data logger.
        /// </summary>
        /// <param name="channelIndex">The index of the channel to remove</param>
        /// <returns></returns>
        public bool DataLoggerRemoveChannel(int channelIndex)
        {
            bool result = false;
            lock (_SyncObject)
            {
                // Reads the Mode property inside the lock. The getter takes no lock, so this
                // cannot deadlock. A negative index or one past the end leaves the list unchanged
                // and returns false.
                if (Mode == ManagerMode.DataLogger && channelIndex >= 0)
                {
                    if (_CurrentChannels.Count > channelIndex)
                    {
                        DataLoggerOnStopUsingChannel(_CurrentChannels[channelIndex]);
                        _CurrentChannels.RemoveAt(channelIndex);
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Enables a channel by setting its function type.
        /// </summary>
        /// <param name="type">The type of channel to use</param>
        /// <param name="config">The new configuration when load temperature channel</param>
        protected bool DataLoggerLoadChannel(FunctionType type, ChannelConfig config)
        {
            // GetModuleType returns None for any type it does not map, including the voltage
            // types, so those are rejected before the search.
            ModuleType module = GetModuleType(type);
            if (module == ModuleType.None) return false;

            int findIndex = -1;

            // Looks for the row that the new type must replace. A row with the same type matches,
            // and so does a row whose type is the other half of the same physical input: TM_TC1
            // with TM_RTD1, and TM_TC2 with TM_RTD2. Example: with rows [TM_TC1, ATM], loading
            // TM_RTD1 gives findIndex 0.
            if (_CurrentChannels.Count > 0)
            {
                int i = 0;
                foreach (var ch in _CurrentChannels)
                {
                    if (ch.FunctionType == type)
                    {
                        findIndex = i;
                    }

                    switch (type)
                    {
                        case FunctionType.TM_TC1:
                            if (ch.FunctionType == FunctionType.TM_RTD1)
                            {
                                findIndex = i;
                            }
                            break;
                        case FunctionType.TM_RTD1:
                            if (ch.FunctionType == FunctionType.TM_TC1)
                            {
                                findIndex = i;
                            }
                            break;
                        case FunctionType.TM_TC2:
                            if (ch.FunctionType == FunctionType.TM_RTD2)
                            {
                                findIndex = i;
                            }
                            break;
                        case FunctionType.TM_RTD2:
                            if (ch.FunctionType == FunctionType.TM_TC2)
                            {
                                findIndex = i;
                            }
                            break;
                    }

                    // Stops at the first match, so i still holds that row's index. The i++ below
                    // runs only for rows that did not match.
                    if (findIndex > -1)
                        break;

                    i++;
                }
            }

            BaseChannel newCh;
            // Calls the device load first, so a failed load leaves the rows unchanged and returns
            // false.
            bool loaded = LoadChannel(type, false, false, config, out newCh);

            if (loaded && newCh != null)
            {
                // With no matching row the channel is appended. Otherwise the old row gets its
                // stop hook and is overwritten in place, which keeps the row order. In the TM_RTD1
                // example above, the rows become [TM_RTD1, ATM].
                if (findIndex == -1)
                {
                    _CurrentChannels.Add(newCh);
                }
                else
                {
                    DataLoggerOnStopUsingChannel(_CurrentChannels[findIndex]);
                    _CurrentChannels[findIndex] = newCh;
                }

                DataLoggerOnStartUsingChannel(newCh);
            }

            return loaded;
        }

        protected bool DataLoggerOnStopUsingChannel(BaseChannel targetChannel)
        {
            return true;
        }

        /// <summary>
        /// Logging channels have their over-range alarm turned on when they start being used. This
        /// is the counterpart of the alarm shutdown done when the mode is left.
        /// </summary>
        protected bool DataLoggerOnStartUsingChannel(BaseChannel targetChannel)
        {
            targetChannel.OverRangeAlarmEnabled = true;
            return true;
        }

        protected List<BaseChannel> DataLoggerGetChannelList(int channelNo)
        {
            List<BaseChannel> result = null;

            // For channelNo -1 the method offers channels for a new row. The four
            // temperature-module types and ATM are always candidates, and each external type is
            // added only while its module is online.
            if (channelNo == -1) // Adding New
            {
                List<FunctionType> list = new List<FunctionType>()
                {
                    FunctionType.TM_TC1,FunctionType.TM_RTD1,
                    FunctionType.TM_TC2,FunctionType.TM_RTD2,
                    FunctionType.ATM
                };

                if (ExternalModules.Entity.ExtHA.IsOnline)
                {
                    list.Add(FunctionType.RTD1);
                }
                if (ExternalModules.Entity.ExtHB.IsOnline)
                {
                    list.Add(FunctionType.RTD2);
                }

                if (ExternalModules.Entity.ExtPA.IsOnline)
                {
                    list.Add(FunctionType.TC1);
                }
                if (ExternalModules.Entity.ExtPB.IsOnline)
                {
                    list.Add(FunctionType.TC2);
                }

                // Removes every type already used by a row, and also its paired type on the same
                // input. Example: with rows [TM_RTD1], both TM_RTD1 and TM_TC1 are removed, so no
                // channel-1 entries are offered.
                if (_CurrentChannels.Count > 0)
                {
                    foreach (var ch in _CurrentChannels)
                    {
                        if (list.Contains(ch.FunctionType))
                            list.Remove(ch.FunctionType);

                        switch (ch.FunctionType)
                        {
                            case FunctionType.TM_TC1:
                                if (list.Contains(FunctionType.TM_RTD1))
                                {
                                    list.Remove(FunctionType.TM_RTD1);
                                }
                                break;
                            case FunctionType.TM_RTD1:
                                if (list.Contains(FunctionType.TM_TC1))
                                {
                                    list.Remove(FunctionType.TM_TC1);
                                }
                                break;
                            case FunctionType.TM_TC2:
                                if (list.Contains(FunctionType.TM_RTD2))
                                {
                                    list.Remove(FunctionType.TM_RTD2);
                                }
                                break;
                            case FunctionType.TM_RTD2:
                                if (list.Contains(FunctionType.TM_TC2))
                                {
                                    list.Remove(FunctionType.TM_TC2);
                                }
                                break;
                        }
                    }
                }

                // Returns null when every candidate is used, not an empty list. Each remaining
                // type is expanded into concrete channel objects by the overload below.
                if (list.Count > 0)
                {
                    result = new List<BaseChannel>();
                    foreach (var type in list)
                    {
                        DataLoggerGetChannelList(type, result);
                    }
                }
            }
            else if (channelNo >= 0 && channelNo < _CurrentChannels.Count)
            {
                result = new List<BaseChannel>();
                // The list is built by the overload, which fills it in place.
                DataLoggerGetChannelList(CurrentChannels[channelNo].FunctionType, result);
            }

            return result;
        }

        protected void DataLoggerGetChannelList(FunctionType functionType, List<BaseChannel> channelList)
        {
            switch (functionType)
            {
                // Both types of input 1 expand to every channel of the module's channel-1
                // dictionary except TM_Volt1. The module must be online, otherwise nothing is
                // added.
                case FunctionType.TM_TC1:
                case FunctionType.TM_RTD1:
                    if (Temperature.Entity.IsOnline)
                    {
                        foreach (var dic1 in Temperature.MChannel1Dic.Values)
                        {
                            // Skips any channel whose function type is already in the result. When
                            // TM_TC1 and TM_RTD1 both stay candidates, the dictionary is walked
                            // twice, but each channel is added once.
                            if (channelList.FirstOrDefault(p => p.FunctionType == dic1.FunctionType) == null && dic1.FunctionType != FunctionType.TM_Volt1)
                            {
                                channelList.Add(dic1);
                            }
                        }
                    }
                    break;
                case FunctionType.TM_TC2:
                case FunctionType.TM_RTD2:
                    if (Temperature.Entity.IsOnline)
                    {
                        foreach (var dic2 in Temperature.MChannel2Dic.Values)
                        {
                            if (channelList.FirstOrDefault(p => p.FunctionType == dic2.FunctionType) == null && dic2.FunctionType != FunctionType.TM_Volt2)
                            {
                                channelList.Add(dic2);
                            }
                        }
                    }
                    break;
                // External and barometric types add their single module object only while it is
                // online. DataLoggerGetChannelList(-1) always lists ATM as a candidate, but it
                // drops out here when the barometric module is offline.
                case FunctionType.TC1:
                    if (ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPA);
                    }
                    break;
                case FunctionType.TC2:
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtPB);
                    }
                    break;
                case FunctionType.ATM:
                    if (BMP.Entity.IsOnline)
                    {
                        channelList.Add(BMP.Entity);
                    }
                    break;
                case FunctionType.RTD1:
                    if (ExternalModules.Entity.ExtHA.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtHA);
                    }
                    break;
                case FunctionType.RTD2:
                    if (ExternalModules.Entity.ExtHB.IsOnline)
                    {
                        channelList.Add(ExternalModules.Entity.ExtHB);
                    }
                    break;
            }
        }

        #endregion Data Logger

        #region Thermometer

        protected void InitializeThermometer()
        {
            lock (_SyncObject)
            {
                _Mode = ManagerMode.Thermometer;
                // Thermometer mode always uses exactly four slots. Slots 0 and 1 are the module's
                // current channels 1 and 2. Slots 2 and 3 start as null and are filled by the
                // external-module status handlers, which index them directly.
                _CurrentChannels = new List<BaseChannel>()
                {
                    Temperature.Entity.CurrentMChannel1,
                    Temperature.Entity.CurrentMChannel2,
                    null,null
                };

                // A closed channel is not reloaded; its slot keeps the module's current channel
                // from the initializer. If the saved type fails to load, the slot falls back to
                // the module's current channel and that channel's type is written back to the
                // settings, so the next start does not retry the failed type.
                if (!Ch1Closed && !ThermometerLoadChannel(ThemometerChannelSettings.MChannel1Type, null))
                {
                    _CurrentChannels[0] = Temperature.Entity.CurrentMChannel1;
                    ThemometerChannelSettings.MChannel1Type = _CurrentChannels[0].FunctionType;
                }

                if (!Ch2Closed && !ThermometerLoadChannel(ThemometerChannelSettings.MChannel2Type, null))
                {
                    _CurrentChannels[1] = Temperature.Entity.CurrentMChannel2;
                    ThemometerChannelSettings.MChannel2Type = _CurrentChannels[1].FunctionType;
                }

                // Turns on over-range alarms for the slots filled so far. It runs before
                // RegisterEvents, so slots 2 and 3 are still null at this point.
                CalibratorOnStartUsingMeasureChannel();
                // Subscribes to the external-module events and immediately syncs slots 2 and 3
                // with which external modules are online.
                RegisterEvents(true);
            }
        }

        /// <summary>
        /// Keeps external cold-junction compensation consistent across the two inputs. When one
        /// input is loaded as a thermocouple using EXT CJC, the other input is switched to RTD, and
        /// its sensor is set to the thermocouple config's ExtCJCSensor. This happens only if that
        /// other input is an RTD or a thermocouple that does not itself use EXT CJC. If config is
        /// null, the stored config of that type in the module dictionary is used. RTD and other
        /// types fall through the switch unchanged.
        /// </summary>
        public void SetChannelUnknow_ExtCjcEnabled(FunctionType type, ChannelConfig config)
        {
            switch (type)
            {
                case FunctionType.TM_TC1://ch_1
                    TCConfig tcConfig = null;
                    if (config == null)
                    {
                        tcConfig = Temperature.MChannel1Dic[type].CurrentConfig as TCConfig;
                    }
                    else
                    {
                        tcConfig = config as TCConfig;
                    }
                    // Example: loading TM_TC1 with CjcType EXT while slot 1 holds TM_TC2 with
                    // internal CJC reloads slot 1 as TM_RTD2 and copies ExtCJCSensor into its
                    // RTDConfig. If slot 1 already holds a TC2 with EXT CJC, nothing changes.
                    if (tcConfig != null && tcConfig.CjcType == CJCType.EXT &&
                        _CurrentChannels.Count >= 2 &&
                        _CurrentChannels[1] != null &&
                        ((_CurrentChannels[1].FunctionType == FunctionType.TM_TC2 &&
                        (_CurrentChannels[1] as TC_MChannel).CjcChannel.CjcType != CJCType.EXT) ||
                        _CurrentChannels[1].FunctionType == FunctionType.TM_RTD2)
                        )
                    {
                        // This nested ThermometerLoadChannel(TM_RTD2) calls back into this method
                        // with TM_RTD2, which matches no case, so the recursion stops after one
                        // level.
                        bool loaded = ThermometerLoadChannel(FunctionType.TM_RTD2, null);

                        if (loaded)
                        {
                            RTDConfig rtdCfg = _CurrentChannels[1].CurrentConfig as RTDConfig;
                            rtdCfg.Sensor = tcConfig.ExtCJCSensor;

                            // SetConfig goes through the CurrentChannels copy, but it reaches the
                            // same channel object as _CurrentChannels[1], so the new sensor
                            // applies to the live slot.
                            CurrentChannels[1].SetConfig(rtdCfg);
                        }
                    }
                    break;

                case FunctionType.TM_TC2://ch_2
                    if (config == null)
                    {
                        tcConfig = Temperature.MChannel2Dic[type].CurrentConfig as TCConfig;
                    }
                    else
                    {
                        tcConfig = config as TCConfig;
                    }

                    if (tcConfig != null && tcConfig.CjcType == CJCType.EXT &&
                        _CurrentChannels.Count >= 2 &&
                        _CurrentChannels[0] != null &&
                        ((_CurrentChannels[0].FunctionType == FunctionType.TM_TC1 &&
                        (_CurrentChannels[0] as TC_MChannel).CjcChannel.CjcType != CJCType.EXT) ||
                        _CurrentChannels[0].FunctionType == FunctionType.TM_RTD1)
                        )
                    {
                        bool loaded = ThermometerLoadChannel(FunctionType.TM_RTD1, null);

                        if (loaded)
                        {
                            RTDConfig rtdCfg = _CurrentChannels[0].CurrentConfig as RTDConfig;
                            rtdCfg.Sensor = tcConfig.ExtCJCSensor;

                            CurrentChannels[0].SetConfig(rtdCfg);
                        }
                    }
                    break;
            }
        }

        protected bool ThermometerLoadChannel(FunctionType type, ChannelConfig config)
        {
            // Runs before the load, so the partner input is already switched to RTD when this
            // input's thermocouple config is applied.
            SetChannelUnknow_ExtCjcEnabled(type, config);

            BaseChannel newCh;
            bool loaded = LoadChannel(type, false, false, config, out newCh);

            if (loaded)
            {
                switch (type)
                {
                    case FunctionType.TM_TC1:
                    case FunctionType.TM_RTD1:
                        // After a successful load the slot is refreshed from the module's current
                        // channel, and its type is saved to the thermometer settings.
                        // InitializeThermometer reloads that saved type next time. The alarm is
                        // turned on because the newly loaded channel starts without one.
                        _CurrentChannels[0] = Temperature.Entity.CurrentMChannel1;
                        ThemometerChannelSettings.MChannel1Type = _CurrentChannels[0].FunctionType;
                        _CurrentChannels[0].OverRangeAlarmEnabled = true;
                        break;

                    case FunctionType.TM_TC2:
                    case FunctionType.TM_RTD2:
                        _CurrentChannels[1] = Temperature.Entity.CurrentMChannel2;
                        ThemometerChannelSettings.MChannel2Type = _CurrentChannels[1].FunctionType;
                        _CurrentChannels[1].OverRangeAlarmEnabled = true;
                        break;
                }
            }

            return loaded;
        }

        /// <summary>
        /// Slot 0 offers the channel-1 dictionary and slot 1 the channel-2 dictionary. Any other
        /// slot number returns null.
        /// </summary>
        protected List<BaseChannel> ThermometerGetChannelList(int channelNo)
        {
            List<BaseChannel> result = null;

            if (Temperature.Entity.LiveData.AutoDetectEnabled)
            {
            }
            else
            {
                switch (channelNo)
                {
                    case 0:
                        result = new List<BaseChannel>();
                        result.AddRange(Temperature.MChannel1Dic.Values.ToArray());
                        break;
                    case 1:
                        result = new List<BaseChannel>();
                        result.AddRange(Temperature.MChannel2Dic.Values.ToArray());
                        break;
                }

                // Drops the final entry in the dictionary's enumeration order, so that entry is
                // never offered as a thermometer choice.
                if (result != null && result.Count > 0)
                    result.RemoveAt(result.Count - 1);
            }

            return result;
        }

        /// <summary>
        /// Always removes before adding. Removing a delegate that is not subscribed has no effect,
        /// and delegates created from the same target and method compare equal. So calling this
        /// with true any number of times leaves one subscription per module. ExtPA and ExtHA share
        /// the A handler, and ExtPB and ExtHB share the B handler.
        /// </summary>
        private void RegisterEvents(bool register)
        {
            ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
            ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);
            ExternalModules.Entity.ExtHA.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
            ExternalModules.Entity.ExtHB.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);

            if (register)
            {
                ExternalModules.Entity.ExtPA.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
                ExternalModules.Entity.ExtPB.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);
                ExternalModules.Entity.ExtHA.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtA_OnModuleStatusChanged);
                ExternalModules.Entity.ExtHB.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtB_OnModuleStatusChanged);

                // The handlers ignore their arguments and read each module's IsOnline directly.
                // These calls, with dummy arguments, bring slots 2 and 3 up to date right after
                // subscribing.
                ExtA_OnModuleStatusChanged(null, ModuleStatus.Offline);
                ExtB_OnModuleStatusChanged(null, ModuleStatus.Offline);
            }
        }

        private void ExtB_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            // The mode check keeps the handler from indexing slot 3 outside Thermometer mode,
            // where the list may be shorter.
            if (_Mode == ManagerMode.Thermometer)
            {
                lock (_SyncObject)
                {
                    // PB is preferred over HB when both are online. With neither online, the slot
                    // becomes null, which the alarm loops and UI readers must tolerate.
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                        _CurrentChannels[3] = ExternalModules.Entity.ExtPB;
                    else if (ExternalModules.Entity.ExtHB.IsOnline)
                        _CurrentChannels[3] = ExternalModules.Entity.ExtHB;
                    else
                        _CurrentChannels[3] = null;
                }
            }
        }

        private void ExtA_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            if (_Mode == ManagerMode.Thermometer)
            {
                lock (_SyncObject)
                {
                    // Same choice for the A side: PA first, then HA, else null.
                    if (ExternalModules.Entity.ExtPA.IsOnline)
                        _CurrentChannels[2] = ExternalModules.Entity.ExtPA;
                    else if (ExternalModules.Entity.ExtHA.IsOnline)
                        _CurrentChannels[2] = ExternalModules.Entity.ExtHA;
                    else
                        _CurrentChannels[2] = null;
                }
            }
        }

        protected void ExitThermometer()
        {
            CalibratorOnStopUsingMeasureChannel();
        }

        protected bool CalibratorOnStopUsingMeasureChannel()
        {
            BaseChannel ch;
            // Walks a snapshot of the singleton's channels, so status handlers that replace slots
            // during the walk do not disturb the enumeration.
            using (var enumerator = Entity.CurrentChannels.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ch = enumerator.Current;
                    // Null slots are skipped, and pressure channels keep their over-range alarm
                    // when the mode is left.
                    if (ch != null && !(ch is PressureChannel))
                    {
                        ch.OverRangeAlarmEnabled = false;
                    }
                }
            }
            return true;
        }

        protected bool CalibratorOnStartUsingMeasureChannel()
        {
            BaseChannel ch;
            using (var enumerator = Entity.CurrentChannels.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ch = enumerator.Current;
                    if (ch != null)
                    {
                        ch.OverRangeAlarmEnabled = true;
                    }
                }
            }
            return true;
        }

        #endregion Thermometer

        #region Channel Calibration

        protected void InitializeChannelCalibration()
        {
            lock (_SyncObject)
            {
                _Mode = ManagerMode.ChannelCalibration;
                // Calibration works on one slot, initially the module's current channel 1. Every
                // successful load in this mode writes into that slot.
                _CurrentChannels = new List<BaseChannel>()
                {
                    Temperature.Entity.CurrentMChannel1
                };
            }
        }

        protected bool ChannelCalibrationLoadChannel(FunctionType type, ChannelConfig config)
        {
            BaseChannel newCh;
            // Loads with noSave true, which is passed to the temperature module, so calibration
            // choices are kept out of the module's saved state. Unlike Thermometer mode, no CJC
            // partner switching is done.
            bool loaded = LoadChannel(type, true, true, config, out newCh);

            if (loaded)
            {
                switch (type)
                {
                    case FunctionType.TM_TC1:
                    case FunctionType.TM_RTD1:
                        _CurrentChannels[0] = Temperature.Entity.CurrentMChannel1;
                        _CurrentChannels[0].OverRangeAlarmEnabled = true;
                        break;

                    case FunctionType.TM_TC2:
                    case FunctionType.TM_RTD2:
                        _CurrentChannels[0] = Temperature.Entity.CurrentMChannel2;
                        _CurrentChannels[0].OverRangeAlarmEnabled = true;
                        break;

                    // For external thermocouple modules the slot takes the module object, and
                    // subscribers of OnEPMAChanged or OnEPMBChanged receive that module. The event
                    // fires only when at least one handler is attached.
                    case FunctionType.TC1:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtPA;
                        if (OnEPMAChangedEvent != null)
                            OnEPMAChangedEvent(ExternalModules.Entity.ExtPA);
                        break;

                    case FunctionType.TC2:
                        _CurrentChannels[0] = ExternalModules.Entity.ExtPB;
                        if (OnEPMBChangedEvent != null)
                            OnEPMBChangedEvent(ExternalModules.Entity.ExtPB);
                        break;
                }
            }

            return loaded;
        }

        #endregion Channel Calibration

        private bool _Ch1Closed;
        /// <summary>
        /// When set, InitializeThermometer skips reloading input 1. CloseCurrentChannel sets it.
        /// </summary>
        public bool Ch1Closed
        {
            get { return _Ch1Closed; }
            set { _Ch1Closed = value; }
        }
        private bool _Ch2Closed;
        public bool Ch2Closed
        {
            get { return _Ch2Closed; }
            set { _Ch2Closed = value; }
        }

        public bool CloseCurrentChannel(FunctionType type)
        {
            bool result = false;
            // The flag is set only when the temperature module reports a successful close. Voltage
            // types count for their input as well as TC and RTD. Any other type can return true
            // without setting a flag.
            if (Temperature.Entity.CloseChannel(type))
            {
                result = true;
                if (type == FunctionType.TM_TC1 || type == FunctionType.TM_RTD1 || type==FunctionType.TM_Volt1)
                    Ch1Closed = true;
                else if (type == FunctionType.TM_TC2 || type == FunctionType.TM_RTD2||type==FunctionType.TM_Volt2)
                    Ch2Closed = true;
            }

            return result;
        }

        #region Load Channel

        /// <summary>
        /// Maps each function type to the module that provides it. The four temperature-module
        /// thermocouple and RTD types share one module, and every unlisted type, such as the
        /// voltage types, maps to None.
        /// </summary>
        public static ModuleType GetModuleType(FunctionType type)
        {
            ModuleType mx = ModuleType.None;
            switch (type)
            {
                case FunctionType.TM_TC1:
                case FunctionType.TM_RTD1:
                case FunctionType.TM_TC2:
                case FunctionType.TM_RTD2:
                    mx = ModuleType.Temperature;
                    break;

                case FunctionType.TC1:
                    mx = ModuleType.External_A;
                    break;

                case FunctionType.TC2:
                    mx = ModuleType.External_B;
                    break;
                    
                case FunctionType.RTD1:
                    mx = ModuleType.External_HA;
                    break;

                case FunctionType.RTD2:
                    mx = ModuleType.External_HB;
                    break;

                case FunctionType.ATM:
                    mx = ModuleType.BMP;
                    break;
            }
            return mx;
        }

        /// <summary>
        /// Returns true and the channel object when the device can provide the type. For
        /// temperature-module types, the module is asked to switch the matching input, and its
        /// current channel for that input is returned. For external and barometric types, only an
        /// online check is made, and the module object itself is returned. Any other type returns
        /// false with targetChannel null.
        /// </summary>
        protected bool LoadChannel(FunctionType type, bool isOriginal, bool noSave, ChannelConfig config, out BaseChannel targetChannel)
        {
            targetChannel = null;
            switch (type)
            {
                case FunctionType.TM_TC1:
                case FunctionType.TM_RTD1:
                    if (Temperature.Entity.LoadMChannel(type, noSave, config))
                    {
                        targetChannel = Temperature.Entity.CurrentMChannel1;
                        return true;
                    }
                    break;

                case FunctionType.TM_TC2:
                case FunctionType.TM_RTD2:
                    if (Temperature.Entity.LoadMChannel(type, noSave, config))
                    {
                        targetChannel = Temperature.Entity.CurrentMChannel2;
                        return true;
                    }
                    break;

                case FunctionType.TC1:
                    if (ExternalModules.Entity.ExtPA.IsOnline)
                    {
                        targetChannel = ExternalModules.Entity.ExtPA;
                        return true;
                    }
                    break;

                case FunctionType.TC2:
                    if (ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        targetChannel = ExternalModules.Entity.ExtPB;
                        return true;
                    }
                    break;

                case FunctionType.RTD1:
                    if (ExternalModules.Entity.ExtHA.IsOnline)
                    {
                        targetChannel = ExternalModules.Entity.ExtHA;
                        return true;
                    }
                    break;

                case FunctionType.RTD2:
                    if (ExternalModules.Entity.ExtHB.IsOnline)
                    {
                        targetChannel = ExternalModules.Entity.ExtHB;
                        return true;
                    }
                    break;

                case FunctionType.ATM:
                    if (BMP.Entity.IsOnline)
                    {
                        targetChannel = BMP.Entity;
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Enables a channel by setting its function type.
        /// </summary>
        /// <param name="type">The type of channel to use</param>
        /// <param name="config">The configuration for this channel</param>
        public bool LoadChannel(FunctionType type, ChannelConfig config)
        {
            // Dispatches to the current mode's loader under the shared lock. In Home mode, nothing
            // is loaded and false is returned.
            lock (_SyncObject)
            {
                bool result = false;
                switch (_Mode)
                {
                    case ManagerMode.Home:
                        break;
                    case ManagerMode.Thermometer:
                        result = ThermometerLoadChannel(type, config);
                        break;
                    case ManagerMode.DataLogger:
                        result = DataLoggerLoadChannel(type, config);
                        break;
                    case ManagerMode.ChannelCalibration:
                        result = ChannelCalibrationLoadChannel(type, config);
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets acceptable channel list from specified 
        /// channel no(ref ManagerMode.ManagerMode).
        /// <para>If channel no equals -1, then acceptable </para>
        /// <para>function types will be given instead. </para>
        /// </summary>
        /// <param name="channelNo">
        /// Specified channel no to gets the list from.
        /// <para>See Notes for acceptable value.</para>
        /// </param>
        /// <returns>Returns the acceptable channel list</returns>
        public List<BaseChannel> GetChannelList(int channelNo)
        {
            List<BaseChannel> result = null;

            lock (_SyncObject)
            {
                // Only Thermometer and DataLogger build lists. In Home and ChannelCalibration the
                // result stays null, so callers must handle null as well as empty lists.
                switch (_Mode)
                {
                    case ManagerMode.Home:
                        break;
                    case ManagerMode.Thermometer:
                        result = ThermometerGetChannelList(channelNo);
                        break;
                    case ManagerMode.DataLogger:
                        result = DataLoggerGetChannelList(channelNo);
                        break;
                    case ManagerMode.ChannelCalibration:
                        break;
                }

                return result;
            }
        }

        #endregion "Load Channel"
    }
}
