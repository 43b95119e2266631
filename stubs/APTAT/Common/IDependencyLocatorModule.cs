// Stand-in for APTAT.Common.IDependencyLocatorModule.
namespace APTAT.Common
{
    /// <summary>
    /// A module that registers its types in the container.
    /// </summary>
    public interface IDependencyLocatorModule
    {
        void RegisterDependencies(ICompositionHelper resolver);
    }
}
