/*
 * Exposes a native Bluetooth module library to managed code and adds a few C# wrappers around it.
 * Callers first hand the library three serial-port callbacks through ble_initialize_nonblock, then
 * issue commands and poll events. Each event's 32-bit header is reduced with GetMsgId so it can be
 * compared with the event id constants. The wrappers allocate fixed-size buffers, or check the
 * caller's buffer, before calling the private imports.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace BRILERO.BGM111 {
	public class BGM111Native {
		/// <summary>
		/// Callback signatures the library uses to write bytes, read an exact number of bytes, and
		/// ask how many bytes are waiting.
		/// </summary>
		public delegate void OutputDelegate(uint len, IntPtr data);
		public delegate int InputDelegate(uint len, IntPtr data);
		public delegate int PeekDelegate();

		private const string dll = "BGM111.dll";

		public const byte gecko_dev_type_gecko = 32;
		public const byte gecko_msg_type_cmd = 0;
		public const byte gecko_msg_type_rsp = 0;
		public const byte gecko_msg_type_evt = 128;
		/// <summary>
		/// Each id puts the event and device type bits in byte 0, a class number in byte 2 and a
		/// message number in byte 3: here 0xA0 | 1&lt;&lt;16 gives 0x000100A0.
		/// </summary>
		public const uint msg_evt_system_boot_id = ((uint)(gecko_msg_type_evt | gecko_dev_type_gecko) | ((uint)(1) << 16) | ((uint)(0) << 24));
		public const uint msg_evt_le_connection_opened_id = ((uint)(gecko_msg_type_evt | gecko_dev_type_gecko) | ((uint)(8) << 16) | ((uint)(0) << 24));
		public const uint msg_evt_le_connection_closed_id = ((uint)(gecko_msg_type_evt | gecko_dev_type_gecko) | ((uint)(8) << 16) | ((uint)(1) << 24));
		public const uint msg_evt_gatt_server_characteristic_status_id = ((uint)(gecko_msg_type_evt | gecko_dev_type_gecko) | ((uint)(10) << 16) | ((uint)(3) << 24));
		public const uint msg_evt_gatt_server_attribute_value_id = ((uint)(gecko_msg_type_evt | gecko_dev_type_gecko) | ((uint)(10) << 16) | ((uint)(0) << 24));

		// 示例动态库
		[DllImport(dll, EntryPoint = "fnBGM111", SetLastError = true)]
		public static extern int fnBGM111();

		[DllImport(dll, EntryPoint = "ble_initialize_nonblock", SetLastError = true)]
		public static extern void ble_initialize_nonblock(OutputDelegate output, InputDelegate input, PeekDelegate peek);

		[DllImport(dll, EntryPoint = "ble_cmd_system_reset", SetLastError = true)]
		public static extern void ble_cmd_system_reset(byte dfu);

		[DllImport(dll, EntryPoint = "ble_peek_event", SetLastError = true)]
		public static extern IntPtr ble_peek_event();

		[DllImport(dll, EntryPoint = "ble_getAddress", SetLastError = true)]
		private static extern bool _ble_getAddress(byte[] addr, byte addrLen);

		[DllImport(dll, EntryPoint = "ble_getFirmwareVersion", SetLastError = true)]
		private static extern bool _ble_getFirmwareVersion(byte[] versions, int length);

		[DllImport(dll, EntryPoint = "ble_sendData", SetLastError = true)]
		public static extern bool ble_sendData(byte connection, ushort attribute, IntPtr data, byte dataLength);

		[DllImport(dll, EntryPoint = "ble_startBroadcast", SetLastError = true)]
		private static extern bool _ble_startBroadcast(string bleName, ushort vid, ushort pid, byte[] btAddr, byte btAddrSize);

		[DllImport(dll, EntryPoint = "ble_stopBroadcast", SetLastError = true)]
		public static extern bool ble_stopBroadcast(byte connectionHandle);

		[DllImport(dll, EntryPoint = "ble_stopConnection", SetLastError = true)]
		public static extern bool ble_stopConnection(byte connection);

		/// <summary>
		/// 从32位中解携Header，详见%SDK_ROOT%/protocol/bluetooth/api/gecko_defines.h
		/// </summary>
		/// <param name="header"></param>
		/// <returns></returns>
		public static uint GetMsgId(uint header) {
			// Clears bits 8 to 15 and the low three bits, so a header of 0x010812A3 masks to
			// 0x010800A0, which equals msg_evt_le_connection_closed_id.
			return header & 0xFFFF00F8;
		}

		public static bool ble_getAddress(out byte[] addr) {
			// The native call is always given a 6-byte buffer and its length.
			addr = new byte[6];
			return _ble_getAddress(addr, (byte)addr.Length);
		}

		public static bool ble_getFirmwareVersion(out string version) {
			byte[] _ver = new byte[16];
			version = string.Empty;
			if (_ble_getFirmwareVersion(_ver, _ver.Length)) {
				// All 16 bytes are decoded, including any trailing zero characters, which the
				// caller trims.
				version = Encoding.ASCII.GetString(_ver, 0, _ver.Length);
				return true;
			}
			return false;
		}

		public static bool ble_startBroadcast(string bleName, ushort vid, ushort pid, byte[] btAddr) {
			// Buffers shorter than 6 bytes are refused without calling the library; longer ones
			// pass only their first 6 bytes.
			if (btAddr.Length < 6) return false;
			return _ble_startBroadcast(bleName, vid, pid, btAddr, 6);
		}
	}
}
