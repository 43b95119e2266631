// Stands in for SelreFen.CRC.CRCEntity of the SelreFen framework.
namespace SelreFen.CRC
{
    /// <summary>
    /// Computes a checksum of the chosen coding.
    /// </summary>
    public class CRCEntity
    {
        private readonly CRCCoding coding;

        public CRCEntity(CRCCoding coding)
        {
            this.coding = coding;
        }

        /// <summary>
        /// The checksum of the data.
        /// </summary>
        public uint Sum(byte[] data)
        {
            uint result = 0;
            foreach (byte b in data)
            {
                if (coding == CRCCoding.Sum)
                {
                    result += b;
                    continue;
                }
                result ^= b;
                for (int bit = 0; bit < 8; bit++)
                    result = (result & 1) != 0 ? (result >> 1) ^ 0xA001 : result >> 1;
            }
            return result;
        }
    }
}
