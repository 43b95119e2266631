/*
 * Parses a raw payload into a connection byte and a 16-bit MTU, returning null for a null or
 * under-three-byte buffer.
 */
using System;

namespace BRILERO.BGM111
{
    class gecko_msg_gatt_mtu_exchanged_evt_t
    {
        public byte connection { get; private set; }

     public   UInt16 mtu { get; private set; }
        public static gecko_msg_gatt_mtu_exchanged_evt_t TryParse(byte[] data)
        {
            if (data == null || data.Length < 3) return null;
            gecko_msg_gatt_mtu_exchanged_evt_t o = new gecko_msg_gatt_mtu_exchanged_evt_t();
            o.connection = data[0];
            // Reads bytes 1–2 in host byte order; on little-endian hosts 0x17 0x00 gives 23.
            o.mtu = BitConverter.ToUInt16(data, 1);
            return o;
        }
    }
}
