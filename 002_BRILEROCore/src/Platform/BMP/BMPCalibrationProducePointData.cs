using System;

namespace BRILERO.Core.Platform.BMP
{
    /// <summary>
    /// The barometer's production calibration: one to three points, each a reference pressure and
    /// the chip's reading at it (kPa). Flag is BMPCalibrationPointData.ValidFlag when it holds data.
    /// </summary>
    public class BMPCalibrationProducePointData
    {
        public BMPCalibrationProducePointData()
            : this(new float[0], new float[0])
        {
            Flag = 0;
        }

        public BMPCalibrationProducePointData(float ref0, float mea0)
            : this(new float[] { ref0 }, new float[] { mea0 })
        {
        }

        public BMPCalibrationProducePointData(float ref0, float mea0, float ref1, float mea1)
            : this(new float[] { ref0, ref1 }, new float[] { mea0, mea1 })
        {
        }

        public BMPCalibrationProducePointData(float ref0, float mea0, float ref1, float mea1, float ref2, float mea2)
            : this(new float[] { ref0, ref1, ref2 }, new float[] { mea0, mea1, mea2 })
        {
        }

        internal BMPCalibrationProducePointData(float[] refValues, float[] meaValues)
        {
            Flag = BMPCalibrationPointData.ValidFlag;
            RefValues = refValues;
            MeaValues = meaValues;
        }

        public byte Flag { get; internal set; }
        public float[] RefValues { get; private set; }
        public float[] MeaValues { get; private set; }
    }
}
