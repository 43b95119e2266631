namespace BRILERO.Module.ExternalModules
{
    /// <summary>
    /// One barometer reading through its calibration stages: the chip's pressure (raw), after the
    /// production, multi-point and single-point (offset) corrections, the result (all kPa), and the
    /// chip's temperature (°C).
    /// </summary>
    public class BMPLiveData
    {
        public BMPLiveData()
        {
        }

        public BMPLiveData(float pressureRaw, float pressureProduce, float pressureMulti, float pressureOffset, float pressure, float temperature)
        {
            PressureRaw = pressureRaw;
            PressureProduce = pressureProduce;
            PressureMulti = pressureMulti;
            PressureOffset = pressureOffset;
            Pressure = pressure;
            Temperature = temperature;
        }

        public float PressureRaw { get; private set; }
        public float PressureProduce { get; private set; }
        public float PressureMulti { get; private set; }
        public float PressureOffset { get; private set; }
        public float Pressure { get; private set; }
        public float Temperature { get; private set; }
    }
}
