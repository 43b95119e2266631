// Stand-in: namespaces of the APTAT engine that the tool imports but takes no type from.
namespace APTAT.DeploymentCore.Descent.Helpers.Cache { internal static class NamespaceMarker { } }
namespace APTAT.DeploymentCore.Descent.Helpers.RemoteRegistry { internal static class NamespaceMarker { } }
namespace APTAT.DeploymentCore.Descent.Helpers.WMI { internal static class NamespaceMarker { } }
namespace APTAT.DeploymentCore.Descent.Helpers.Transport { internal static class NamespaceMarker { } }
namespace APTAT.DeploymentCore.Descent.Exceptions.Directory { internal static class NamespaceMarker { } }
namespace APTAT.DeploymentCore.Descent.Exceptions.Deployment { internal static class NamespaceMarker { } }
namespace APTAT.DeploymentCore.Descent.Exceptions.Transport { internal static class NamespaceMarker { } }
namespace APTAT.DeploymentCore.Messages { internal static class NamespaceMarker { } }
namespace APTAT.DeploymentCore.EventLogging { internal static class NamespaceMarker { } }
namespace APTAT.DeploymentCore.Diagnostics { internal static class NamespaceMarker { } }
namespace APTAT.DeploymentCore.Facade.Descent.DataContracts { internal static class NamespaceMarker { } }
namespace APTAT.DeploymentCore.Facade.Descent.DataContracts.Reports { internal static class NamespaceMarker { } }
