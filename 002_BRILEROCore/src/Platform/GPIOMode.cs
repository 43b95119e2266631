namespace BRILERO.Core.Platform
{
    /// <summary>
    /// The direction of a GPIO line.
    /// </summary>
    public enum GPIOMode
    {
        Input,
        Output
    }
}
