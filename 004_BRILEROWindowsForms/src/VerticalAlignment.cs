namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// The vertical part of an Alignment (WinForms has only the horizontal one).
    /// </summary>
    public enum VerticalAlignment
    {
        Top = 0,
        Middle = 1,
        Bottom = 2,
    }
}
