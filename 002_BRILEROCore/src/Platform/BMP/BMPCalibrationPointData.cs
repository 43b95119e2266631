using System;

namespace BRILERO.Core.Platform.BMP
{
    /// <summary>
    /// A user or factory calibration of the barometer: one (single-point) or two (multi-point)
    /// pairs of reference and measured pressure in kPa, with its date.
    /// </summary>
    public class BMPCalibrationPointData
    {
        /// <summary>
        /// Flag of a stored, valid record.
        /// </summary>
        public const byte ValidFlag = 60;

        /// <summary>
        /// An empty (invalid) record.
        /// </summary>
        public BMPCalibrationPointData()
        {
            RefValues = new float[2];
            MeaValues = new float[2];
        }

        public BMPCalibrationPointData(bool user, float ref1, float mea1, float ref2, float mea2, DateTime date)
            : this(user, new float[] { ref1, ref2 }, new float[] { mea1, mea2 }, date)
        {
        }

        public BMPCalibrationPointData(bool user, float ref1, float mea1, DateTime date)
            : this(user, new float[] { ref1 }, new float[] { mea1 }, date)
        {
        }

        internal BMPCalibrationPointData(bool user, float[] refValues, float[] meaValues, DateTime date)
        {
            IsUser = user;
            Flag = ValidFlag;
            RefValues = refValues;
            MeaValues = meaValues;
            Date = date;
        }

        /// <summary>
        /// 60 when the record holds a calibration.
        /// </summary>
        public byte Flag { get; internal set; }

        public bool IsUser { get; private set; }

        public float[] RefValues { get; private set; }

        public float[] MeaValues { get; private set; }

        public DateTime Date { get; private set; }
    }
}
