using System;
using System.Globalization;
using BRILERO.Module.Base;
using SelreFen.Application.Core;
using SelreFen.Comm.Dispatcher;

namespace BRILERO.Module.ExternalModules
{
    /// <summary>
    /// The external pressure module's command set: one ASCII line out, one line back ("OK" for a
    /// done command, "ERR reason" for a refused one, the value for a query). Burst lines
    /// ("*P 101.325 kPa") are read through the dispatcher, not here.
    /// </summary>
    public class PModuleCommands
    {
        #region fields
        private const int ReplyTimeout = 500;
        #endregion

        #region ctor
        /// <summary>
        /// The module answers any line on its port, so the address and proxy flag select nothing
        /// on a point-to-point link.
        /// </summary>
        public PModuleCommands(byte address, IDispatcher dispatcher, bool isProxied)
        {
            Dispatcher = dispatcher;
        }
        #endregion

        #region properties
        public IDispatcher Dispatcher { get; private set; }
        #endregion

        #region methods
        /// <summary>
        /// Sends line and gives the reply, or null when none came or the module refused it.
        /// </summary>
        private string Query(string line)
        {
            if (Dispatcher == null)
                return null;
            string reply = Dispatcher.Execute(line, ReplyTimeout) as string;
            if (string.IsNullOrEmpty(reply) || reply.StartsWith("ERR"))
                return null;
            return reply.Trim();
        }

        private bool Command(string line)
        {
            return Query(line) == "OK";
        }

        private static bool TryParse(string text, out float value)
        {
            return float.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Category and version, e.g. "DPS-EX V2.1.0".
        /// </summary>
        public bool GetFirmwareVersion(out string version)
        {
            version = Query("VER?");
            return version != null;
        }

        public bool GetSerialNumber(PressureModelCategory model, out string sn)
        {
            sn = Query("SN?");
            return sn != null;
        }

        public bool GetMFRDate(out string date)
        {
            date = Query("MFR?");
            return date != null;
        }

        /// <summary>
        /// The range "lrv,urv,unit,G|A,accuracy" in the module's own unit.
        /// </summary>
        public bool GetRange(out float lrv, out float urv, out int unitId, out PressureType pType, out string accuracy)
        {
            lrv = urv = float.NaN;
            unitId = 0;
            pType = PressureType.UnKnown;
            accuracy = string.Empty;
            string reply = Query("RANGE?");
            string[] parts = reply == null ? new string[0] : reply.Split(',');
            if (parts.Length < 5 || !TryParse(parts[0], out lrv) || !TryParse(parts[1], out urv))
                return false;
            PressureUnit unit = Units.GetUnitByName(parts[2].Trim()) as PressureUnit;
            if (unit == null)
                return false;
            unitId = unit.Id;
            pType = parts[3].Trim() == "A" ? PressureType.Absolute : PressureType.Gauge;
            accuracy = parts[4].Trim();
            return true;
        }

        /// <summary>
        /// One reading "value unit".
        /// </summary>
        public bool ReadPV(out float pv, out string unit)
        {
            pv = float.NaN;
            unit = string.Empty;
            string reply = Query("PV?");
            string[] parts = reply == null ? new string[0] : reply.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2 || !TryParse(parts[0], out pv))
                return false;
            unit = parts[1];
            return true;
        }

        /// <summary>
        /// "mode,interval s,readings": readings per interval.
        /// </summary>
        public bool GetMeasurementSpeed(out PMReadingRate mode, out int interval, out int rate)
        {
            mode = PMReadingRate.NormalMode;
            interval = rate = 0;
            string reply = Query("SPEED?");
            string[] parts = reply == null ? new string[0] : reply.Split(',');
            int m;
            if (parts.Length < 3 || !int.TryParse(parts[0], out m) || !int.TryParse(parts[1], out interval)
                || !int.TryParse(parts[2], out rate) || interval <= 0)
                return false;
            mode = (PMReadingRate)m;
            return true;
        }

        /// <summary>
        /// rate in readings per second.
        /// </summary>
        public bool SetMeasurementSpeed(int rate, PressureModelCategory model, iVersion version)
        {
            return Command("SPEED " + rate);
        }

        public bool GetQuartzSensorWorkMode(out PressureType pType)
        {
            string reply = Query("MODE?");
            pType = reply == "A" ? PressureType.Absolute : reply == "G" ? PressureType.Gauge : PressureType.UnKnown;
            return pType != PressureType.UnKnown;
        }

        public bool SetQuartzSensorWorkMode(PressureType pType)
        {
            return Command(pType == PressureType.Absolute ? "MODE A" : "MODE G");
        }

        /// <summary>
        /// Tells the module its new speed; the host side follows separately.
        /// </summary>
        public bool SetBaudRate(int baudRate)
        {
            return Command("BAUD " + baudRate);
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

        /// <summary>
        /// Passes a command through to the module as it stands: newCmd is the line sent, returns
        /// the module's reply (a refusal included).
        /// </summary>
        public bool ForwardCommand(string cmd, ref string newCmd, ref string returns)
        {
            newCmd = (cmd ?? string.Empty).Trim();
            if (Dispatcher == null || newCmd.Length == 0)
                return false;
            returns = Dispatcher.Execute(newCmd, ReplyTimeout) as string;
            return !string.IsNullOrEmpty(returns);
        }
        #endregion
    }
}
