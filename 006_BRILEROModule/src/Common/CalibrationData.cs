using System;
using System.Collections.Generic;

namespace BRILERO.Module.Common
{
    /// <summary>
    /// The calibration points of one measurement item, as the temperature module stores them. Its
    /// telegram block: item, data type, point count (one byte each), the calibration points and
    /// then the actual values (big-endian floats), then year (big-endian ushort), month and day.
    /// </summary>
    public class CalibrationData
    {
        #region Properties
        /// <summary>
        /// The measurement item code.
        /// </summary>
        public byte CalibrationItem { get; private set; }

        /// <summary>
        /// The data type byte (user or factory data).
        /// </summary>
        public byte DataType { get; set; }

        /// <summary>
        /// Number of points.
        /// </summary>
        public int PointCount { get; private set; }

        /// <summary>
        /// Nominal calibration points.
        /// </summary>
        public float[] CalibrationPoints { get; private set; }

        /// <summary>
        /// Values measured at the points.
        /// </summary>
        public float[] ActualsPoints { get; private set; }

        /// <summary>
        /// Date of the calibration.
        /// </summary>
        public DateTime CalibrationDate { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Calibration data of an item.
        /// </summary>
        public CalibrationData(byte item, byte dataType, int pointCount, float[] points, float[] actuals, DateTime date)
        {
            CalibrationItem = item;
            DataType = dataType;
            PointCount = pointCount;
            CalibrationPoints = points;
            ActualsPoints = actuals;
            CalibrationDate = date;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The telegram block of the data (layout in the class summary).
        /// </summary>
        public static byte[] ConvertToTelegram(CalibrationData data)
        {
            List<byte> block = new List<byte> { data.CalibrationItem, data.DataType, (byte)data.PointCount };
            for (int i = 0; i < data.PointCount; i++) block.AddRange(GetBytes(data.CalibrationPoints[i]));
            for (int i = 0; i < data.PointCount; i++) block.AddRange(GetBytes(data.ActualsPoints[i]));
            block.Add((byte)(data.CalibrationDate.Year >> 8));
            block.Add((byte)data.CalibrationDate.Year);
            block.Add((byte)data.CalibrationDate.Month);
            block.Add((byte)data.CalibrationDate.Day);
            return block.ToArray();
        }

        /// <summary>
        /// The data in a telegram block; null when the block is too short or its date is invalid.
        /// </summary>
        public static CalibrationData ConvertToData(byte[] block)
        {
            if (block == null || block.Length < 3) return null;
            int n = block[2];
            if (block.Length < 3 + 8 * n + 4) return null;
            float[] points = new float[n];
            float[] actuals = new float[n];
            for (int i = 0; i < n; i++)
            {
                points[i] = ToSingle(block, 3 + 4 * i);
                actuals[i] = ToSingle(block, 3 + 4 * (n + i));
            }
            int p = 3 + 8 * n;
            try
            {
                DateTime date = new DateTime((block[p] << 8) | block[p + 1], block[p + 2], block[p + 3]);
                return new CalibrationData(block[0], block[1], n, points, actuals, date);
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }

        private static byte[] GetBytes(float value)
        {
            byte[] b = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) Array.Reverse(b);
            return b;
        }

        private static float ToSingle(byte[] block, int start)
        {
            byte[] b = new byte[4];
            Array.Copy(block, start, b, 0, 4);
            if (BitConverter.IsLittleEndian) Array.Reverse(b);
            return BitConverter.ToSingle(b, 0);
        }
        #endregion
    }
}
