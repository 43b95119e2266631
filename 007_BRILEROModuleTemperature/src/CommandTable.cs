namespace BRILERO.Module.Temperature
{
    /// <summary>
    /// Command codes and flags of the DTM module's CPPI-V2 command set.
    /// </summary>
    public static class CommandTable
    {
        #region Commands
        /// <summary>
        /// Sets both channels' measure items: {item1, item2, flags}.
        /// </summary>
        public const ushort CMD_SET_CHANNEL_INIT = 40;
        /// <summary>
        /// Reads one live data frame: {sign}.
        /// </summary>
        public const ushort CMD_READ_LIVEDATA = 42;
        /// <summary>
        /// Reads a smart reference sensor's record: {channel, 0, 0, length high, length low}.
        /// </summary>
        public const ushort READ_SENSOR_INFO = 45;
        #endregion

        #region Measure items
        /// <summary>
        /// The auto-detect placeholders of channel 1 and 2.
        /// </summary>
        public const byte MEASURE_ITEM_DEFAULT_1 = 241;
        public const byte MEASURE_ITEM_DEFAULT_2 = 242;
        /// <summary>
        /// What the placeholders become without auto detection: channel 1 thermocouple, channel 2 RTD.
        /// </summary>
        public const byte MEASURE_ITEM_PRIMARY = (byte)ItemCodes.TC1;
        public const byte MEASURE_ITEM_TEMP = 5;
        #endregion

        #region Flags
        /// <summary>
        /// CMD_SET_CHANNEL_INIT flags; live data byte 0 carries them back.
        /// </summary>
        public const byte MEASURE_ITEM_AUTO_DETECT_FLAG = 0x08;
        public const byte CHANNEL_INIT_CJC_FLAG = 0x10;
        /// <summary>
        /// CMD_READ_LIVEDATA sign bits: the fault block, the raw values.
        /// </summary>
        public const byte READ_LIVEDATA_SIGN_DIAGNOSIS = 0x01;
        public const byte READ_LIVEDATA_SIGN_ORIGINAL = 0x02;
        #endregion
    }
}
