using System.Runtime.InteropServices;

namespace BRILERO.BGM111 {
	/// <summary>
	/// A BGAPI message as BGM111.dll hands it out: the 32-bit header (type, length, class, index)
	/// followed by the payload.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ble_cmd_packet {
		public uint header;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public byte[] data;
	}
}
