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
    /// The two external ports. Each takes a pressure module or a humidity probe: the port is probed
    /// for a pressure module first, then for a probe; the one that answers is initialised,
    /// connected and polled until MaxFailerCount reads in a row fail, when it goes Offline and the
    /// port is probed again.
    /// </summary>
    public class ExternalModules
    {
        #region Defines
        public const string PortA = "COM2";
        public const string PortB = "COM3";
        private const byte PressureAddress = 1;
        private const byte HumidityAddress = 99;
        private const int ProbeInterval = 1000;
        #endregion

        private static readonly object syncObject = new object();
        private static volatile ExternalModules entity = null;

        private readonly ExternalPort portA;
        private readonly ExternalPort portB;

        private ExternalModules()
        {
            ExtPA = NewPressureModule(PortA, FunctionType.PM_ExtA, "Ext A", out ExtHA, FunctionType.HM_ExtA);
            ExtPB = NewPressureModule(PortB, FunctionType.PM_ExtB, "Ext B", out ExtHB, FunctionType.HM_ExtB);
            portA = new ExternalPort(ExtPA, ExtHA);
            portB = new ExternalPort(ExtPB, ExtHB);
        }

        /// <summary>
        /// A pressure module and a humidity probe on the same serial port.
        /// </summary>
        private static PressureModule NewPressureModule(string port, FunctionType pmType, string name, out HumidityModule hm, FunctionType hmType)
        {
            iSerialCommClient client = new iSerialCommClient(port, PressureModule.RunningBaudRate, Parity.None, 8, StopBits.One);
            PressureModule pm = new PressureModule(Id(pmType), name, pmType, null, null, new AsyncAsciiDispatcher(client), PressureAddress, false);
            pm.GetAtmosphere = () => (float)Unit.Convert(BMP.Entity.PV.Value, BMP.Entity.PV.Unit, PressureUnit.kPa);
            hm = new HumidityModule(Id(hmType), name, hmType, null, null, new iUniversalDispatcher(client), HumidityAddress, false);
            return pm;
        }

        private static Guid Id(FunctionType type)
        {
            return new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, (byte)type);
        }

        public static ExternalModules Entity
        {
            get
            {
                if (entity == null)
                {
                    lock (syncObject)
                    {
                        if (entity == null) entity = new ExternalModules();
                    }
                }
                return entity;
            }
        }

        #region Modules
        public readonly PressureModule ExtPA;
        public readonly PressureModule ExtPB;
        public readonly HumidityModule ExtHA;
        public readonly HumidityModule ExtHB;

        public bool ExtAOnline
        {
            get { return ExtPA.IsOnline || ExtHA.IsOnline; }
        }

        public bool ExtBOnline
        {
            get { return ExtPB.IsOnline || ExtHB.IsOnline; }
        }
        #endregion

        #region Running
        /// <summary>
        /// Powers the ports and starts probing and polling them.
        /// </summary>
        public void Start()
        {
            Gpios.SetExtABEnable(true);
            portA.Start();
            portB.Start();
        }

        /// <summary>
        /// Stops both ports; their modules go Offline.
        /// </summary>
        public void Stop()
        {
            portA.Stop();
            portB.Stop();
        }

        public void Suspend()
        {
            portA.Suspended = portB.Suspended = true;
        }

        public void Resume()
        {
            portA.Suspended = portB.Suspended = false;
        }
        #endregion

        /// <summary>
        /// One port's probing and polling thread.
        /// </summary>
        private class ExternalPort
        {
            private readonly IExternalChannel[] candidates;
            private Thread thread;
            private volatile bool exit;
            private IExternalChannel current;

            public ExternalPort(PressureModule pm, HumidityModule hm)
            {
                candidates = new IExternalChannel[] { pm, hm };
            }

            public volatile bool Suspended;

            public void Start()
            {
                if (thread != null) return;
                exit = false;
                thread = new Thread(Run) { IsBackground = true };
                thread.Start();
            }

            /// <summary>
            /// Waits for the thread to end, so a module it was connecting is taken offline too.
            /// </summary>
            public void Stop()
            {
                exit = true;
                if (thread != null) thread.Join();
                thread = null;
                GoOffline();
            }

            private void Run()
            {
                int failures = 0;
                while (!exit)
                {
                    if (Suspended)
                    {
                        Thread.Sleep(100);
                        continue;
                    }
                    if (current == null)
                    {
                        current = Connect();
                        failures = 0;
                        Thread.Sleep(current == null ? ProbeInterval : 0);
                        continue;
                    }
                    if (current.DoOnlineWork()) failures = 0;
                    else if (++failures >= current.MaxFailerCount) GoOffline();
                    if (current != null) Thread.Sleep(current.RunningPollingInterval);
                }
            }

            /// <summary>
            /// The module that answers on the port, initialised, connected and Online; null when
            /// none does.
            /// </summary>
            private IExternalChannel Connect()
            {
                foreach (IExternalChannel module in candidates)
                {
                    if (!module.DoHandShake()) continue;
                    if (module.DoInitialize() && module.DoConnect())
                    {
                        module.SetModuleStatus(ModuleStatus.Online);
                        return module;
                    }
                    module.SetModuleStatus(ModuleStatus.Offline);
                    return null;
                }
                return null;
            }

            private void GoOffline()
            {
                IExternalChannel module = current;
                current = null;
                if (module == null) return;
                module.DoOfflineWork();
                module.SetModuleStatus(ModuleStatus.Offline);
            }
        }
    }
}
