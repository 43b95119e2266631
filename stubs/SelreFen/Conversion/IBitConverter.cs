// Stands in for SelreFen.Conversion.IBitConverter of the SelreFen framework: BitConverter with a
// chosen byte order (the callers pass false, big-endian).
using System;

namespace SelreFen.Conversion
{
    /// <summary>
    /// Numbers to and from bytes in a chosen byte order.
    /// </summary>
    public static class IBitConverter
    {
        public static byte[] GetBytes(short value, bool isLittleEndian) { return Order(BitConverter.GetBytes(value), isLittleEndian); }
        public static byte[] GetBytes(ushort value, bool isLittleEndian) { return Order(BitConverter.GetBytes(value), isLittleEndian); }
        public static byte[] GetBytes(uint value, bool isLittleEndian) { return Order(BitConverter.GetBytes(value), isLittleEndian); }
        public static byte[] GetBytes(float value, bool isLittleEndian) { return Order(BitConverter.GetBytes(value), isLittleEndian); }
        public static byte[] GetBytes(double value, bool isLittleEndian) { return Order(BitConverter.GetBytes(value), isLittleEndian); }

        public static short ToInt16(byte[] data, int index, bool isLittleEndian) { return BitConverter.ToInt16(Take(data, index, 2, isLittleEndian), 0); }
        public static ushort ToUInt16(byte[] data, int index, bool isLittleEndian) { return BitConverter.ToUInt16(Take(data, index, 2, isLittleEndian), 0); }
        public static uint ToUInt32(byte[] data, int index, bool isLittleEndian) { return BitConverter.ToUInt32(Take(data, index, 4, isLittleEndian), 0); }
        public static float ToSingle(byte[] data, int index, bool isLittleEndian) { return BitConverter.ToSingle(Take(data, index, 4, isLittleEndian), 0); }
        public static double ToDouble(byte[] data, int index, bool isLittleEndian) { return BitConverter.ToDouble(Take(data, index, 8, isLittleEndian), 0); }

        /// <summary>
        /// The machine-order bytes turned into the wanted order.
        /// </summary>
        private static byte[] Order(byte[] bytes, bool isLittleEndian)
        {
            if (isLittleEndian != BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// A copy of count bytes at index, turned into machine order.
        /// </summary>
        private static byte[] Take(byte[] data, int index, int count, bool isLittleEndian)
        {
            byte[] bytes = new byte[count];
            Array.Copy(data, index, bytes, 0, count);
            return Order(bytes, isLittleEndian);
        }
    }
}
