// The controls import BRILERO.Windows.Resources and name its managers unqualified; they forward
// to the global Resources namespace.
namespace BRILERO.Windows.Resources
{
    public class ThemesManager : global::Resources.ThemesManager { }
    public class StringsManager : global::Resources.StringsManager { }
    public class ImagesManager : global::Resources.ImagesManager { }
}
