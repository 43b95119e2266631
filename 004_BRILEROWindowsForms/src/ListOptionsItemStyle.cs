namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// How the segments of a ucListOptionsItem are shown and edited.
    /// </summary>
    public enum ListOptionsItemStyle
    {
        TextEdit = 0,
        ImageEdit = 1,
        TextView = 2,
        ImageView = 3,
    }
}
