/*
 * Parses the payload of a system boot event into version, bootloader, hardware and hash fields.
 * TryParse returns null for null or short input, and otherwise reads each field with BitConverter
 * at fixed offsets in the machine's byte order.
 */
using System;

namespace BRILERO.BGM111 {
	class ble_msg_system_boot_evt_t {
		public ushort major { get; private set; }
		public ushort minor { get; private set; }
		public ushort patch { get; private set; }
		public ushort build { get; private set; }

		public uint bootloader { get; private set; }
		public ushort hw{ get; private set; }
		public uint hash { get; private set; }

		private ble_msg_system_boot_evt_t() { }

		public static ble_msg_system_boot_evt_t TryParse(byte[] data) {
			// At least 18 bytes are required: four 2-byte fields, a 4-byte field, a 2-byte field
			// and a 4-byte field.
			if (data == null || data.Length < 2 + 2 + 2 + 2 + 4 + 2 + 4)
				return null;

			ble_msg_system_boot_evt_t boot = new ble_msg_system_boot_evt_t();
			boot.major = BitConverter.ToUInt16(data, 0);
			boot.minor = BitConverter.ToUInt16(data, 2);
			boot.patch = BitConverter.ToUInt16(data, 4);
			boot.build = BitConverter.ToUInt16(data, 6);

			boot.bootloader = BitConverter.ToUInt32(data, 8);
			boot.hw = BitConverter.ToUInt16(data, 12);
			boot.hash = BitConverter.ToUInt32(data, 14);

			return boot;
		}
	}
}
