using System;
using System.Globalization;
using SelreFen.Application.Core;
using BRILERO.Module.Base;
using SelreFen.Comm.Dispatcher;

namespace BRILERO.Module.ExternalModules
{
    /// <summary>
    /// The pressure module's command set: ASCII command lines, one reply line each (the protocol is
    /// described with the simulated module, stubs/Devices/DeviceSimulator/PressureRole.cs).
    /// A refused command answers "ERR …"; no answer in time fails the command.
    /// </summary>
    public class PModuleCommands
    {
        private const int Timeout = 500;

        public PModuleCommands(byte address, IDispatcher dispatcher, bool isProxied)
        {
            Address = address;
            Dispatcher = dispatcher;
            IsProxied = isProxied;
        }

        public byte Address { get; private set; }
        public IDispatcher Dispatcher { get; private set; }
        public bool IsProxied { get; private set; }

        #region Identity
        /// <summary>
        /// The category and version text, e.g. "DPS-EX V2.1.0".
        /// </summary>
        public bool GetFirmwareVersion(out string version)
        {
            return Query("VER?", out version);
        }

        public bool GetSerialNumber(PressureModelCategory model, out string sn)
        {
            return Query("SN?", out sn);
        }

        public bool GetMFRDate(out string date)
        {
            return Query("MFR?", out date);
        }

        /// <summary>
        /// "lrv,urv,unit,G|A,accuracy"; the unit by its name.
        /// </summary>
        public bool GetRange(out float lrv, out float urv, out int unitId, out PressureType type, out string accuracy)
        {
            lrv = urv = float.NaN;
            unitId = 0;
            type = PressureType.UnKnown;
            accuracy = string.Empty;
            string reply;
            if (!Query("RANGE?", out reply)) return false;
            string[] f = reply.Split(',');
            Unit unit = f.Length == 5 ? Units.GetUnitByName(f[2]) : null;
            if (unit == null || !float.TryParse(f[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lrv)
                || !float.TryParse(f[1], NumberStyles.Float, CultureInfo.InvariantCulture, out urv)) return false;
            unitId = unit.Id;
            type = f[3] == "A" ? PressureType.Absolute : PressureType.Gauge;
            accuracy = f[4];
            return true;
        }
        #endregion

        #region Work mode and speed
        public bool GetQuartzSensorWorkMode(out PressureType type)
        {
            string reply;
            type = PressureType.UnKnown;
            if (!Query("MODE?", out reply)) return false;
            type = reply == "A" ? PressureType.Absolute : PressureType.Gauge;
            return true;
        }

        public bool SetQuartzSensorWorkMode(PressureType type)
        {
            return Command(type == PressureType.Absolute ? "MODE A" : "MODE G");
        }

        /// <summary>
        /// "mode,interval,readings": readings per interval seconds.
        /// </summary>
        public bool GetMeasurementSpeed(out PMReadingRate id, out int interval, out int rate)
        {
            id = PMReadingRate.NormalMode;
            interval = rate = 0;
            string reply;
            if (!Query("SPEED?", out reply)) return false;
            string[] f = reply.Split(',');
            int mode;
            if (f.Length != 3 || !int.TryParse(f[0], out mode) || !int.TryParse(f[1], out interval) || !int.TryParse(f[2], out rate) || interval <= 0) return false;
            id = (PMReadingRate)mode;
            return true;
        }

        public bool SetMeasurementSpeed(int rate, PressureModelCategory model, iVersion version)
        {
            return Command("SPEED " + rate);
        }

        public bool SetBaudRate(int baudRate)
        {
            return Command("BAUD " + baudRate);
        }
        #endregion

        #region Readings
        /// <summary>
        /// "value unit".
        /// </summary>
        public bool ReadPV(out float pv, out string unit)
        {
            pv = float.NaN;
            unit = string.Empty;
            string reply;
            if (!Query("PV?", out reply)) return false;
            string[] f = reply.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length != 2 || !float.TryParse(f[0], NumberStyles.Float, CultureInfo.InvariantCulture, out pv)) return false;
            unit = f[1];
            return true;
        }

        public bool SetBurstStart()
        {
            return Command("BURST ON");
        }

        public bool SetBurstStop()
        {
            return Command("BURST OFF");
        }

        public bool Zero()
        {
            return Command("ZERO");
        }

        public bool CancelZero()
        {
            return Command("ZERO OFF");
        }
        #endregion

        /// <summary>
        /// Sends a command line as given; returns holds the module's reply.
        /// </summary>
        public bool ForwardCommand(string cmd, ref string newCmd, ref string returns)
        {
            newCmd = cmd;
            string reply;
            if (!Query(cmd, out reply)) return false;
            returns = reply;
            return true;
        }

        private bool Query(string cmd, out string reply)
        {
            reply = Dispatcher.Execute(cmd, Timeout) as string;
            if (reply == null || reply.StartsWith("ERR")) return false;
            return true;
        }

        private bool Command(string cmd)
        {
            string reply;
            return Query(cmd, out reply) && reply == "OK";
        }
    }
}
