namespace Resources.Themes
{
    /// <summary>
    /// Holds the theme in use. Set it before any control type loads: controls cache theme
    /// colours in static fields.
    /// </summary>
    public static class ThemeResourceManager
    {
        private static ThemeResource current = new DefaultTheme();

        /// <summary>
        /// The theme in use; never null (the default theme until another is set).
        /// </summary>
        public static ThemeResource CurrentThemeResource
        {
            get { return current; }
            set { current = value ?? new DefaultTheme(); }
        }

        /// <summary>
        /// The name of the theme in use.
        /// </summary>
        public static string CurrentThemeName
        {
            get { return current.Name; }
        }
    }
}
