namespace BRILERO.Core
{
    /// <summary>
    /// State of the update package being received over SCPI.
    /// </summary>
    public static class UpdateFileInfo
    {
        /// <summary>
        /// Bytes of the package written so far.
        /// </summary>
        public static long Offset { get; set; }
    }
}
