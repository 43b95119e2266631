/*
 * Takes only the connection handle from a connection opened event. It is byte 8, after six address
 * bytes, the address type and the master byte; under 11 bytes gives null.
 */
namespace BRILERO.BGM111 {
	class ble_msg_le_connection_opened_evt_t {
		public byte connection { get; private set; }

		private ble_msg_le_connection_opened_evt_t() { }

		public static ble_msg_le_connection_opened_evt_t TryParse(byte[] data) {
			// address (6), address_type, master, connection, bonding and advertiser (1 each).
			if (data == null || data.Length < 6 + 1 + 1 + 1 + 1 + 1)
				return null;
			ble_msg_le_connection_opened_evt_t o = new ble_msg_le_connection_opened_evt_t();
			o.connection = data[8];
			return o;
		}
	}
}
