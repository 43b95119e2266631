namespace BRILERO.BGM111 {
	/// <summary>
	/// State of the BLE link as BLEService reports it through OnStatusChanged.
	/// </summary>
	public enum BLEServiceStatus {
		Unkown,
		Booted,
		Initialized,
		Broadcasting,
		/// <summary>
		/// The control centre's name for Broadcasting.
		/// </summary>
		Ready = Broadcasting,
		Connected
	}
}
