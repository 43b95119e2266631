// Inside BRILERO.Windows.Forms, "Resources.X" binds to this namespace (it exists because the
// controls name it), so it forwards the three managers of the global Resources namespace.
namespace BRILERO.Windows.Forms.Resources
{
    public class ThemesManager : global::Resources.ThemesManager { }
    public class StringsManager : global::Resources.StringsManager { }
    public class ImagesManager : global::Resources.ImagesManager { }
}
