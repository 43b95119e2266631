/*
 * Maps the core helper and report interfaces to their implementations on the resolver passed in,
 * so other code can obtain them through that resolver.
 */
using BRILERO.Core.Helper;
using BRILERO.Core.Reports;
using APTAT.Common;

namespace BRILERO.Core
{
    public class DependencyLocator : APTAT.Common.IDependencyLocatorModule
    {
        public void RegisterDependencies(ICompositionHelper resolver)
        {
            // The report names cache and file helper go through RegisterSingleton; the other four
            // use plain Register.
            resolver.RegisterSingleton<IReportNamesCache, ReportNamesCache>();
            resolver.RegisterSingleton<IFileHelper, FileHelper>();
            resolver.Register<IReportBuilder, ReportBuilder>();
            resolver.Register<IRegistryHelper, RegistryHelper>();
            resolver.Register<IProcessHelper, ProcessHelper>();
            resolver.Register<IEnvironmentHelper, EnvironmentHelper>();
        }
    }
}
