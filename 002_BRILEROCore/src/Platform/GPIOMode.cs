namespace BRILERO.Core.Platform
{
    /// <summary>
    /// Direction of a GPIO pin.
    /// </summary>
    public enum GPIOMode
    {
        Input = 0,
        Output = 1
    }
}
