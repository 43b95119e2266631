/*
 * Defines a theme resource whose base receives the fixed name "Default".
 */
namespace Resources.Themes
{
    public class DefaultTheme : ThemeResource
    {
        public const string THEMENAME = "Default";

        public DefaultTheme()
            : base(THEMENAME) { }
    }
}
