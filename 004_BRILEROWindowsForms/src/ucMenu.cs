namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// A borderless popup menu; its items are ucMenuItems the derived menu adds.
    /// </summary>
    public class ucMenu : ucPopupForm
    {
        public ucMenu()
        {
            BackColor = global::Resources.ThemesManager.Theme.ListBackClr;
        }
    }
}
