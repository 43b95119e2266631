namespace BRILERO.Module.Common
{
    /// <summary>
    /// Display digits per kind of process value.
    /// </summary>
    public static class TVarType
    {
        /// <summary>
        /// Digits of a pressure.
        /// </summary>
        public const int PRESSURE = 6;
    }
}
