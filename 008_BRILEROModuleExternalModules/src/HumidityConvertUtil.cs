/*
 * Encodes timestamps and float arrays as strings of three-digit decimal bytes, each followed by a
 * semicolon, and decodes them again. A timestamp becomes a 32-bit count of five-second ticks since
 * 2000-01-01. A float becomes a 16-bit value scaled by 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text;


namespace BRILERO.Module.ExternalModules
{
    public class HumidityConvertUtil
    {
        public static string ConvertToString(DateTime date)
        {
            DateTime dt = new DateTime(2000, 1, 1, 0, 0, 0);
            // Rounds to the nearest five-second tick, so 2000-01-01 00:01:00 gives 60 / 5 = 12,
            // written as "012;000;000;000;" on a little-endian machine.
            UInt32 val = (uint)Math.Round((date - dt).TotalSeconds / 5.0);
            byte[] bval = BitConverter.GetBytes(val);
            StringBuilder sbData = new StringBuilder();
            foreach (byte d in bval)
            {
                sbData.Append(d.ToString("000"));
                sbData.Append(";");
            }
            return sbData.ToString();
        }

        public static DateTime ConvertToDateTime(string strDate)
        {
            string[] sd = strDate.Trim(';').Split(';');
            // Returns MinValue when there are fewer than four fields, and ignores any fields after
            // the fourth.
            if (sd.Length < 4)
                return DateTime.MinValue;
            byte[] bd = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                bd[i] = byte.Parse(sd[i]);
            }
            DateTime dt = new DateTime(2000, 1, 1, 0, 0, 0);
            return dt.AddSeconds((double)BitConverter.ToUInt32(bd, 0) * 5);
        }

        public static List<float> ConvertToFloatList(string data)
        {
            string[] sd = data.Trim(';').Split(';');
            byte[] bd = new byte[2];
            List<float> lstfloat = new List<float>();
            for (int i = 0; i < sd.Length; i++)
            {
                // Even indices fill the first byte and odd indices the second, so a trailing
                // unpaired byte adds no value.
                bd[i % 2] = byte.Parse(sd[i]);

                if (i % 2 != 0)
                {
                    UInt16 fvale = BitConverter.ToUInt16(bd, 0);
                    lstfloat.Add((float)fvale / 100);
                }
            }
            return lstfloat;
        }

        public static string ConvertArraytoString(float[] data)
        {
            StringBuilder sbd = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // 10.0 scales to 1000, giving hex "03e8", so the low byte "232;" is written before
                // the high byte "003;".
                string t2 = ((UInt16)(data[i] * 100)).ToString("x4");
                sbd.Append(Convert.ToByte(t2.Substring(t2.Length / 2, 2), 16).ToString("000") + ";");
                sbd.Append(Convert.ToByte(t2.Substring(0, t2.Length / 2), 16).ToString("000") + ";");
            }
            return sbd.ToString();
        }
    }
}
