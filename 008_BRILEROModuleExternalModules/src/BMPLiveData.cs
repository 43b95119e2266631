namespace BRILERO.Module.ExternalModules
{
    /// <summary>
    /// One reading of the barometer: pressures in kPa at each correction stage, temperature in °C.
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

        /// <summary>
        /// The chip's compensated reading.
        /// </summary>
        public float PressureRaw { get; private set; }

        /// <summary>
        /// The reading after the production calibration.
        /// </summary>
        public float PressureProduce { get; private set; }

        /// <summary>
        /// The reading after the multi-point calibration.
        /// </summary>
        public float PressureMulti { get; private set; }

        /// <summary>
        /// The single-point calibration's offset.
        /// </summary>
        public float PressureOffset { get; private set; }

        /// <summary>
        /// The atmosphere: the multi-point reading plus the offset.
        /// </summary>
        public float Pressure { get; private set; }

        public float Temperature { get; private set; }
    }
}
