namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// What a text box accepts and how it shows it.
    /// </summary>
    public enum TextStyle
    {
        Integer = 0,
        Double = 1,
        Password = 2,
        IPAddress = 3,
        B = 4,
    }
}
