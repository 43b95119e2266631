namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// How a control places its text against its image.
    /// </summary>
    public enum TextImageRelationStyle
    {
        Overlay = 0,
        ImageBeforeText = 1,
        TextBeforeImage = 2,
        TextBesideImage = 3,
        ImageLeftTextRight = 4,
    }
}
