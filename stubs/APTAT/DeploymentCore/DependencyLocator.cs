// Stand-in for APTAT.DeploymentCore.DependencyLocator, the engine's module.
using APTAT.Common;
using APTAT.DeploymentCore.Descent;

namespace APTAT.DeploymentCore
{
    /// <summary>
    /// Registers the descent subsystem, shared by every deployment.
    /// </summary>
    public class DependencyLocator : IDependencyLocatorModule
    {
        public void RegisterDependencies(ICompositionHelper resolver)
        {
            resolver.RegisterSingleton<IDescentSubSystem, DescentSubSystem>();
        }
    }
}
