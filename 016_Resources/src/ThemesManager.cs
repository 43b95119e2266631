/*
 * Exposes a static Theme property that reads ThemeResourceManager.CurrentThemeResource anew on
 * every access.
 */
using Resources.Themes;

namespace Resources
{
    public class ThemesManager
    {
        public static ThemeResource Theme { get { return ThemeResourceManager.CurrentThemeResource; } }
    }
}
