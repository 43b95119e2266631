/*
 * Turns a GATT server attribute value event payload into its connection, attribute handle and
 * value array. It returns null when the buffer is too short.
 */
using System;

namespace BRILERO.BGM111 {
	class ble_msg_gatt_server_attribute_value_evt_t {
		public byte connection { get; private set; }
		public ushort attribute { get; private set; }
		public ble_uint8array value { get; private set; }

		private ble_msg_gatt_server_attribute_value_evt_t() { }

		public static ble_msg_gatt_server_attribute_value_evt_t TryParse(byte[] data) {
			// connection (1), attribute (2), att_opcode (1), offset (2), then the value array.
			if (data == null || data.Length < 1 + 2 + 1 + 2 + 1)
				return null;
			// The array starts at offset 6, after the skipped opcode and offset fields. Its own
			// length byte must also fit within the buffer.
			ble_uint8array value = ble_uint8array.TryParse(data, 6);
			if (value == null)
				return null;
			ble_msg_gatt_server_attribute_value_evt_t o = new ble_msg_gatt_server_attribute_value_evt_t();
			o.connection = data[0];
			o.attribute = BitConverter.ToUInt16(data, 1);
			o.value = value;
			return o;
		}
	}
}
