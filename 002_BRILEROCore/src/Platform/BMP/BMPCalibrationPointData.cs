using System;

namespace BRILERO.Core.Platform.BMP
{
    /// <summary>
    /// A user or factory calibration of the barometer: one point (offset) or two (line), each a
    /// reference pressure and the barometer's reading at it (kPa), with its date. Flag is
    /// ValidFlag for a record that holds data.
    /// </summary>
    public class BMPCalibrationPointData
    {
        public const byte ValidFlag = 60;

        public BMPCalibrationPointData()
        {
            RefValues = new float[0];
            MeaValues = new float[0];
            Date = DateTime.MinValue;
        }

        public BMPCalibrationPointData(bool isUser, float ref0, float mea0, float ref1, float mea1, DateTime date)
            : this(isUser, new float[] { ref0, ref1 }, new float[] { mea0, mea1 }, date)
        {
        }

        public BMPCalibrationPointData(bool isUser, float ref0, float mea0, DateTime date)
            : this(isUser, new float[] { ref0 }, new float[] { mea0 }, date)
        {
        }

        internal BMPCalibrationPointData(bool isUser, float[] refValues, float[] meaValues, DateTime date)
        {
            IsUser = isUser;
            Flag = ValidFlag;
            RefValues = refValues;
            MeaValues = meaValues;
            Date = date;
        }

        public bool IsUser { get; private set; }
        public byte Flag { get; internal set; }
        public float[] RefValues { get; private set; }
        public float[] MeaValues { get; private set; }
        public DateTime Date { get; private set; }
    }
}
