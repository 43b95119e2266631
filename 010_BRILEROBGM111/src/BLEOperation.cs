namespace BRILERO.BGM111 {
	/// <summary>
	/// A request the BLE frame thread carries out when no event is waiting.
	/// </summary>
	public enum BLEOperation {
		None,
		StartBroadcasting,
		StopBroadcasting,
		Reset
	}
}
