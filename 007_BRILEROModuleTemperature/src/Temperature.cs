/*
 * Runs a two-channel temperature module over a serial link as a lazily created singleton. Start-up
 * (InitializeProc, or OnTemperatureWakeupProc after a sleep) powers the module through a GPIO and
 * retries Initialize plus StartBurst. It then selects measure items and starts or resumes two
 * background threads. OnRunning polls live data, keeps CurrentMChannel1 and CurrentMChannel2
 * matched to the reported item codes, passes cold-junction values between sides and pushes
 * readings into the channels. OnModuleDiffPolling steps the differential channel through its
 * states. LoadMChannel waits on events that only OnRunning sets, so it needs polling running.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.Linq;
using BRILERO.Module.Base;
using BRILERO.Module.Temperature.Channels;
using BRILERO.Module.Common;
using BRILERO.Core;
using BRILERO.Core.Module;
using BRILERO.Core.Settings;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Application.Core;
using SelreFen.Application.ExceptionV2;
using SelreFen.Conversion;
using SelreFen.Protocols.Cppi;
using SelreFen.SensorLib;
using SelreFen.IO.Profile;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Temperature.Diagnosis;

namespace BRILERO.Module.Temperature
{
    public class Temperature : BRILERO.Module.Base.IModule
    {
        #region Inner Defines
        /// <summary>
        /// Bus address handed to TMCommands together with CommClient; every module command in this
        /// class goes through that pair.
        /// </summary>
        public const byte Address = 1;
        /// <summary>
        /// Milliseconds used both as the pause between start-up attempts and as the timeout
        /// LoadMChannel allows the polling thread to report a channel or auto-detect change.
        /// </summary>
        private const int AUTODETECT_CHANNELCHANGED_WAITING_TIME = 1000;
        /// <summary>
        /// Rate at which the module is first addressed; Initialize moves to RunningBaudRate through
        /// ChangeBaudRate only after StopBurst has succeeded at this rate.
        /// </summary>
        public const int DefaultBaudRate = 9600;
        /// <summary>
        /// Target rate for ChangeBaudRate inside Initialize; as a mutable static, a new value takes
        /// effect at the next Initialize.
        /// </summary>
        public static uint RunningBaudRate = 115200;
        /// <summary>
        /// Single serial client shared process-wide, opened at DefaultBaudRate with no parity, 8
        /// data bits and two stop bits; its BaudRate is changed in place by ChangeBaudRate and by
        /// the wake-up path.
        /// </summary>
        public static readonly iSerialCommClient CommClient = new iSerialCommClient("COM4", DefaultBaudRate, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.Two);

        public static readonly TMCommands Commands = new TMCommands(CommClient, Address);
        /// <summary>
        /// Set by OnRunning when the AutoDetectEnabled flag in a new frame differs from the
        /// previous one; LoadMChannel resets it before sending a command and waits on it as
        /// confirmation.
        /// </summary>
        internal static AutoResetEvent AutoDetectChangedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set by OnRunning when a measure item changes in a frame where auto-detect did not flip;
        /// LoadMChannel waits on it when switching a side to a different concrete type.
        /// </summary>
        internal static AutoResetEvent ChannelChangedEvent = new AutoResetEvent(false);

        /// <summary>
        /// One shared channel object per function type on side 1: thermocouple, RTD and an
        /// auto-detect placeholder. Switching back to a type reuses the same instance, so its
        /// settings, filter and bound sensor persist across switches.
        /// </summary>
        public static readonly Dictionary<FunctionType, TemperatureMChannel> MChannel1Dic = new Dictionary<FunctionType, TemperatureMChannel>
        {
            { FunctionType.TMChannel1, new TC_MChannel(FunctionType.TMChannel1) },
            { FunctionType.TMChannel1_External, new RTD_MChannel(FunctionType.TMChannel1_External) },
            { FunctionType.AUTO_CH1, new None_MChannel(FunctionType.AUTO_CH1) }
        };
        /// <summary>
        /// Side-2 counterpart of MChannel1Dic; the two key sets do not overlap, which LoadMChannel
        /// and CloseChannel rely on to tell the side from a FunctionType alone.
        /// </summary>
        public static readonly Dictionary<FunctionType, TemperatureMChannel> MChannel2Dic = new Dictionary<FunctionType, TemperatureMChannel>
        {
            { FunctionType.TMChannel2, new TC_MChannel(FunctionType.TMChannel2) },
            { FunctionType.TMChannel2_External, new RTD_MChannel(FunctionType.TMChannel2_External) },
            { FunctionType.AUTO_CH2, new None_MChannel(FunctionType.AUTO_CH2) }
        };

        private string name = string.Empty;
        private string sn = string.Empty;
        private SelreFen.Application.Core.iVersion swVersion = SelreFen.Application.Core.iVersion.Default;
        private SelreFen.Application.Core.iVersion hwVersion = SelreFen.Application.Core.iVersion.Default;
        private ModuleStatus moduleStatus = ModuleStatus.Invalid;
        /// <summary>
        /// Seeded from the dictionaries so the fields are never null; the CurrentMChannel setters
        /// call Reset on the old value without a null check.
        /// </summary>
        private TemperatureMChannel _currentMChannel1 = MChannel1Dic[FunctionType.TMChannel1];
        private TemperatureMChannel _currentMChannel2 = MChannel2Dic[FunctionType.TMChannel2];
        /// <summary>
        /// Created once per instance; its events are attached in the constructor and reach
        /// subscribers through the else branches of the channel_On handlers.
        /// </summary>
        private TemperatureDifferential _currentTMDiffChannel = new TemperatureDifferential();
        /// <summary>
        /// Last parsed frame; OnRunning compares each new frame with it before replacing it, and
        /// the CJC properties read from it.
        /// </summary>
        private LiveData liveData;
        #endregion

        #region Implementions of iModule

        /// <summary>
        /// Lock object and volatile field for the double-checked creation in Entity.
        /// </summary>
        private static object syncObject = new object();

        private static volatile Temperature entity = null;

        /// <summary>
        /// Both flags are written by TriggerOnTemperatureInitializedEvent before the event fires
        /// and cleared by PowerSleep, so callers can poll the outcome without subscribing.
        /// </summary>
        public static bool IsTemperatureInitializedFinish = false;
        public static bool IsTemperatureInitializedOk = false;

        public delegate void OnTemperatureInitializedHandle(bool bInitOk);
        /// <summary>
        /// Static event, so its subscribers stay attached for the life of the process and hear
        /// every start-up and wake-up result.
        /// </summary>
        public static event OnTemperatureInitializedHandle OnTemperatureInitialized = null;

        public event BRILERO.Module.Base.OnModuleStatusChangedEventHandler OnModuleStatusChanged = null;

        public ModuleType ModuleType
        {
            get { return BRILERO.Module.Base.ModuleType.Temperature; }
        }

        public SelreFen.Comm.Dispatcher.IDispatcher Dispatcher
        {
            get { return Commands != null ? Commands.Dispatcher : null; }
        }

        public string Name
        {
            get { return name; }
        }

        public Image Image
        {
            get { return null; }
        }

        public string SN
        {
            get { return sn; }
        }

        public virtual SelreFen.Application.Core.iVersion SWVersion
        {
            get { return swVersion; }
        }

        public virtual SelreFen.Application.Core.iVersion HWVersion
        {
            get { return hwVersion; }
        }

        public ModuleStatus ModuleStatus
        {
            get { return moduleStatus; }
            protected set
            {
                // Fires only on an actual change; assigning the status it already has raises
                // nothing.
                if (moduleStatus != value)
                {
                    moduleStatus = value;

                    if (OnModuleStatusChanged != null)
                        OnModuleStatusChanged(this, value);
                }
            }
        }

        public BRILERO.Module.Base.IChannel[] Channels
        {
            get
            {
                // Returns a fresh one-element array whose element stays null; no channel objects
                // are handed out here.
                BRILERO.Module.Base.IChannel[] channels = new BRILERO.Module.Base.IChannel[1];
                return channels;
            }
        }

        public bool IsOnline
        {
            get { return ModuleStatus == Base.ModuleStatus.Online; }
        }

        public bool Initialize()
        {
            // Order matters: StopBurst and the baud command are sent at the port's current rate,
            // and version and serial reads happen only after ChangeBaudRate has confirmed the new
            // rate. Any failing step returns false without undoing earlier ones, and ModuleStatus
            // becomes Initialized only when every step succeeds.
            if (CommClient != null)
            {
                if (!CommClient.Connect()) return false;
            }

            if (!StopBurst())
            {
                return false;
            }

            if (!ChangeBaudRate(RunningBaudRate))
            {
                return false;
            }

            // The reads fill the fields behind SWVersion, HWVersion and SN; with the
            // short-circuit, a failed firmware read skips the hardware read.
            if (!Commands.GetFirmwareVersion(ref swVersion) || !Commands.GetHardwareVersion(ref hwVersion))
                return false;
            if (!Commands.GetSerialNumber(ref sn))
                return false;

            ModuleStatus = BRILERO.Module.Base.ModuleStatus.Initialized;
            return true;
        }

        public bool ChangeBaudRate(uint baudrate)
        {
            // The module is told the new rate while the port still runs at the old one, then the
            // port follows and a firmware read at the new rate is the check. Example: 9600 to
            // 115200 succeeds only if SetBaudrate answers at 9600 and GetFirmwareVersion answers
            // at 115200; otherwise the port goes back to 9600.
            SelreFen.Application.Core.iVersion ver1 = default(SelreFen.Application.Core.iVersion);
            // Saved so any failure, including a rejected SetBaudrate, leaves the local port at the
            // rate it had.
            int preBaudRate = CommClient.Client.BaudRate;

            // The port's current stop-bit setting is passed along so only the rate changes.
            if (Commands.SetBaudrate(baudrate, CommClient.Client.StopBits))
            {
                CommClient.Client.BaudRate = (int)baudrate;

                if (Commands.GetFirmwareVersion(ref ver1))
                    return true;
            }
            CommClient.Client.BaudRate = preBaudRate;
            return false;
        }

        private Temperature()
        {
            // Instances come only from Entity. Going through the setters rather than the fields
            // attaches the channel events and raises OnMChannel1Changed and OnMChannel2Changed
            // once at creation.
            liveData = new LiveData(true, true);
            CurrentMChannel1 = MChannel1Dic[FunctionType.TMChannel1];
            CurrentMChannel2 = MChannel2Dic[FunctionType.TMChannel2];

            // Static hooks on TemperatureMChannel pointed at this instance, letting channel
            // objects ask which item code and CJC mode each side currently has.
            BRILERO.Module.Temperature.Channels.TemperatureMChannel.OnGetChannel1InfosHandler = new OnGetChannel1Infos(GetChannel1Infos);
            BRILERO.Module.Temperature.Channels.TemperatureMChannel.OnGetChannel2InfosHandler = new OnGetChannel2Infos(GetChannel2Infos);

            // The differential channel has no setter, so its events are attached here and detached
            // in Dispose.
            RegisterMChannelEvents(_currentTMDiffChannel, true);
        }

        public void Dispose()
        {
            // Threads are stopped before the port is closed; any exception is swallowed, so
            // Dispose does not throw.
            try
            {
                Stop();
                CommClient.Close();
                RegisterMChannelEvents(_currentTMDiffChannel, false);
            }
            catch { }
        }

        #endregion

        /// <summary>
        /// 获取/创建Temperature模块的单例实例
        /// </summary>
        public static Temperature Entity
        {
            get
            {
                // Double-checked locking: the outer check skips the lock after creation, the inner
                // check stops two threads that both saw null from building two instances, and
                // volatile publishes the reference to other threads.
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                        {
                            entity = new Temperature();
                        }
                    }
                }

                return entity;
            }
        }

        #region Power & Initialization

        public static void PowerSleep()
        {
            // Polling is paused before power is cut, then the status goes Offline (raising
            // OnModuleStatusChanged if it was not already) and both init flags are cleared so a
            // later WakeUp reports afresh.
            Entity.Suspend();
            PowerOff();
            Entity.ModuleStatus = ModuleStatus.Offline;
            IsTemperatureInitializedFinish = false;
            IsTemperatureInitializedOk = false;
        }

        public static void Sleep()
        {
            // Only pauses the polling threads; power, port rate and status stay as they are.
            Entity.Suspend();
        }

        public static void WakeUp()
        {
            // Runs the wake-up sequence on a pool thread, so WakeUp returns at once and the result
            // arrives through OnTemperatureInitialized.
            ThreadPool.QueueUserWorkItem(state => OnTemperatureWakeupProc());
        }

        private static void OnTemperatureWakeupProc()
        {
            // With the shown PowerOn, which always returns true, this branch is not taken.
            if (!PowerOn())
            {
                TriggerOnTemperatureInitializedEvent(false);
            }

            // Initialize begins talking at DefaultBaudRate and then switches, so the local port is
            // put back to the default before the attempts start.
            CommClient.Client.BaudRate = DefaultBaudRate;
            Thread.Sleep(AUTODETECT_CHANNELCHANGED_WAITING_TIME);

            bool initOk = false;
            int retries = 0;
            int powerCycles = 0;
            // Retry budget traced through the counters: attempts 1 to 4 fail while retries goes 0
            // to 4; on the fourth, retries++ > 2 holds and powerCycles goes 0 to 1, so power is
            // cut 4 s, restored, given 2 s, and retries resets. Attempts 5 to 8 repeat that, and
            // on the eighth powerCycles++ < 1 fails, so the loop stops after eight attempts and
            // one power cycle.
            while (true)
            {
                if (Entity.Initialize() && Entity.StartBurst())
                {
                    initOk = true;
                    break;
                }
                if (retries++ > 2)
                {
                    if (powerCycles++ < 1)
                    {
                        retries = 0;
                        PowerOff();
                        Thread.Sleep(4000);
                        PowerOn();
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        break;
                    }
                }
                // Every failed attempt, including one that just triggered a power cycle, is
                // followed by this 1000 ms pause.
                Thread.Sleep(AUTODETECT_CHANNELCHANGED_WAITING_TIME);
            }

            if (initOk)
            {
                // Wake-up reselects the item codes of the channels already current before sleep,
                // whereas InitializeProc takes the types stored in TMChannelProfile.
                byte itemCode1 = Entity.CurrentMChannel1.ItemCode;
                byte itemCode2 = Entity.CurrentMChannel2.ItemCode;
                Commands.SetMeasureItem(itemCode1, itemCode2, true, false);
                Entity.ModuleStatus = ModuleStatus.Online;
                TriggerOnTemperatureInitializedEvent(true);
                // Resume rather than Start: Sleep and PowerSleep only suspend the threads, so they
                // are released here instead of being created again.
                Entity.Resume();
            }
            else
            {
                Entity.ModuleStatus = ModuleStatus.Offline;
                TriggerOnTemperatureInitializedEvent(false);
            }
        }

        public static bool PowerOff()
        {
            // Module power is driven only through this GPIO call, and the method always reports
            // true.
            BRILERO.Core.Platform.Gpios.SetDTMEnable(false);
            return true;
        }

        public static bool PowerOn()
        {
            BRILERO.Core.Platform.Gpios.SetDTMEnable(true);
            return true;
        }

        public static void Initializer()
        {
            // InitializeProc runs on a background thread, so a start-up that is still retrying
            // does not keep the process alive.
            Thread initThread = new Thread(InitializeProc);
            initThread.IsBackground = true;
            initThread.Start();
        }

        private static void InitializeProc()
        {
            // Power is held off for 200 ms and given 500 ms after switching on before the first
            // attempt; the retry loop below has the same eight-attempt, one-power-cycle budget as
            // the wake-up path.
            PowerOff();
            Thread.Sleep(200);
            // With the shown PowerOn this never marks the module Offline.
            if (!PowerOn())
                Entity.ModuleStatus = ModuleStatus.Offline;
            Thread.Sleep(500);

            bool initOk = false;
            int retries = 0;
            int powerCycles = 0;
            while (true)
            {
                if (Entity.Initialize() && Entity.StartBurst())
                {
                    initOk = true;
                    break;
                }
                if (retries++ > 2)
                {
                    if (powerCycles++ < 1)
                    {
                        retries = 0;
                        PowerOff();
                        Thread.Sleep(4000);
                        PowerOn();
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        break;
                    }
                }
                Thread.Sleep(AUTODETECT_CHANNELCHANGED_WAITING_TIME);
            }

            if (initOk)
            {
                // Item codes come from the channel types persisted by OnConfigChanged, so a start
                // reselects the sides last chosen; each stored type must be a key of its side's
                // dictionary, or the indexer throws KeyNotFoundException.
                byte itemCode1 = MChannel1Dic[TMChannelProfile.MChannel1Type].ItemCode;
                byte itemCode2 = MChannel2Dic[TMChannelProfile.MChannel2Type].ItemCode;
                Commands.SetMeasureItem(itemCode1, itemCode2, true, false);
                // 800 ms pass after selecting the items before the module is declared Online, the
                // event fires and Start creates the threads.
                Thread.Sleep(800);
                Entity.ModuleStatus = ModuleStatus.Online;
                TriggerOnTemperatureInitializedEvent(true);
                // Start also calls TMSModuleMapping.InitDiagItems before creating the threads.
                Entity.Start();
            }
            else
            {
                TriggerOnTemperatureInitializedEvent(false);
                Entity.ModuleStatus = ModuleStatus.Offline;
            }
        }

        private static void TriggerOnTemperatureInitializedEvent(bool isOk)
        {
            // Flags are written before the event, so handlers reading IsTemperatureInitializedOk
            // see the result being reported.
            IsTemperatureInitializedOk = isOk;
            IsTemperatureInitializedFinish = true;

            if (OnTemperatureInitialized != null)
                OnTemperatureInitialized(isOk);

            // Failure also sounds an error; the power-on diagnosis runs after both outcomes.
            if (!isOk)
                Sound.Error();

            TMSModulePowerOnDiagnosis.PowerOnDiagnosis();
        }

        #endregion

        #region 读数方式

        /// <summary>
        /// Records whether auto-upload is on; GetLiveData reads the last uploaded frame when true
        /// and sends a direct request when false.
        /// </summary>
        private bool isBurst = false;

        public bool IsBurst { get => isBurst; private set => isBurst = value; }

        public bool StartBurst()
        {
            // Enables auto-upload at LivedataInterval; the flag changes only when the command
            // succeeds, so a failed call leaves isBurst as it was.
            if (Commands.SetAutoUpload(true, true, true, LivedataInterval))
            {
                isBurst = true;
                return true;
            }
            return false;
        }

        public bool StopBurst()
        {
            // Same command with the first flag false; Initialize sends it at the starting rate,
            // before the baud change.
            if (Commands.SetAutoUpload(false, true, true, LivedataInterval))
            {
                isBurst = false;
                return true;
            }
            return false;
        }

        #endregion

        #region 通道相关

        public TemperatureMChannel CurrentMChannel1
        {
            get { return _currentMChannel1; }
            private set
            {
                // Order matters: the old channel is detached and reset before the field changes,
                // and the new one is assigned before RegisterMChannelEvents, because the replayed
                // state events are routed by comparing the sender with _currentMChannel1. If value
                // is the current instance it is still reset and re-attached.
                RegisterMChannelEvents(_currentMChannel1, false);

                _currentMChannel1.Reset();                                             // 重置数据（清滤波器）

                _currentMChannel1 = value;
                // A statistic already running on the newly selected channel is restarted from
                // empty.
                if (_currentMChannel1.StatisticSupport && _currentMChannel1.DataStatisticFunc.IsRunning)
                    _currentMChannel1.DataStatisticFunc.Reset();

                RegisterMChannelEvents(_currentMChannel1, true);

                TriggerOnMChannel1Changed();
            }
        }
        public TemperatureMChannel CurrentMChannel2
        {
            get { return _currentMChannel2; }
            private set
            {
                // Same sequence as CurrentMChannel1; the replayed events reach the channel-2
                // events because the field is assigned first.
                RegisterMChannelEvents(_currentMChannel2, false);

                _currentMChannel2.Reset();                                             // 重置数据（清滤波器）

                _currentMChannel2 = value;
                if (_currentMChannel2.StatisticSupport && _currentMChannel2.DataStatisticFunc.IsRunning)
                    _currentMChannel2.DataStatisticFunc.Reset();

                RegisterMChannelEvents(_currentMChannel2, true);

                TriggerOnMChannel2Changed();
            }
        }
        public TemperatureDifferential CurrentTMDiffChannel
        {
            get { return _currentTMDiffChannel; }
        }

        /// <summary>
        /// Burst interval in milliseconds handed to SetAutoUpload; with no setter it stays 330.
        /// </summary>
        public int LivedataInterval { get { return livedataInterval; } }

        private int livedataInterval = 330;

        public LiveData LiveData { get => liveData; private set => liveData = value; }

        #region CJC数据相关属性

        /// <summary>
        /// The four CJC properties read straight from the last frame; before any frame has been
        /// parsed they read the LiveData built in the constructor.
        /// </summary>
        public float AutoCJC_Celsius1
        {
            get
            {
                return LiveData.ColdEndValue1;
            }
        }
        public float AutoCJC_Raw_Celsius1
        {
            get
            {
                return LiveData.ColdEndRawValue1;
            }
        }
        public float AutoCJC_Celsius2
        {
            get
            {
                return LiveData.ColdEndValue2;
            }
        }
        public float AutoCJC_Raw_Celsius2
        {
            get
            {
                return LiveData.ColdEndRawValue2;
            }
        }

        #endregion

        /// <summary>
        /// Both a pause and a wake signal for OnRunning: Set ends its timed wait early, and while
        /// pollingInterval is -1 the wait has no timeout until the next Set.
        /// </summary>
        private AutoResetEvent suspendRunningEvent = new AutoResetEvent(false);

        private Thread tRunning = null;

        /// <summary>
        /// Checked once per loop pass; Stop sets it and also aborts the thread.
        /// </summary>
        private bool bExitRunningThread = false;

        /// <summary>
        /// prePollingInterval keeps the last positive interval so Resume can restore it after
        /// Suspend wrote -1.
        /// </summary>
        private int prePollingInterval = 200;
        private int pollingInterval = 200;
        /// <summary>
        /// Gate the smart-RTD checks in OnRunning: SmartSensorUIRunning_B suppresses the side-1
        /// check and SmartSensorUIRunning_A the side-2 check.
        /// </summary>
        private bool smartSensorUIRunning_A = false;
        private bool smartSensorUIRunning_B = false;


        public bool SmartSensorUIRunning_A { set { smartSensorUIRunning_A = value; } }

        public bool SmartSensorUIRunning_B { set { smartSensorUIRunning_B = value; } }

        public int PollingInterval
        {
            get { return pollingInterval; }
            private set
            {
                // Only a positive current value is saved, so a second Suspend (current -1) keeps
                // the saved one. Example: 200, Suspend saves 200 and sets -1, Resume sets 200 and,
                // since -1 is not positive, the saved 200 stays.
                if (pollingInterval > 0)
                    prePollingInterval = pollingInterval;
                pollingInterval = value;
            }
        }


        private int runMode = 0; // default read last burst as high frequent polling
        /// <summary>
        /// RunMode 0 passes true to ReadLastBurstData; any other value passes false.
        /// </summary>
        public int RunMode { get => runMode; set => runMode = value; }

        #region BA差分通道

        /// <summary>
        /// BA差分通道振荡线程相关定义
        /// </summary>
        private Thread _moduleDiffThread = null;
        /// <summary>
        /// _preIntervalDiff plays the same role for the differential thread that prePollingInterval
        /// plays for OnRunning.
        /// </summary>
        private int _preIntervalDiff = 100;
        private int _intervalDiff = 100;
        private bool _moduleDiffThreadExit = false;
        private AutoResetEvent _moduleDiffSuspendRunningEvent = new AutoResetEvent(false);
        public int IntervalDiff
        {
            get { return _intervalDiff; }
            private set
            {
                // Same save-only-positive rule as PollingInterval, so Suspend followed by Resume
                // returns to the last positive interval.
                if (_intervalDiff > 0)
                    _preIntervalDiff = _intervalDiff;
                _intervalDiff = value;
            }
        }

        #endregion

        public void Start()
        {
            TMSModuleMapping.InitDiagItems();
            #region 原始测量线程
            // The polling thread is created only when none exists; Stop clears the reference so a
            // later Start can build a new one.
            if (tRunning == null)
            {
                bExitRunningThread = false;

                tRunning = new Thread(OnRunning);
                tRunning.Priority = ThreadPriority.AboveNormal;   // 提升优先级保证大顺序轮询效果
                tRunning.IsBackground = true;
                Helper.SetThreadAffinity(tRunning);
                tRunning.Start();
            }
            #endregion

            #region BA差通道相关线程
            // The differential thread has its exit flag cleared and a new thread created here on
            // each Start.
            _moduleDiffThreadExit = false;
            _moduleDiffThread = new Thread(OnModuleDiffPolling);
            _moduleDiffThread.IsBackground = true;
            Helper.SetThreadAffinity(_moduleDiffThread);
            _moduleDiffThread.Start();
            #endregion
        }


        public void Stop()
        {
            #region 原始测量线程
            try
            {
                // Exit flag set, then Abort and a Join bounded to 100 ms; any exception is ignored
                // and the reference is cleared in finally, so a later Start builds a new thread.
                bExitRunningThread = true;

                if (tRunning != null)
                {
                    tRunning.Abort();
                    tRunning.Join(100);
                }
            }
            catch { }
            finally
            {
                tRunning = null;
            }
            #endregion

            #region BA差通道相关线程
            try
            {
                _moduleDiffThreadExit = true;

                if (_moduleDiffThread != null)
                {
                    _moduleDiffThread.Abort();
                    _moduleDiffThread.Join(100);
                }
            }
            catch { }
            finally
            {
                _moduleDiffThread = null;
            }
            #endregion
        }

        public void Suspend()
        {
            // Each thread is released from its current wait and, once the intervals are -1, waits
            // with no timeout until Resume sets its event again; -1 is the infinite timeout for
            // WaitOne.
            suspendRunningEvent.Set();
            _moduleDiffSuspendRunningEvent.Set();

            PollingInterval = -1;
            IntervalDiff = -1;
        }

        public void Resume()
        {
            // Intervals are restored before the events are set, so the released threads wait with
            // the positive interval on their next pass.
            PollingInterval = prePollingInterval;
            IntervalDiff = _preIntervalDiff;

            suspendRunningEvent.Set();
            _moduleDiffSuspendRunningEvent.Set();
        }

        private void OnRunning()
        {
            // Alternates 0 and 1 after each successful read; in non-burst mode it selects between
            // the two request forms of Commands.GetLiveData.
            int runFlag = 0;

            LiveData liveData;
            bool bAutoChanged = false;
            bool bMeasureItemChanged = false;

            bool bMeasureItem1 = true;
            bool bMeasureItem2 = true;

            CJCChannel cjc_mCh1 = null;
            CJCChannel cjc_mCh2 = null;

            while (!bExitRunningThread)
            {
                bAutoChanged = bMeasureItemChanged = false;
                // On a failed read nothing is updated, runFlag does not advance and the loop only
                // waits.
                if (GetLiveData(runFlag, out liveData))
                {
                    cjc_mCh1 = null;
                    cjc_mCh2 = null;

                    // Both comparisons must run against the previous frame, before LiveData is
                    // replaced below.
                    if (liveData.AutoDetectEnabled != LiveData.AutoDetectEnabled)
                        bAutoChanged = true;
                    if (liveData.MeasureItem1 != LiveData.MeasureItem1 || liveData.MeasureItem2 != LiveData.MeasureItem2)
                        bMeasureItemChanged = true;

                    LiveData = liveData;

                    // Side-1 sync: a changed code of 255 selects the auto placeholder and
                    // withholds values this pass; another changed code goes through
                    // GetFunctionType; an unchanged code keeps the channel and lets values
                    // through.
                    if (CurrentMChannel1.ItemCode != LiveData.MeasureItem1)
                    {
                        if (LiveData.MeasureItem1 == 255)
                        {
                            bMeasureItem1 = false;
                            CurrentMChannel1 = MChannel1Dic[FunctionType.AUTO_CH1];
                        }
                        else
                        {
                            // Only codes that GetFunctionType maps to a key of MChannel1Dic can be
                            // looked up here. Any other code keeps the channel and skips this side.
                            TemperatureMChannel mCh1;
                            bMeasureItem1 = MChannel1Dic.TryGetValue(GetFunctionType(LiveData.MeasureItem1), out mCh1);
                            if (bMeasureItem1)
                                CurrentMChannel1 = mCh1;
                        }
                    }
                    else
                    {
                        bMeasureItem1 = true;
                    }

                    // Side 2 follows the same rules against MChannel2Dic.
                    if (CurrentMChannel2.ItemCode != LiveData.MeasureItem2)
                    {
                        if (LiveData.MeasureItem2 == 255)
                        {
                            bMeasureItem2 = false;
                            CurrentMChannel2 = MChannel2Dic[FunctionType.AUTO_CH2];
                        }
                        else
                        {
                            TemperatureMChannel mCh2;
                            bMeasureItem2 = MChannel2Dic.TryGetValue(GetFunctionType(LiveData.MeasureItem2), out mCh2);
                            if (bMeasureItem2)
                                CurrentMChannel2 = mCh2;
                        }
                    }
                    else
                    {
                        bMeasureItem2 = true;
                    }

                    SmartReferenceSensorInfo smartSr;
                    // Acts only when the smart-RTD online bit differs from the channel's: going
                    // online queries sensor info for index 1 and passes on whatever came back,
                    // going offline passes null.
                    if(!smartSensorUIRunning_B && CurrentMChannel1.SmartRtdOnline != LiveData.SmartRTD_A_Online)
                    {
                        CurrentMChannel1.SmartRtdOnline = LiveData.SmartRTD_A_Online;
                        if (LiveData.SmartRTD_A_Online)
                        {
                            smartSr = null;
                            Commands.GetSmartRTDInfo(1, out smartSr);
                            CurrentMChannel1.SmartRefSensorInfo = smartSr;
                            CurrentMChannel1.SmartSensorStatusChanged(true, smartSr);
                        }
                        else
                        {
                            CurrentMChannel1.SmartSensorStatusChanged(false, null);
                        }
                    }

                    // Side-2 counterpart using index 2; the gate checked here is
                    // SmartSensorUIRunning_A.
                    if (!smartSensorUIRunning_A && CurrentMChannel2.SmartRtdOnline != LiveData.SmartRTD_B_Online)
                    {
                        CurrentMChannel2.SmartRtdOnline = LiveData.SmartRTD_B_Online;
                        if (LiveData.SmartRTD_B_Online)
                        {
                            smartSr = null;
                            Commands.GetSmartRTDInfo(2, out smartSr);
                            CurrentMChannel2.SmartRefSensorInfo = smartSr;
                            CurrentMChannel2.SmartSensorStatusChanged(true, smartSr);
                        }
                        else
                        {
                            CurrentMChannel2.SmartSensorStatusChanged(false, null);
                        }
                    }

                    // At most one signal per frame; when the auto-detect flag and an item code
                    // change together, only AutoDetectChangedEvent is set.
                    if (bAutoChanged)
                    {
                        AutoDetectChangedEvent.Set();
                    }
                    else if (bMeasureItemChanged)
                    {
                        ChannelChangedEvent.Set();
                    }

                    // External cold-junction feed: when one side is a thermocouple with an
                    // External CJC and the other side is an RTD, the RTD's measured value updates
                    // the thermocouple's CJC. This runs before SetProcessValues, so the
                    // thermocouple value in the same pass uses the fresh CJC.
                    if (CurrentMChannel1 is TC_MChannel) cjc_mCh1 = (CurrentMChannel1 as TC_MChannel).CjcChannel;
                    if (CurrentMChannel2 is TC_MChannel) cjc_mCh2 = (CurrentMChannel2 as TC_MChannel).CjcChannel;

                    if (cjc_mCh1 != null && cjc_mCh1.CjcType == CJCType.External && CurrentMChannel2 is RTD_MChannel)
                    {
                        cjc_mCh1.UpdateExtCJC(LiveData.MeasureValue2);
                    }
                    if (cjc_mCh2 != null && cjc_mCh2.CjcType == CJCType.External && CurrentMChannel1 is RTD_MChannel)
                    {
                        cjc_mCh2.UpdateExtCJC(LiveData.MeasureValue1);
                    }

                    // Values are passed raw first, then measured; a side withheld because of code
                    // 255 or an unmapped code gets no update this pass.
                    if (bMeasureItem1)
                    {
                        CurrentMChannel1.SetProcessValues(new double[] { LiveData.MeasureRawValue1, LiveData.MeasureValue1 });
                    }
                    if (bMeasureItem2)
                    {
                        CurrentMChannel2.SetProcessValues(new double[] { LiveData.MeasureRawValue2, LiveData.MeasureValue2 });
                    }

                    runFlag = runFlag == 0 ? 1 : 0;
                }
                // pollingInterval is read on every pass, so Suspend and Resume take effect at the
                // next wait, and a Set on suspendRunningEvent cuts the current wait short.
                suspendRunningEvent.WaitOne(pollingInterval, false);
            }
        }

        private void OnModuleDiffPolling()
        {
            while (!_moduleDiffThreadExit)
            {
                // One state step per pass: Invalid keeps a 1000 ms interval, Initialized becomes
                // Ready with a 330 ms interval, Ready becomes Online on the next pass, Online
                // computes from both sides, Offline drops to Invalid. This loop itself never moves
                // the channel out of Invalid.
                if (TemperatureDifferentialModuleConfig.Enable)
                {
                    switch (CurrentTMDiffChannel.ModuleStatus)
                    {
                        case ModuleStatus.Invalid:
                            IntervalDiff = 1000;
                            break;
                        case ModuleStatus.Initialized:
                            if (CurrentTMDiffChannel.ModuleStatus == ModuleStatus.Initialized)
                            {
                                CurrentTMDiffChannel.SetModuleStatus(ModuleStatus.Ready);
                                IntervalDiff = 330;
                            }
                            break;
                        case ModuleStatus.Ready:
                            if (CurrentTMDiffChannel.ModuleStatus == ModuleStatus.Ready)
                            {
                                CurrentTMDiffChannel.SetModuleStatus(ModuleStatus.Online);
                            }
                            break;
                        case ModuleStatus.Online:
                            // DoOnlineWork runs only when both measuring channels are online;
                            // otherwise the pass does nothing and the state stays Online.
                            if (CurrentMChannel1.IsOnline && CurrentMChannel2.IsOnline)
                            {
                                CurrentTMDiffChannel.DoOnlineWork(CurrentMChannel1.ScaledVar, CurrentMChannel2.ScaledVar);
                            }
                            break;
                        case ModuleStatus.Offline:
                            CurrentTMDiffChannel.SetModuleStatus(ModuleStatus.Invalid);
                            break;
                    }
                }
                else
                {
                    // With the differential feature disabled the state is left untouched and the
                    // thread checks again once a second.
                    IntervalDiff = 1000;
                }

                _moduleDiffSuspendRunningEvent.WaitOne(_intervalDiff, false);
            }
        }

        private bool GetLiveData(int runFlag, out LiveData liveData)
        {
            if (isBurst)
            {
                // Burst mode takes the newest uploaded frame from the dispatcher instead of
                // sending a request; a frame with bad status falls through to the failure return.
                iCppiV2Telegram telegram = Commands.Dispatcher.ReadLastBurstData(RunMode == 0);
                if (iCppiV2Telegram.IsStatusOk(telegram))
                    return LiveData.Parse(telegram.Block, out liveData);
            }
            else
            {
                // Non-burst mode sends a direct request whose first argument alternates with
                // runFlag.
                return Commands.GetLiveData(runFlag == 0, true, out liveData);
            }
            // The out value must be assigned on every path; default marks the frame as unusable.
            liveData = default(LiveData);
            return false;
        }

        /// <summary>
        /// 自动检测模块内通道类型并加载
        /// </summary>
        /// <returns>执行结果</returns>
        public bool EnableAutoDetect()
        {
            // The type matters only to OnConfigChanged, which stores nothing for AUTO types, so
            // this call only switches the module to auto-detect.
            return LoadMChannel(FunctionType.AUTO_CH1, false, null, true);
        }


        #endregion

        #region DAQM通道激活及通道功能部分

        public bool LoadMChannel(BRILERO.Module.Base.FunctionType type)
        {
            // Shorthand overloads that save the change and never request auto-detect.
            return LoadMChannel(type, false, null);
        }

        public bool LoadMChannel(BRILERO.Module.Base.FunctionType type, bool noSave, ChannelConfig config)
        {
            return LoadMChannel(type, noSave, config, false);
        }

        public bool LoadMChannel(FunctionType type, bool noSave, ChannelConfig config, bool autoDetect)
        {
            // Four cases, keyed on whether the requested auto-detect state differs from the last
            // reported one. Where it differs, success needs OnRunning to see AutoDetectEnabled
            // flip within 1000 ms; where it matches, auto-detect is re-sent without waiting, and a
            // concrete type waits for ChannelChangedEvent only when the side's type actually
            // changes.
            if (LiveData.AutoDetectEnabled != autoDetect)
            {
                if (autoDetect)
                {
                    // Reset before sending, so a signal left from an earlier change cannot satisfy
                    // this wait.
                    AutoDetectChangedEvent.Reset();

                    if (Commands.EnableAutoDetect())
                    {
                        if (AutoDetectChangedEvent.WaitOne(AUTODETECT_CHANNELCHANGED_WAITING_TIME, false))
                        {
                            OnConfigChanged(type, noSave, config);

                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    // Leaving auto-detect: success requires that loading a concrete channel makes
                    // the module clear its auto-detect flag, which is what the wait below
                    // observes.
                    TemperatureMChannel channel = null;
                    // A type found in neither dictionary, such as None, leaves channel null and
                    // the call returns false without sending anything.
                    if (MChannel1Dic.Keys.Contains(type))
                    {
                        channel = MChannel1Dic[type];
                    }
                    else if (MChannel2Dic.Keys.Contains(type))
                    {
                        channel = MChannel2Dic[type];
                    }
                    if (channel != null)
                    {
                        AutoDetectChangedEvent.Reset();

                        if (channel.Load(noSave, config))
                        {
                            if (AutoDetectChangedEvent.WaitOne(AUTODETECT_CHANNELCHANGED_WAITING_TIME, false))
                            {
                                OnConfigChanged(type, noSave, config);

                                return true;
                            }
                        }
                    }
                    return false;
                }
            }
            else
            {
                if (autoDetect)
                {
                    // Already in auto-detect: the command is re-sent and accepted at once, with no
                    // wait.
                    if (Commands.EnableAutoDetect())
                    {
                        OnConfigChanged(type, noSave, config);

                        return true;
                    }
                    return false;
                }
                else
                {
                    // Example: side 1 is TMChannel1 and type is TMChannel1_External, so bMChanged
                    // is true and the call loads and waits for ChannelChangedEvent; with type
                    // TMChannel1 nothing is sent and only OnConfigChanged runs.
                    bool bMChanged = false;
                    TemperatureMChannel channel = null;
                    if (MChannel1Dic.Keys.Contains(type))
                    {
                        channel = MChannel1Dic[type];
                        if (channel.FunctionType != CurrentMChannel1.FunctionType)
                            bMChanged = true;
                    }
                    else if (MChannel2Dic.Keys.Contains(type))
                    {
                        channel = MChannel2Dic[type];
                        if (channel.FunctionType != CurrentMChannel2.FunctionType)
                            bMChanged = true;
                    }
                    if (channel != null)
                    {
                        if (bMChanged)
                        {
                            ChannelChangedEvent.Reset();

                            if (!channel.Load(noSave, config)) return false;

                            if (!ChannelChangedEvent.WaitOne(AUTODETECT_CHANNELCHANGED_WAITING_TIME, false)) return false;
                        }

                        OnConfigChanged(type, noSave, config);

                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// 当通道的量程或者传感器类型发生改变时，实时更新数据库记录的工作状态
        /// </summary>
        /// <param name="type">新的测量通道的类型</param>
        protected void OnConfigChanged(FunctionType type, bool noSave, ChannelConfig config)
        {
            // A SensorConfig goes to whichever current channel matches type, together with that
            // channel's present config as the previous one; if neither side matches, nothing
            // happens. Any other config, or null, stores the type unless noSave is set, and AUTO
            // types are never stored.
            SensorConfig sensorConfig = config as SensorConfig;
            if (sensorConfig != null)
            {
                if (type == CurrentMChannel1.FunctionType)
                    CurrentMChannel1.OnConfigChanged(sensorConfig, CurrentMChannel1.CurrentConfig as SensorConfig, noSave);
                else if (type == CurrentMChannel2.FunctionType)
                    CurrentMChannel2.OnConfigChanged(sensorConfig, CurrentMChannel2.CurrentConfig as SensorConfig, noSave);
            }
            else if (!noSave)
            {
                switch (type)
                {
                    case FunctionType.TMChannel1:
                    case FunctionType.TMChannel1_External:
                        // Stored types are read back by InitializeProc to choose item codes at the
                        // next start.
                        TMChannelProfile.MChannel1Type = type;
                        break;
                    case FunctionType.TMChannel2:
                    case FunctionType.TMChannel2_External:
                        TMChannelProfile.MChannel2Type = type;
                        break;
                }
            }
        }

        /// <summary>
        /// Target of the static OnGetChannel1InfosHandler set in the constructor. Internal CJC is
        /// reported only for the side-1 thermocouple whose sensor is temperature-convertible and
        /// whose CJC type is Internal; every other case gives false.
        /// </summary>
        protected void GetChannel1Infos(out byte itemCode, out bool innerCJCEnabled)
        {
            itemCode = _currentMChannel1.ItemCode;
            if (_currentMChannel1.FunctionType == Base.FunctionType.TMChannel1)
            {
                TC_MChannel tcMChannel = _currentMChannel1 as TC_MChannel;
                if (tcMChannel == null) 
                    innerCJCEnabled = false;
                else
                    innerCJCEnabled = (tcMChannel.Sensor.IsTemperatureConvertible && tcMChannel.CjcChannel.CjcType == CJCType.Internal);
            }
            else
                innerCJCEnabled = false;
        }

        /// <summary>
        /// Side-2 counterpart, reached through OnGetChannel2InfosHandler.
        /// </summary>
        protected void GetChannel2Infos(out byte itemCode, out bool innerCJCEnabled)
        {
            itemCode = _currentMChannel2.ItemCode;
            if (_currentMChannel2.FunctionType == Base.FunctionType.TMChannel2)
            {
                TC_MChannel tcMChannel = _currentMChannel2 as TC_MChannel;
                if (tcMChannel == null)
                    innerCJCEnabled = false;
                else
                    innerCJCEnabled = (tcMChannel.Sensor.IsTemperatureConvertible && tcMChannel.CjcChannel.CjcType == CJCType.Internal);
            }
            else
                innerCJCEnabled = false;
        }

        public static FunctionType GetFunctionType(int itemCode)
        {
            // Unlisted codes map to None, which is a key of neither dictionary, so TryGetValue
            // callers reject them. Each code maps to one side only: code 5 looked up in
            // MChannel1Dic fails because TMChannel2_External is a side-2 key.
            FunctionType type = FunctionType.None;
            switch (itemCode)
            {
                case 2:
                    type = FunctionType.TMChannel1_External;
                    break;
                case 6:
                    type = FunctionType.TMChannel1;
                    break;
                case CommandTable.MEASURE_ITEM_DEFAULT_1:
                    type = FunctionType.AUTO_CH1;
                    break;
                case 5:
                    type = FunctionType.TMChannel2_External;
                    break;
                case 7:
                    type = FunctionType.TMChannel2;
                    break;
                case CommandTable.MEASURE_ITEM_DEFAULT_2:
                    type = FunctionType.AUTO_CH2;
                    break;
            }
            return type;
        }

        public static bool IsSensorUnderUse(TemperatureSensorInfo info)
        {
            // Checks the bound sensors of all four concrete channels, current or not, matching by
            // Id; a null info or no match gives false.
            if (info != null)
            {
                TemperatureSensorInfo sensor1 = MChannel1Dic[FunctionType.TMChannel1].Sensor.BindingSensorInfo as TemperatureSensorInfo;
                TemperatureSensorInfo sensor1Ext = MChannel1Dic[FunctionType.TMChannel1_External].Sensor.BindingSensorInfo as TemperatureSensorInfo;
                TemperatureSensorInfo sensor2 = MChannel2Dic[FunctionType.TMChannel2].Sensor.BindingSensorInfo as TemperatureSensorInfo;
                TemperatureSensorInfo sensor2Ext = MChannel2Dic[FunctionType.TMChannel2_External].Sensor.BindingSensorInfo as TemperatureSensorInfo;

                if ((sensor1 != null && info.Id == sensor1.Id)
                    || (sensor1Ext != null && info.Id == sensor1Ext.Id)
                    || (sensor2 != null && info.Id == sensor2.Id)
                    || (sensor2Ext != null && info.Id == sensor2Ext.Id))
                {
                    return true;
                }
            }
            return false;
        }

        public bool CloseChannel(FunctionType type)
        {
            bool result = false;
            byte measureItem1, measureItem2;
            // The item codes decide whether the channel is closed: a side whose code is 0 is left
            // alone, yet the result is still true, because it depends only on type being a key of
            // either dictionary.
            Commands.GetMeasureItem(out measureItem1, out measureItem2);

            if (MChannel1Dic.Keys.Contains(type))
            {
                if (measureItem1 > 0)
                    MChannel1Dic[type].CloseChannel();
                result = true;
            }
            else if (MChannel2Dic.Keys.Contains(type))
            {
                if (measureItem2 > 0)
                    MChannel2Dic[type].CloseChannel();
                result = true;
            }
            return result;
        }


        #region Events

        /// <summary>
        /// Per-side events re-raised from the current channel objects; the module owns them, so
        /// subscribers keep their handlers when a side switches channel type.
        /// </summary>
        public event OnMChannel1ResolutionChangedEventHandler OnMChannel1ResolutionChanged = null;
        public event OnMChannel1OverrangeChangedEventHandler OnMChannel1OverrangeChanged = null;
        public event OnMChannel1OverrangeAlarmChangedEventHandler OnMChannel1OverrangeAlarmChanged = null;
        public event OnMChannel1ProcessValueChangedEventHandler OnMChannel1ProcessValueChanged = null;
        public event OnMChannel1FeatureTypeChangedEventHandler OnMChannel1FeatureTypeChanged = null;
        /// <summary>
        /// 测量通道1通道配置对象被同步成功时触发的事件
        /// </summary>
        public event OnMChannel1ConfigChangedEventHandler OnMChannel1ConfigChanged = null;
        /// <summary>
        /// 当前测量通道1类型被改变时触发的事件
        /// </summary>
        public event OnMChannel1ChangedEventHandler OnMChannel1Changed = null;

        public event OnMChannel2ResolutionChangedEventHandler OnMChannel2ResolutionChanged = null;
        public event OnMChannel2OverrangeChangedEventHandler OnMChannel2OverrangeChanged = null;
        public event OnMChannel2OverrangeAlarmChangedEventHandler OnMChannel2OverrangeAlarmChanged = null;
        public event OnMChannel2ProcessValueChangedEventHandler OnMChannel2ProcessValueChanged = null;
        public event OnMChannel2FeatureTypeChangedEventHandler OnMChannel2FeatureTypeChanged = null;
        /// <summary>
        /// 测量通道2通道配置对象被同步成功时触发的事件
        /// </summary>
        public event OnMChannel2ConfigChangedEventHandler OnMChannel2ConfigChanged = null;
        /// <summary>
        /// 当前测量通道2类型被改变时触发的事件
        /// </summary>
        public event OnMChannel2ChangedEventHandler OnMChannel2Changed = null;

        /// <summary>
        /// Differential events receive everything whose sender is neither current measuring
        /// channel.
        /// </summary>
        public event OnMChannelTMDiffResolutionChangedEventHandler OnMChannelTMDiffResolutionChanged = null;

        public event OnMChannelTMDiffOverrangeChangedEventHandler OnMChannelTMDiffOverrangeChanged = null;

        public event OnMChannelTMDiffOverrangeAlarmChangedEventHandler OnMChannelTMDiffOverrangeAlarmChanged = null;

        public event OnMChannelTMDiffProcessValueChangedEventHandler OnMChannelTMDiffProcessValueChanged = null;

        public event OnMChannelTMDiffFeatureTypeChangedEventHandler OnMChannelTMDiffFeatureTypeChanged = null;

        /// <summary>
        /// 差分通道通道配置对象被同步成功时触发的事件
        /// </summary>
        public event OnMChannelTMDiffConfigChangedEventHandler OnMChannelTMDiffConfigChanged = null;

        private void TriggerOnMChannel1Changed()
        {
            if (OnMChannel1Changed != null)
                OnMChannel1Changed(this);
        }

        /// <summary>
        /// Each Trigger method checks for subscribers and raises with the module as sender; the
        /// feature-type events are raised without a sender.
        /// </summary>
        private void TriggerOnMChannel1ResolutionChanged(int digits, int decimals)
        {
            if (OnMChannel1ResolutionChanged != null)
            {
                OnMChannel1ResolutionChanged(this, digits, decimals);
            }
        }
        private void TriggerOnMChannel1OverrangeChanged(bool isOverrange)
        {
            if (OnMChannel1OverrangeChanged != null)
            {
                OnMChannel1OverrangeChanged(this, isOverrange);
            }
        }
        private void TriggerOnMChannel1OverrangeAlarmChanged(bool isOverrangeAlarm)
        {
            if (OnMChannel1OverrangeAlarmChanged != null)
            {
                OnMChannel1OverrangeAlarmChanged(this, isOverrangeAlarm);
            }
        }

        private void TriggerOnMChannel1FeatureTypeChanged(BRILERO.Module.Base.FeatureType type, bool isRunning)
        {
            if (OnMChannel1FeatureTypeChanged != null)
            {
                OnMChannel1FeatureTypeChanged(type, isRunning);
            }
        }

        private void TriggerOnMChannel1ProcessValueChanged()
        {
            if (OnMChannel1ProcessValueChanged != null)
            {
                OnMChannel1ProcessValueChanged(this);
            }
        }

        private void TriggerOnMChannel1ConfigChanged(ChannelConfig config)
        {
            if (OnMChannel1ConfigChanged != null)
                OnMChannel1ConfigChanged(this, config);
        }

        private void TriggerOnMChannel2Changed()
        {
            if (OnMChannel2Changed != null)
                OnMChannel2Changed(this);
        }

        private void TriggerOnMChannel2ResolutionChanged(int digits, int decimals)
        {
            if (OnMChannel2ResolutionChanged != null)
            {
                OnMChannel2ResolutionChanged(this, digits, decimals);
            }
        }
        private void TriggerOnMChannel2OverrangeChanged(bool isOverrange)
        {
            if (OnMChannel2OverrangeChanged != null)
            {
                OnMChannel2OverrangeChanged(this, isOverrange);
            }
        }
        private void TriggerOnMChannel2OverrangeAlarmChanged(bool isOverrangeAlarm)
        {
            if (OnMChannel2OverrangeAlarmChanged != null)
            {
                OnMChannel2OverrangeAlarmChanged(this, isOverrangeAlarm);
            }
        }

        private void TriggerOnMChannel2FeatureTypeChanged(BRILERO.Module.Base.FeatureType type, bool isRunning)
        {
            if (OnMChannel2FeatureTypeChanged != null)
            {
                OnMChannel2FeatureTypeChanged(type, isRunning);
            }
        }

        private void TriggerOnMChannel2ProcessValueChanged()
        {
            if (OnMChannel2ProcessValueChanged != null)
            {
                OnMChannel2ProcessValueChanged(this);
            }
        }

        private void TriggerOnMChannel2ConfigChanged(ChannelConfig config)
        {
            if (OnMChannel2ConfigChanged != null)
                OnMChannel2ConfigChanged(this, config);
        }

        private void TriggerOnMChannelTMDiffResolutionChanged(int digits, int decimals)
        {
            if (OnMChannelTMDiffResolutionChanged != null)
            {
                OnMChannelTMDiffResolutionChanged(this, digits, decimals);
            }
        }
        private void TriggerOnMChannelTMDiffOverrangeChanged(bool isOverrange)
        {
            if (OnMChannelTMDiffOverrangeChanged != null)
            {
                OnMChannelTMDiffOverrangeChanged(this, isOverrange);
            }
        }
        private void TriggerOnMChannelTMDiffOverrangeAlarmChanged(bool isOverrangeAlarm)
        {
            if (OnMChannelTMDiffOverrangeAlarmChanged != null)
            {
                OnMChannelTMDiffOverrangeAlarmChanged(this, isOverrangeAlarm);
            }
        }

        private void TriggerOnMChannelTMDiffFeatureTypeChanged(BRILERO.Module.Base.FeatureType type, bool isRunning)
        {
            if (OnMChannelTMDiffFeatureTypeChanged != null)
            {
                OnMChannelTMDiffFeatureTypeChanged(type, isRunning);
            }
        }

        private void TriggerOnMChannelTMDiffProcessValueChanged()
        {
            if (OnMChannelTMDiffProcessValueChanged != null)
            {
                OnMChannelTMDiffProcessValueChanged(this);
            }
        }

        private void TriggerOnMChannelTMDiffConfigChanged(ChannelConfig config)
        {
            if (OnMChannelTMDiffConfigChanged != null)
                OnMChannelTMDiffConfigChanged(this, config);
        }

        private void RegisterMChannelEvents(TemperatureMChannel channel, bool register)
        {
            if (channel != null)
            {
                // Every handler is detached before any is attached, so register false only
                // detaches and register true leaves a single subscription per event even if called
                // twice for the same channel.
                channel.OnChannelFeatureStateChanged -= new BRILERO.Module.BaseChannels.OnChannelFeatureStateChangedEventHandler(channel_OnChannelFeatureStateChanged);
                channel.OnResolutionChanged -= new BRILERO.Module.BaseChannels.OnResolutionChangedEventHandler(channel_OnResolutionChanged);
                channel.OnOverrangeChanged -= new BRILERO.Module.BaseChannels.OnOverrangeChangedEventHandler(channel_OnOverrangeChanged);
                channel.OnOverrangeAlarmChanged -= new BRILERO.Module.BaseChannels.OnOverrangeAlarmChangedEventHandler(channel_OnOverrangeAlarmChanged);
                channel.OnProcessValueChanged -= new BRILERO.Module.BaseChannels.OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
                channel.OnChannelConfigChanged -= new BRILERO.Module.BaseChannels.OnConfigChangedEventHandler(channel_OnChannelConfigChanged);

                if (register)
                {
                    channel.OnChannelFeatureStateChanged += new BRILERO.Module.BaseChannels.OnChannelFeatureStateChangedEventHandler(channel_OnChannelFeatureStateChanged);
                    channel.OnResolutionChanged += new BRILERO.Module.BaseChannels.OnResolutionChangedEventHandler(channel_OnResolutionChanged);
                    channel.OnOverrangeChanged += new BRILERO.Module.BaseChannels.OnOverrangeChangedEventHandler(channel_OnOverrangeChanged);
                    channel.OnOverrangeAlarmChanged += new BRILERO.Module.BaseChannels.OnOverrangeAlarmChangedEventHandler(channel_OnOverrangeAlarmChanged);
                    channel.OnProcessValueChanged += new BRILERO.Module.BaseChannels.OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
                    channel.OnChannelConfigChanged += new BRILERO.Module.BaseChannels.OnConfigChangedEventHandler(channel_OnChannelConfigChanged);

                    // Subscribers get the channel's present resolution, overrange, alarm and
                    // feature states immediately, routed by the sender checks against the current
                    // fields.
                    channel_OnResolutionChanged(channel, channel.Digits, channel.Decimals);
                    channel_OnOverrangeChanged(channel, channel.IsOverRange);
                    channel_OnOverrangeAlarmChanged(channel, channel.IsOverRangeAlarm);
                    InitiallizeMChannelFeatureState(channel);
                }
            }
        }

        private void channel_OnChannelConfigChanged(Base.IChannel sender, ChannelConfig config)
        {
            // Routing is by reference: the objects in _currentMChannel1 and _currentMChannel2 map
            // to their side's event and anything else to the differential event.
            if (sender == _currentMChannel1)
                TriggerOnMChannel1ConfigChanged(config);
            else if (sender == _currentMChannel2)
                TriggerOnMChannel2ConfigChanged(config);
            else
            {
                TriggerOnMChannelTMDiffConfigChanged(config);
            }
        }

        void channel_OnProcessValueChanged(Base.IChannel sender)
        {
            if (sender == _currentMChannel1)
                TriggerOnMChannel1ProcessValueChanged();
            else if (sender == _currentMChannel2)
                TriggerOnMChannel2ProcessValueChanged();
            else
            {
                TriggerOnMChannelTMDiffProcessValueChanged();
            }
        }

        void channel_OnOverrangeAlarmChanged(Base.IChannel sender, bool isOverrangeAlarm)
        {
            if (sender == _currentMChannel1)
                TriggerOnMChannel1OverrangeAlarmChanged(isOverrangeAlarm);
            else if (sender == _currentMChannel2)
                TriggerOnMChannel2OverrangeAlarmChanged(isOverrangeAlarm);
            else
            {
                TriggerOnMChannelTMDiffOverrangeAlarmChanged(isOverrangeAlarm);
            }
        }

        void channel_OnOverrangeChanged(Base.IChannel sender, bool isOverrange)
        {
            if (sender == _currentMChannel1)
                TriggerOnMChannel1OverrangeChanged(isOverrange);
            else if (sender == _currentMChannel2)
                TriggerOnMChannel2OverrangeChanged(isOverrange);
            else
            {
                TriggerOnMChannelTMDiffOverrangeChanged(isOverrange);
            }
        }

        void channel_OnResolutionChanged(Base.IChannel sender, int digits, int decimials)
        {
            if (sender == _currentMChannel1)
                TriggerOnMChannel1ResolutionChanged(digits, decimials);
            else if (sender == _currentMChannel2)
                TriggerOnMChannel2ResolutionChanged(digits, decimials);
            else
            {
                TriggerOnMChannelTMDiffResolutionChanged(digits, decimials);
            }
        }

        void channel_OnChannelFeatureStateChanged(Base.IChannel sender, BRILERO.Module.Base.FeatureType item, bool isRunning)
        {
            if (sender == _currentMChannel1)
                TriggerOnMChannel1FeatureTypeChanged(item, isRunning);
            else if (sender == _currentMChannel2)
                TriggerOnMChannel2FeatureTypeChanged(item, isRunning);
            else
            {
                TriggerOnMChannelTMDiffFeatureTypeChanged(item, isRunning);
            }
        }

        private void InitiallizeMChannelFeatureState(TemperatureMChannel channel)
        {
            if (channel != null)
            {
                if (channel == _currentMChannel1)
                {
                    // Nothing is raised when the side's feature event has no subscribers. Filter,
                    // Scale, Statistic and Tare are each reported; unsupported features report not
                    // running, and Scale counts as running when a TXferFunc is set.
                    if (OnMChannel1FeatureTypeChanged != null)
                    {
                        if (channel.FilterSupport)
                            OnMChannel1FeatureTypeChanged(Base.FeatureType.Filter, channel.Filter.IsRunning);
                        else
                            OnMChannel1FeatureTypeChanged(Base.FeatureType.Filter, false);

                        if (channel.ScaleSupport)
                            OnMChannel1FeatureTypeChanged(Base.FeatureType.Scale, channel.TXferFunc != null);
                        else
                            OnMChannel1FeatureTypeChanged(Base.FeatureType.Scale, false);

                        if (channel.StatisticSupport)
                            OnMChannel1FeatureTypeChanged(Base.FeatureType.Statistic, channel.DataStatisticFunc.IsRunning);
                        else
                            OnMChannel1FeatureTypeChanged(Base.FeatureType.Statistic, false);

                        if (channel.TareSupport)
                            OnMChannel1FeatureTypeChanged(Base.FeatureType.Tare, channel.TareFunc.IsRunning);
                        else
                            OnMChannel1FeatureTypeChanged(Base.FeatureType.Tare, false);
                    }
                }
                else if (channel == _currentMChannel2)
                {
                    if (OnMChannel2FeatureTypeChanged != null)
                    {
                        if (channel.FilterSupport)
                            OnMChannel2FeatureTypeChanged(Base.FeatureType.Filter, channel.Filter.IsRunning);
                        else
                            OnMChannel2FeatureTypeChanged(Base.FeatureType.Filter, false);

                        if (channel.ScaleSupport)
                            OnMChannel2FeatureTypeChanged(Base.FeatureType.Scale, channel.TXferFunc != null);
                        else
                            OnMChannel2FeatureTypeChanged(Base.FeatureType.Scale, false);

                        if (channel.StatisticSupport)
                            OnMChannel2FeatureTypeChanged(Base.FeatureType.Statistic, channel.DataStatisticFunc.IsRunning);
                        else
                            OnMChannel2FeatureTypeChanged(Base.FeatureType.Statistic, false);

                        if (channel.TareSupport)
                            OnMChannel2FeatureTypeChanged(Base.FeatureType.Tare, channel.TareFunc.IsRunning);
                        else
                            OnMChannel2FeatureTypeChanged(Base.FeatureType.Tare, false);
                    }
                }
                else
                {
                    // Any channel that is not a current measuring channel reports through the
                    // differential feature event.
                    if (OnMChannelTMDiffFeatureTypeChanged != null)
                    {
                        if (channel.FilterSupport)
                            OnMChannelTMDiffFeatureTypeChanged(Base.FeatureType.Filter, channel.Filter.IsRunning);
                        else
                            OnMChannelTMDiffFeatureTypeChanged(Base.FeatureType.Filter, false);

                        if (channel.ScaleSupport)
                            OnMChannelTMDiffFeatureTypeChanged(Base.FeatureType.Scale, channel.TXferFunc != null);
                        else
                            OnMChannelTMDiffFeatureTypeChanged(Base.FeatureType.Scale, false);

                        if (channel.StatisticSupport)
                            OnMChannelTMDiffFeatureTypeChanged(Base.FeatureType.Statistic, channel.DataStatisticFunc.IsRunning);
                        else
                            OnMChannelTMDiffFeatureTypeChanged(Base.FeatureType.Statistic, false);

                        if (channel.TareSupport)
                            OnMChannelTMDiffFeatureTypeChanged(Base.FeatureType.Tare, channel.TareFunc.IsRunning);
                        else
                            OnMChannelTMDiffFeatureTypeChanged(Base.FeatureType.Tare, false);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region 温控20181130 CalibrationItemInfo General


        public static CalibrationItemInfo GetCalItemInfo(BRILERO.Module.Base.FunctionType type, bool isCjc)
        {
            // Builds calibration descriptors for the four concrete types only; AUTO and any other
            // type return null. RTD entries use ohm with 10 and three five-element arrays; mV
            // entries use 1 with three five-element arrays.
            switch (type)
            {
                case Base.FunctionType.TMChannel1_External:
                    return new CalibrationItemInfo(MChannel1Dic[type], MChannel1Dic[type].ItemCode, "CH1-RTD", ElectricUnit.ohm, 10, new double[] { 1, 25, 100, 200, 400 }, new double[] { 0, 15, 90, 90, 380 }, new double[] { 10, 35, 300, 300, 410 });
                case Base.FunctionType.TMChannel2_External:
                    return new CalibrationItemInfo(MChannel2Dic[type], MChannel2Dic[type].ItemCode, "CH2-RTD", ElectricUnit.ohm, 10, new double[] { 1, 25, 100, 200, 400 }, new double[] { 0, 15, 90, 90, 380 }, new double[] { 10, 35, 110, 300, 410 });
                case Base.FunctionType.TMChannel1:
                    // With isCjc set, the descriptor uses the literal item code 8 on side 1 or 9
                    // on side 2 instead of the channel's ItemCode, in °C and without the arrays.
                    if (isCjc) 
                        return new CalibrationItemInfo(MChannel1Dic[type], 8, "CH1-CJC", TemperatureUnit.C, 1);
                    else 
                        return new CalibrationItemInfo(MChannel1Dic[type], MChannel1Dic[type].ItemCode, "CH1-mV", ElectricUnit.mV, 1, new double[] { -10, 0, 5, 35, 75 }, new double[] { -15, -5, 0, 30, 70 }, new double[] { -5, 5, 10, 40, 80 });
                case Base.FunctionType.TMChannel2:
                    if (isCjc) 
                        return new CalibrationItemInfo(MChannel2Dic[type], 9, "CH2-CJC", TemperatureUnit.C, 1);
                    else return new CalibrationItemInfo(MChannel2Dic[type], MChannel2Dic[type].ItemCode, "CH2-mV", ElectricUnit.mV, 1, new double[] { -10, 0, 5, 35, 75 }, new double[] { -15, -5, 0, 30, 70 }, new double[] { -5, 5, 10, 40, 80 });

                default: return null;
            }
        }

        #endregion
    }
}
