using System;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.Sensors;

namespace BRILERO.Core.Module
{
    /// <summary>
    /// Turns sensor-library entries into sensors the channels and apps convert with.
    /// </summary>
    public static class SensorInfosMgr
    {
        /// <summary>
        /// The sensor of a library entry (a Callendar–Van Dusen RTD or an SPRT), bound to the entry and
        /// carrying its serial number; null for no entry or another kind.
        /// </summary>
        public static TemperatureSensor GetSensor(TemperatureSensorInfo info)
        {
            TemperatureSensor sensor = null;
            RTDCVDSensor cvd = info as RTDCVDSensor;
            SPRTSensor sprt = info as SPRTSensor;
            if (cvd != null)
            {
                sensor = new RTD(cvd.Name, cvd.Name, cvd.R0, cvd.A, cvd.B, cvd.C, cvd.TMin, cvd.TMax);
            }
            else if (sprt != null)
            {
                sensor = new SPRT(sprt.Name, sprt.Rtp, sprt.W660_323, sprt.a, sprt.b, sprt.c, sprt.d, sprt.a4, sprt.b4, sprt.TMin, sprt.TMax);
            }
            if (sensor != null)
            {
                sensor.BindingSensorInfo = info;
                sensor.Sn = info.SN;
            }
            return sensor;
        }
    }
}
