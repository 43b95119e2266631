// Inside BRILERO.UI, "Resources.X" binds to this namespace (the screens import it), so it
// forwards the three managers of the global Resources namespace.
namespace BRILERO.UI.Resources
{
    public class ThemesManager : global::Resources.ThemesManager { }
    public class StringsManager : global::Resources.StringsManager { }
    public class ImagesManager : global::Resources.ImagesManager { }
}
