// Namespaces the controls import but use nothing from; each holds one empty internal type so the
// using lines resolve. No type here may be named like a type the controls use (Action, ListView,
// Utils, Native, GraphicsHelper), or it would shadow it.
namespace BRILERO.Windows.Definitions { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.Designer { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.UI { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.UI.Style { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.Forms.Action { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.Forms.Animation { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.Forms.Communication.AppManagement { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.Forms.Designer { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.Forms.Device { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.Forms.Images { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.Forms.Strings { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.Forms.Themes { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.Forms.Themes.Loaders { internal static class NamespaceMarker { } }
namespace BRILERO.Windows.Resources.XResources { internal static class NamespaceMarker { } }
