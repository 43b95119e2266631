namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Whether a ucIndexButton toggles a check mark.
    /// </summary>
    public enum IndexButtonStyle
    {
        None = 0,
        Check = 1,
    }
}
