using System;

namespace BRILERO.BGM111 {
	/// <summary>
	/// A BGAPI uint8array: a length byte followed by that many bytes.
	/// </summary>
	public class ble_uint8array {
		public byte len { get; private set; }
		public byte[] data { get; private set; }

		private ble_uint8array() { }

		/// <summary>
		/// Reads the array at offset; null when the buffer is shorter than its length byte says.
		/// </summary>
		public static ble_uint8array TryParse(byte[] buffer, int offset) {
			if (buffer == null || buffer.Length <= offset || buffer.Length < offset + 1 + buffer[offset])
				return null;
			ble_uint8array a = new ble_uint8array();
			a.len = buffer[offset];
			a.data = new byte[a.len];
			Array.Copy(buffer, offset + 1, a.data, 0, a.len);
			return a;
		}
	}
}
