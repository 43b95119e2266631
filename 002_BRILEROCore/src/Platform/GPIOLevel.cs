namespace BRILERO.Core.Platform
{
    /// <summary>
    /// Level of a GPIO pin (Unknown: leave it as it is).
    /// </summary>
    public enum GPIOLevel
    {
        Low = 0,
        High = 1,
        Unknown = 2
    }
}
