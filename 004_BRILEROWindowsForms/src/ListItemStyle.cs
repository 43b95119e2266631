namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// The tail marker of a list row.
    /// </summary>
    public enum ListItemStyle
    {
        None = 0,
        Next = 1,
        Radio = 2,
        Check = 3,
        Custom = 4,
    }
}
