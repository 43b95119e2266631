using System;
using System.IO.Ports;
using System.Threading;
using BRILERO.Core.Platform;
using BRILERO.Module.Base;
using BRILERO.Module.BaseChannels;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Protocols.Ascii;
using SelreFen.Protocols.Universal;

namespace BRILERO.Module.ExternalModules
{
    /// <summary>
    /// The two external ports. Each port has a pressure module and a humidity probe object, of
    /// which at most one is online: its worker powers the port, probes for a pressure module and
    /// then for a humidity probe, initialises and connects what answers, and polls it until it
    /// fails MaxFailerCount times in a row; then the module goes offline and probing starts again.
    /// </summary>
    public class ExternalModules
    {
        #region constants
        /// <summary>
        /// The serial ports of external port A and B.
        /// </summary>
        public const string PortAName = "COM2", PortBName = "COM3";

        /// <summary>
        /// Pause between probes of an empty port, in ms.
        /// </summary>
        private const int ProbeInterval = 1000;
        #endregion

        #region Entity
        private static readonly object syncObject = new object();
        private static volatile ExternalModules entity = null;

        public static ExternalModules Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null)
                            entity = new ExternalModules();
                    }
                }
                return entity;
            }
        }
        #endregion

        #region fields
        private readonly Port portA;
        private readonly Port portB;
        private volatile bool running = false;
        private volatile bool suspended = false;
        private readonly ManualResetEvent resumed = new ManualResetEvent(true);
        #endregion

        #region ctor
        private ExternalModules()
        {
            portA = new Port(PortAName, FunctionType.PM_ExtA, FunctionType.HM_ExtA, "ExtA");
            portB = new Port(PortBName, FunctionType.PM_ExtB, FunctionType.HM_ExtB, "ExtB");
            foreach (PressureModule pm in new PressureModule[] { ExtPA, ExtPB })
                pm.GetAtmosphere = Atmosphere;
        }
        #endregion

        #region properties
        public PressureModule ExtPA
        {
            get { return portA.Pressure; }
        }

        public PressureModule ExtPB
        {
            get { return portB.Pressure; }
        }

        public HumidityModule ExtHA
        {
            get { return portA.Humidity; }
        }

        public HumidityModule ExtHB
        {
            get { return portB.Humidity; }
        }

        /// <summary>
        /// A module is online on port A.
        /// </summary>
        public bool ExtAOnline
        {
            get { return ExtPA.IsOnline || ExtHA.IsOnline; }
        }

        public bool ExtBOnline
        {
            get { return ExtPB.IsOnline || ExtHB.IsOnline; }
        }
        #endregion

        #region methods
        /// <summary>
        /// The barometer's reading in kPa: the atmosphere for gauge/absolute conversion.
        /// </summary>
        private static float Atmosphere()
        {
            return (float)PressureUnit.Convert(BMP.Entity.PV.Value, BMP.Entity.PV.Unit, PressureUnit.kPa);
        }

        /// <summary>
        /// Starts the barometer and both port workers (once).
        /// </summary>
        public void Start()
        {
            lock (syncObject)
            {
                if (running)
                    return;
                if (!BMP.Entity.IsOnline)
                    BMP.Entity.Initialize();
                BMP.Entity.Start();
                running = true;
                suspended = false;
                resumed.Set();
                PressureModule.PowerOn();
                portA.Start(this);
                portB.Start(this);
            }
        }

        /// <summary>
        /// Ends both workers; their modules go offline and the ports lose power.
        /// </summary>
        public void Stop()
        {
            lock (syncObject)
            {
                running = false;
                resumed.Set();
                portA.Join();
                portB.Join();
                PressureModule.PowerOff();
            }
        }

        /// <summary>
        /// Before sleep: the modules go offline and the ports lose power until Resume.
        /// </summary>
        public void Suspend()
        {
            lock (syncObject)
            {
                if (!running)
                    return;
                resumed.Reset();
                suspended = true;
                portA.WaitIdle();
                portB.WaitIdle();
                PressureModule.PowerOff();
            }
        }

        /// <summary>
        /// After sleep: the ports get power again and the search for modules goes on.
        /// </summary>
        public void Resume()
        {
            lock (syncObject)
            {
                if (!running)
                    return;
                PressureModule.PowerOn();
                suspended = false;
                resumed.Set();
            }
        }

        private bool Working
        {
            get { return running && !suspended; }
        }
        #endregion

        #region Port
        /// <summary>
        /// One external port: its serial client, the two module objects on it and its worker.
        /// </summary>
        private class Port
        {
            private Thread worker;
            private readonly ManualResetEvent idle = new ManualResetEvent(true);

            public Port(string portName, FunctionType pressure, FunctionType humidity, string name)
            {
                iSerialCommClient client = new iSerialCommClient(portName, PressureModule.BaudRates[0], Parity.None, 8, StopBits.One);
                Pressure = new PressureModule(Id(pressure), name, pressure, null, null, new AsyncAsciiDispatcher(client), 1, false);
                Humidity = new HumidityModule(Id(humidity), name, humidity, null, null, new iUniversalDispatcher(client), 99, false);
            }

            public PressureModule Pressure { get; private set; }

            public HumidityModule Humidity { get; private set; }

            /// <summary>
            /// Channel ids end with the function type, as the barometer's does.
            /// </summary>
            private static Guid Id(FunctionType type)
            {
                return new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, (byte)type);
            }

            public void Start(ExternalModules owner)
            {
                worker = new Thread(() => Run(owner)) { IsBackground = true, Name = Pressure.Name };
                worker.Start();
            }

            public void Join()
            {
                if (worker != null)
                    worker.Join();
                worker = null;
            }

            public void WaitIdle()
            {
                idle.WaitOne();
            }

            private void Run(ExternalModules owner)
            {
                while (owner.running)
                {
                    idle.Reset();
                    if (owner.suspended)
                    {
                        idle.Set();
                        owner.resumed.WaitOne();
                        continue;
                    }
                    try
                    {
                        IExternalChannel module = Probe();
                        if (module == null)
                        {
                            idle.Set();
                            Thread.Sleep(ProbeInterval);
                            continue;
                        }
                        module.SetModuleStatus(ModuleStatus.Connected);
                        if (module.DoInitialize() && module.DoConnect())
                        {
                            module.SetModuleStatus(ModuleStatus.Online);
                            Poll(owner, module);
                            module.DoOfflineWork();
                        }
                        module.SetModuleStatus(ModuleStatus.Offline);
                    }
                    finally
                    {
                        idle.Set();
                    }
                }
            }

            /// <summary>
            /// The module that answers on the port: a pressure module first, then a humidity probe.
            /// </summary>
            private IExternalChannel Probe()
            {
                if (Pressure.DoHandShake())
                    return Pressure;
                if (Humidity.DoHandShake())
                    return Humidity;
                return null;
            }

            private static void Poll(ExternalModules owner, IExternalChannel module)
            {
                int failures = 0;
                while (owner.Working)
                {
                    if (module.DoOnlineWork())
                        failures = 0;
                    else if (++failures >= module.MaxFailerCount)
                        break;
                    Thread.Sleep(module.RunningPollingInterval);
                }
            }
        }
        #endregion
    }
}
