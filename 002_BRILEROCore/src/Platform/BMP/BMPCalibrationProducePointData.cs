namespace BRILERO.Core.Platform.BMP
{
    /// <summary>
    /// The barometer's production calibration: one to three pairs of reference and measured
    /// pressure in kPa.
    /// </summary>
    public class BMPCalibrationProducePointData
    {
        /// <summary>
        /// An empty (invalid) record.
        /// </summary>
        public BMPCalibrationProducePointData()
        {
            RefValues = new float[3];
            MeaValues = new float[3];
        }

        public BMPCalibrationProducePointData(float ref1, float mea1)
            : this(new float[] { ref1 }, new float[] { mea1 })
        {
        }

        public BMPCalibrationProducePointData(float ref1, float mea1, float ref2, float mea2)
            : this(new float[] { ref1, ref2 }, new float[] { mea1, mea2 })
        {
        }

        public BMPCalibrationProducePointData(float ref1, float mea1, float ref2, float mea2, float ref3, float mea3)
            : this(new float[] { ref1, ref2, ref3 }, new float[] { mea1, mea2, mea3 })
        {
        }

        internal BMPCalibrationProducePointData(float[] refValues, float[] meaValues)
        {
            Flag = BMPCalibrationPointData.ValidFlag;
            RefValues = refValues;
            MeaValues = meaValues;
        }

        /// <summary>
        /// 60 when the record holds a calibration.
        /// </summary>
        public byte Flag { get; internal set; }

        public float[] RefValues { get; private set; }

        public float[] MeaValues { get; private set; }
    }
}
