namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Menu item layout of image and text.
    /// </summary>
    public enum TextImageLayout
    {
        ImageBeforeText = 0,
    }
}
