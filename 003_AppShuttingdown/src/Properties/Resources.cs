/*
 * Gives lazy access to the assembly's embedded resources through one shared ResourceManager and
 * stores an optional culture setting.
 */
namespace App.Shuttingdown.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;

    [CompilerGenerated, DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Resources
    {
        private static ResourceManager _resMgr;
        private static CultureInfo _resCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and cached in a static field, and later
                // calls return the same instance.
                if (ReferenceEquals(_resMgr, null))
                {
                    // The base name must match the embedded resource name, or lookups through this
                    // manager find nothing.
                    ResourceManager manager = new ResourceManager("App.Shuttingdown.Properties.Resources", typeof(Resources).Assembly);
                    _resMgr = manager;
                }
                return _resMgr;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get
            {
                return _resCulture;
            }
            set
            {
                _resCulture = value;
            }
        }
    }
}
