// Stand-in for APTAT.Common.DependencyLocator, the framework's own module.
namespace APTAT.Common
{
    /// <summary>
    /// The framework registers no services of its own that the tool resolves.
    /// </summary>
    public class DependencyLocator : IDependencyLocatorModule
    {
        public void RegisterDependencies(ICompositionHelper resolver)
        {
        }
    }
}
