/*
 * Reads a GATT server characteristic status event payload into the characteristic handle and its
 * status flag. A buffer under six bytes gives null.
 */
using System;

namespace BRILERO.BGM111 {
	class ble_msg_gatt_server_characteristic_status_evt_t {
		public ushort characteristic { get; private set; }
		public ble_msg_gatt_server_characteristic_status_flag status_flags { get; private set; }

		private ble_msg_gatt_server_characteristic_status_evt_t() { }

		public static ble_msg_gatt_server_characteristic_status_evt_t TryParse(byte[] data) {
			// connection (1), characteristic (2), status_flags (1), client_config_flags (2).
			if (data == null || data.Length < 1 + 2 + 1 + 2)
				return null;
			ble_msg_gatt_server_characteristic_status_evt_t o = new ble_msg_gatt_server_characteristic_status_evt_t();
			o.characteristic = BitConverter.ToUInt16(data, 1);
			// Byte 3 is cast as it stands, so any value other than 1 gives an unnamed flag value.
			o.status_flags = (ble_msg_gatt_server_characteristic_status_flag)data[3];
			return o;
		}
	}
}
