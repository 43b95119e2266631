namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Where text or an image sits in its rectangle: one horizontal and one vertical flag.
    /// </summary>
    [System.Flags]
    public enum Alignment
    {
        Left = 1,
        Center = 2,
        Right = 4,
        Top = 8,
        VCenter = 16,
        Bottom = 32,
        MiddleLeft = Left | VCenter,
        MiddleCenter = Center | VCenter,
        MiddleRight = Right | VCenter,
        BottomLeft = Left | Bottom,
    }
}
