/*
 * Provides a single barometric-pressure channel read from the platform BMP388 sensor. Entity
 * lazily creates the one instance. Initialize marks the module online, reads the serial number and
 * builds the pressure and temperature variables on the channel range. Start launches a background
 * thread that calls GetLiveData once per polling interval and pushes each successful reading
 * through SetProcessValues, which updates the variables and raises the tared-value event.
 * SetConfig changes the unit, pressure type and digits of the tared value and persists them, and
 * Stop wakes and aborts the polling thread.
 */
using BRILERO.Core;
using BRILERO.Core.Platform;
using BRILERO.Module.Base;
using BRILERO.Module.Common;
using BRILERO.Module.ChannelConfigs;
using System;
using System.Threading;
using SelreFen.Application.Core;
using SelreFen.Comm.Dispatcher;

namespace BRILERO.Module.ExternalModules
{
    public class BMP : PressureModule
    {
        /// <summary>
        /// Lock object for the double-checked creation in Entity; volatile on entity keeps the
        /// unlocked first check from reading a stale or half-published reference.
        /// </summary>
        private static object syncObject = new object();
        private static volatile BMP entity = null;
        public static BMP Entity
        {
            get
            {
                // The first check avoids taking the lock once the instance exists; the second
                // check inside the lock stops two threads that both saw null from each creating an
                // instance.
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                        {
                            entity = new BMP();
                        }
                    }
                }
                return entity;
            }
        }

        public override bool IsCanSource
        {
            get { return false; }
        }

        public override bool ZeroEnable
        {
            get { return false; }
        }

        private BMPLiveData _liveData;
        public BMPLiveData BMPLivedata
        {
            get => _liveData;
            private set => _liveData = value;
        }

        /// <summary>
        /// Set by Stop and ResumeLiveDataRunning to cut short the wait at the end of each polling
        /// pass, and reset by SuspendLiveDataRunning.
        /// </summary>
        private AutoResetEvent _LiveDataRunningEvent = new AutoResetEvent(false);
        private Thread tRunning = null;
        private bool bExitRunningThread = false;
        private Thread tUpdating = null;
        private bool bExitUpdatingThread = false;

        /// <summary>
        /// pollingInterval is the wait between reads passed to WaitOne; prePollingInterval keeps
        /// the last positive interval so a resume can restore it after a suspend has set -1.
        /// </summary>
        private int prePollingInterval = 1000;
        private int pollingInterval = 1000;

        private BMP() : base(
            new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 52),
            "ATM",
           BRILERO.Module.Base.FunctionType.HandController_Channel_ATM,
            Resources.ImagesManager.Channel.Barotemer,
            Resources.ImagesManager.Channel.Barotemer_Active, null, 1, false)
        {
            // The barometer channel offers none of the filter, stable, tare, statistic, scale,
            // step or slope features, so all of them are switched off.
            FilterSupport = false;
            StableSupport = false;
            TareSupport = false;
            StatisticSupport = false;
            ScaleSupport = false;
            StepSupport = false;
            SlopeSupport = false;

        }

        public override bool Initialize()
        {

            /* --------------- Module -------------*/
            ModuleStatus = ModuleStatus.Online;
            SN = BRILERO.Core.Platform.BMP.BMP388.GetSerialnumber();
            // Falls back to a fixed serial when the sensor returns null or empty, so SN is never
            // left null or empty here.
            if (string.IsNullOrEmpty(SN))
                SN = "BMP388";

            /* -------------- Channel  -----------*/
            InnerRange = new TPressureRange(string.Empty, 6, 100, 1250, PressureUnit.hPa,
                                                    string.Empty, double.MinValue, double.MaxValue, 6, PressureType.Gauge);
            // PRange starts as a copy of InnerRange and then takes the unit stored in the channel
            // settings; every pressure variable below shares PRange, and PV and SV both point at
            // TaredVar.
            PRange = new TPressureRange(InnerRange);
            PRange.SetUnit(Units.GetUnitById(PMChannelSettings.UnitID));
            SensorRawVar = new TPressureVar(PRange);
            SensorTrimmedVar = new TPressureVar(PRange);
            TV = new TPressureVar(PRange);
            FV = new TPressureVar(PRange);
            TaredVar = new TPressureVar(PRange);
            PV = SV = TaredVar;

            // Temperature uses the system-wide unit, the same setting that SetTemperatureUnit
            // writes.
            TemperatureVar = new TVar(Units.GetUnitById(Core.Settings.SystemSettings.TempUnitID), 4, 2);

            return true;
        }

        public override bool SetProcessValues(PressureType dataPType, params double[] processValues)
        {
            // Expects six values in this order: raw, trimmed, TV, FV and tared pressure in kPa,
            // then temperature in °C. Null or fewer than six values returns false without touching
            // any variable.
            if (processValues == null || processValues.Length < 6) return false;
            var rType = ((TPressureVar)SensorTrimmedVar).PType;
            /*-- set sensor raw value ---*/
            //-- sensor respond with the absolute/gauge pressure according to the measurement type
            if (SensorRawVar != null) SensorRawVar.SetValue(processValues[0], PressureUnit.kPa);
            if (SensorTrimmedVar != null) SensorTrimmedVar.SetValue(processValues[1], PressureUnit.kPa);

            if (TV != null) TV.SetValue(processValues[2], PressureUnit.kPa);
            if (FV != null) FV.SetValue(processValues[3], PressureUnit.kPa);

            // Only the tared value is converted between pressure types, from the type the data was
            // read in (dataPType) to the type of the trimmed variable; the other pressure values
            // are stored as given.
            var taredPressure = processValues[4];
            taredPressure = Helper.PTypeConvert(taredPressure, PressureUnit.kPa, dataPType, rType);
            TaredVar.SetValue(taredPressure, PressureUnit.kPa);

            //temperature
            TemperatureVar.SetValue(processValues[5], TemperatureUnit.C);

            // Raised last, after every variable holds the values of the new reading.
            TriggerOnTaredVarChanged(TaredVar);

            return true;
        }

        public void SetTemperatureUnit(TemperatureUnit unit)
        {
            Core.Settings.SystemSettings.TempUnitID = ((Unit)unit).Id;
            TemperatureVar.SetUnit(unit, 4, 2);
        }

        public override bool SetConfig(ChannelConfig config)
        {
            var result = false;
            var leaveAppTMP = false;
            var pConfig = config as PressureConfig;
            var pTUSetting = (PressureChannelSettings)ChannelSettings;
            if (pConfig != null)
            {
                //1 unit + ptype -- we convert unit + ptype 3 pressure values according to the new unit and pType
                pTUSetting.UnitID = pConfig.UnitID;
                pTUSetting.PType = pConfig.PType;
                pTUSetting.Digits = pConfig.Digits;

                // The range is updated first because TaredVar then copies its unit, digits and
                // decimals from it. When no GetAtmosphere delegate is set, 100 is used as the
                // atmosphere for the pressure-type change.
                PRange.SetPUnitAndPType((PressureUnit)Units.GetUnitById(pTUSetting.UnitID), pTUSetting.PType, InnerRange);
                PRange.SetDigits(pTUSetting.Digits);
                TaredVar.SetUnit(PRange.Unit, PRange.Digits, PRange.Decimals);
                var atmosphere = 100f;
                if (GetAtmosphere != null) atmosphere = GetAtmosphere();
                ((TPressureVar)TaredVar).SetPType(PRange.PType, atmosphere);

                //apply config
                TriggerOnChannelConfigChanged(CurrentConfig);
                SaveChannelSettings(leaveAppTMP);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// The setter stores the current value in prePollingInterval only when that value is
        /// positive: from 1000, setting -1 keeps 1000, and setting -1 again still keeps 1000, so a
        /// resume restores 1000.
        /// </summary>
        private int PollingInterval
        {
            get
            {
                return pollingInterval;
            }
            set
            {
                if (pollingInterval > 0)
                    prePollingInterval = pollingInterval;
                pollingInterval = value;
            }
        }

        public void Start()
        {
            // Creates the polling thread only when none exists, so repeated calls do nothing until
            // Stop clears tRunning; as a background thread it does not keep the process alive.
            if (tRunning == null)
            {
                bExitRunningThread = false;
                tRunning = new Thread(OnLiveDataRunning)
                {
                    IsBackground = true,
                    Priority = ThreadPriority.AboveNormal
                };
                Helper.SetThreadAffinity(tRunning);
                tRunning.Start();
            }
        }

        public void Stop()
        {
            try
            {
                // The event is set first so a thread waiting out its interval wakes at once, and
                // the exit flag then ends the loop. Abort and a Join bounded to 200 ms back this
                // up, any exception is swallowed, and tRunning is cleared so Start can create a
                // new thread.
                _LiveDataRunningEvent.Set();
                bExitRunningThread = true;

                if (tRunning != null)
                {
                    tRunning.Abort();
                    tRunning.Join(200);
                }
            }
            catch
            {
            }
            finally
            {
                tRunning = null;
            }
        }

        private void SuspendLiveDataRunning()
        {
            // An interval of -1 makes WaitOne in the polling loop wait without timeout, so the
            // loop halts after its current pass until the event is set; Reset clears any pending
            // signal that would otherwise release it at once.
            PollingInterval = -1;
            _LiveDataRunningEvent.Reset();
        }

        private void ResumeLiveDataRunning()
        {
            // Restores the last positive interval and sets the event to release a suspended wait
            // immediately.
            PollingInterval = prePollingInterval;
            _LiveDataRunningEvent.Set();
        }

        private void OnLiveDataRunning()
        {
            // repeatTimes counts consecutive failed reads, and a success resets it. At 30 failures
            // in a row the module goes Offline and the count restarts, which at a 1000 ms interval
            // takes roughly 30 seconds plus read time. This loop never sets the status back to
            // Online.
            var repeatTimes = 0;
            var liveData = new BMPLiveData();
            while (!bExitRunningThread)
            {
                if (GetLiveData(out liveData))
                {
                    repeatTimes = 0;
                    BMPLivedata = liveData;

                    // Passes PType as the type the sensor data is in and maps the six live-data
                    // fields in the order SetProcessValues expects.
                    this.SetProcessValues(
                        PType,
                        BMPLivedata.PressureRaw,
                        BMPLivedata.PressureProduce,
                        BMPLivedata.PressureMulti,
                        BMPLivedata.PressureOffset,
                        BMPLivedata.Pressure,
                        BMPLivedata.Temperature);
                }
                else
                {
                    repeatTimes++;
                }

                // error if continuous 30 times
                if (repeatTimes >= 30)
                {
                    repeatTimes = 0;
                    ModuleStatus = ModuleStatus.Offline;
                }

                // Waits pollingInterval milliseconds, or returns early when Stop or
                // ResumeLiveDataRunning sets the event.
                _LiveDataRunningEvent.WaitOne(pollingInterval, false);
            }
        }

        /// <summary>
        /// Returns true with all six sensor values packed into liveData when the platform read
        /// succeeds; otherwise it returns false and liveData is a default instance.
        /// </summary>
        public bool GetLiveData(out BMPLiveData liveData)
        {
            liveData = new BMPLiveData();

            var pressureRaw = .0f;
            var pressureProduce = .0f;
            var pressureMulti = .0f;
            var pressureOffset = .0f;
            var pressure = .0f;
            var temp = .0f;

            if (Core.Platform.BMP.BMP388.ReadValue(
                out pressureRaw,
                out pressureProduce,
                out pressureMulti,
                out pressureOffset,
                out pressure,
                out temp
                ))
            {
                liveData = new BMPLiveData(
                                          pressureRaw,
                                            pressureProduce,
                                            pressureMulti,
                                            pressureOffset,
                                            pressure,
                                            temp
                                            );

                return true;
            }
            return false;
        }
    }
}
