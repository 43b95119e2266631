// Stands in for SelreFen.CRC.CRCCoding of the SelreFen framework.
namespace SelreFen.CRC
{
    /// <summary>
    /// The checksum CRCEntity computes.
    /// </summary>
    public enum CRCCoding
    {
        /// <summary>
        /// The sum of all bytes.
        /// </summary>
        Sum,
        /// <summary>
        /// CRC-16 (polynomial 0x8005 reflected, initial value 0), as used over transferred files.
        /// </summary>
        ASCII
    }
}
