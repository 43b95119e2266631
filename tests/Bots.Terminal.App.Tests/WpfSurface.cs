// Stands in, for the tests only, for the few PresentationFramework members the terminal's headless paths touch:
// Mono has no WPF, so Install() answers the load of PresentationFramework with this assembly. FindResource
// gives the key back as the string.
using System;
using System.Collections;
using System.Reflection;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; } = new Application();

        public object FindResource(object resourceKey)
        {
            return resourceKey.ToString();
        }
    }

    public class Window
    {
    }
}

namespace System.Windows.Data
{
    public static class BindingOperations
    {
        public static void EnableCollectionSynchronization(IEnumerable collection, object lockObject)
        {
        }
    }
}

namespace Bots.Terminal.App.Tests
{
    /// <summary>
    /// Loads this assembly in place of a missing PresentationFramework.
    /// </summary>
    public static class WpfSurface
    {
        static WpfSurface()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => new AssemblyName(e.Name).Name == "PresentationFramework" ? typeof(WpfSurface).Assembly : null;
        }

        /// <summary>
        /// Installs the resolver (once).
        /// </summary>
        public static void Install()
        {
        }
    }
}
