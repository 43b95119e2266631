// Stand-in for APTAT.Common.CompositionHelper: the framework's dependency container.
using System;
using System.Collections.Generic;
using System.Linq;

namespace APTAT.Common
{
    /// <summary>
    /// Container filled by dependency modules; builds unregistered concrete types by constructor
    /// injection (the constructor with the most parameters).
    /// </summary>
    public class CompositionHelper : ICompositionHelper
    {
        #region Fields

        private readonly Dictionary<Type, Type> _registrations = new Dictionary<Type, Type>();
        private readonly HashSet<Type> _singletonTypes = new HashSet<Type>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        #endregion

        /// <summary>
        /// The application's container.
        /// </summary>
        public static CompositionHelper Instance { get; } = new CompositionHelper();

        /// <summary>
        /// Creates each module and lets it register its dependencies.
        /// </summary>
        public void RegisterModules(IEnumerable<Type> modules)
        {
            foreach (var module in modules)
            {
                ((IDependencyLocatorModule)Activator.CreateInstance(module)).RegisterDependencies(this);
            }
        }

        /// <summary>
        /// Registers a type created anew for every resolve.
        /// </summary>
        public void Register<TI, TImpl>() where TImpl : TI
        {
            lock (_registrations)
            {
                _registrations[typeof(TI)] = typeof(TImpl);
                _singletonTypes.Remove(typeof(TI));
            }
        }

        /// <summary>
        /// Registers a type created once and shared.
        /// </summary>
        public void RegisterSingleton<TI, TImpl>() where TImpl : TI
        {
            lock (_registrations)
            {
                _registrations[typeof(TI)] = typeof(TImpl);
                _singletonTypes.Add(typeof(TI));
            }
        }

        /// <summary>
        /// Resolves a registered interface or builds a concrete type.
        /// </summary>
        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        private object Resolve(Type type)
        {
            lock (_registrations)
            {
                object instance;
                if (_singletons.TryGetValue(type, out instance))
                {
                    return instance;
                }

                Type implementation;
                if (!_registrations.TryGetValue(type, out implementation))
                {
                    if (type.IsInterface || type.IsAbstract)
                    {
                        throw new InvalidOperationException("No registration for " + type.FullName);
                    }
                    implementation = type;
                }

                var constructor = implementation.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
                instance = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
                if (_singletonTypes.Contains(type))
                {
                    _singletons[type] = instance;
                }
                return instance;
            }
        }
    }
}
