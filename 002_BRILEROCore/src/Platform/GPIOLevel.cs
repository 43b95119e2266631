namespace BRILERO.Core.Platform
{
    /// <summary>
    /// The level a GPIO line is driven to; Unknown leaves the line as it is.
    /// </summary>
    public enum GPIOLevel
    {
        Low,
        High,
        Unknown
    }
}
