namespace BRILERO.BGM111 {
	/// <summary>
	/// What a characteristic status event reports; 1: the client wrote its configuration.
	/// </summary>
	enum ble_msg_gatt_server_characteristic_status_flag : byte {
		gatt_server_client_config = 1
	}
}
