/*
 * Supplies a static entry point over a private dictionary-based service locator, which the static
 * constructor installs as ServiceLocator.Current. Every ServiceKit method first checks that
 * Current is still that locator and otherwise throws InvalidOperationException. Services are
 * stored in one dictionary keyed by string, either a type's FullName or a caller key. A separate
 * dictionary holds contract-to-implementation mappings that are turned into instances on first
 * resolution. Close disposes the stored instances and empties both dictionaries.
 */
using System;
using System.Collections.Generic;

namespace Pritebex.Toolkit
{
    public static class ServiceKit
    {
        static ServiceKit()
        {
            // Use the simple service locator by default.
            ServiceLocator.SetLocator(new SimpleServiceLocator());
        }

        /// <summary>
        /// The body is empty, but calling it runs the static constructor, so the default locator is
        /// installed before any other use.
        /// </summary>
        public static void Configure()
        {
        }

        /// <summary>
        /// Registers an service instance.
        /// </summary>
        /// <typeparam name="TService">The type of service.</typeparam>
        /// <param name="instance">The service instance.</param>
        public static void Register<TService>(TService instance)
        {
            // The instance is stored under the FullName of the compile-time TService, not under
            // the instance's runtime type. Registering the same TService twice makes
            // Dictionary.Add throw.
            var serviceLocator = ServiceLocator.Current as SimpleServiceLocator;
            if (serviceLocator == null)
            {
                throw new InvalidOperationException(
                        "The current service locator doesn't supports to be registered.");
            }
            
            serviceLocator.Register(instance);
        }

        /// <summary>
        /// Initialize a service without any parameters through the contract type. Most of all time,
        /// you can use constructor which supports dependency injection. and many services also 
        /// initializes from static method, variable, etc.
        /// </summary>
        /// <typeparam name="TContract">The contract type which introduces the service.</typeparam>
        /// <typeparam name="TImplementation">The type which implements the service.</typeparam>
        public static void Register<TContract, TImplementation>()
        {
            var serviceLocator = ServiceLocator.Current as SimpleServiceLocator;
            if (serviceLocator == null)
            {
                throw new InvalidOperationException(
                        "The current service locator doesn't supports to be registered.");
            }

            // Registers a type mapping only. The instance is created on the first GetInstance<TContract>,
            // and the mapping is then removed.
            serviceLocator.Register(typeof(TContract), typeof(TImplementation));
        }

        /// <summary>
        /// Caller keys share the dictionary with type names, so a key equal to a type's FullName is
        /// also what GetInstance&lt;T&gt; resolves for that type.
        /// </summary>
        public static void Register(string key, object service)
        {
            var serviceLocator = ServiceLocator.Current as SimpleServiceLocator;
            if (serviceLocator == null)
            {
                throw new InvalidOperationException(
                        "The current service locator doesn't supports to be registered.");
            }

            serviceLocator.Register(key, service);
        }
        
        /// <summary>
        /// Registers an instance type.
        /// </summary>
        /// <typeparam name="TService">The type of service.</typeparam>
        /// <remarks>
        /// The implmentation of the service should have a public default constructor.
        /// </remarks>
        public static void RegisterInstance<TService>()
        {
            var serviceLocator = ServiceLocator.Current as SimpleServiceLocator;
            if (serviceLocator == null)
            {
                throw new InvalidOperationException(
                        "The current service locator doesn't supports to be registered.");
            }

            // The instance is created now, so the type needs a public parameterless constructor
            // and its constructor runs at registration.
            TService service = Activator.CreateInstance<TService>();
            serviceLocator.Register(service);
        }

        public static object TryPopInstance(string key)
        {
            var serviceLocator = ServiceLocator.Current as SimpleServiceLocator;
            if (serviceLocator == null)
            {
                throw new InvalidOperationException(
                        "The current service locator doesn't supports to be registered.");
            }

            // The entry is removed and returned, so a second call with the same key gets null.
            return serviceLocator.TryPopInstance(key);
        }

        public static TService TryPopInstance<TService>()
        {
            var serviceLocator = ServiceLocator.Current as SimpleServiceLocator;
            if (serviceLocator == null)
            {
                throw new InvalidOperationException(
                        "The current service locator doesn't supports to be registered.");
            }

            // Only already created instances are popped; a contract mapping that was never
            // resolved gives default(TService) and stays registered.
            return serviceLocator.TryPopInstance<TService>();
        }

        /// <summary>
        /// Clears the current serivce, and disposes all service instances that implenment 
        /// <see cref="IDisposable"/> interface.
        /// </summary>
        public static void Close()
        {
            var serviceLocator = ServiceLocator.Current as SimpleServiceLocator;
            if (serviceLocator == null)
            {
                throw new InvalidOperationException(
                        "The current service locator doesn't supports to be registered.");
            }
            
            // Type mappings that were never resolved have no instance, so nothing is disposed for
            // them.
            serviceLocator.Close();
        }

        /// <summary>
        /// Implements the locator on two dictionaries, with instances in _store and pending type
        /// mappings in _types.
        /// </summary>
        private class SimpleServiceLocator : IServiceLocator
        {
            /// <summary>
            /// Resolves in the order store, then mapping, then TService itself. For example, after
            /// Register&lt;IFoo, Foo&gt;(), the first call finds no "IFoo" instance and finds the
            /// mapping, creates a Foo and caches it under IFoo's FullName. It then drops the
            /// mapping, so later calls return that same Foo.
            /// </summary>
            public TService GetInstance<TService>()
            {
                string typeStr = typeof(TService).FullName;

                object obj;
                if (!_store.TryGetValue(typeStr, out obj))
                {
                    Type type;
                    if (_types.TryGetValue(typeStr, out type))
                    {
                        obj = Activator.CreateInstance(type);
                    }
                    else
                    {
                        // Without a mapping TService must itself be creatable with a public
                        // parameterless constructor.
                        obj = Activator.CreateInstance<TService>();
                    }

                    // Add to dictionary 
                    _store.Add(typeStr, obj);
                    // Remove is harmless when there was no mapping; it just returns false.
                    _types.Remove(typeStr);
                }

                return (TService)obj;
            }

            /// <summary>
            /// Unlike the parameterless overload, this neither consults _types nor creates
            /// anything; a mapped but unresolved contract yields fallbackValue.
            /// </summary>
            public TService GetInstance<TService>(TService fallbackValue)
            {
                string typeStr = typeof(TService).FullName;

                object obj;
                if (_store.TryGetValue(typeStr, out obj))
                {
                    return (TService)obj;
                }

                return fallbackValue;
            }

            public object GetInstance(string key)
            {
                object obj;
                if (_store.TryGetValue(key, out obj))
                {
                    return obj;
                }

                // Missing keys throw here, while the keyed overload below returns its fallback
                // instead.
                throw new InvalidOperationException("Unable find the service with the specified key");
            }

            public TService GetInstance<TService>(string key, TService fallbackValue)
            {
                object obj;
                if (_store.TryGetValue(key, out obj))
                {
                    // A stored object of another type makes this cast throw InvalidCastException
                    // rather than return the fallback.
                    return (TService) obj;
                }

                return fallbackValue;
            }

            public object TryPopInstance(string key)
            {
                object obj;
                if (_store.TryGetValue(key, out obj))
                {
                    _store.Remove(key);
                    return obj;
                }

                return null;
            }

            public TService TryPopInstance<TService>()
            {
                string typeStr = typeof(TService).FullName;

                object obj;
                if (_store.TryGetValue(typeStr, out obj))
                {
                    _store.Remove(typeStr);
                    return (TService) obj;
                }

                return default(TService);
            }

            internal void Register<TService>(TService instance)
            {
                _store.Add(typeof(TService).FullName, instance);
            }

            internal void Register(Type contract, Type type)
            {
                // A second mapping for the same contract makes Dictionary.Add throw.
                _types.Add(contract.FullName, type);
            }

            internal void Register(string key, object instance)
            {
                _store.Add(key, instance);
            }

            internal void Close()
            {
                foreach (object service in _store.Values)
                {
                    var disposbleService = service as IDisposable;
                    if (disposbleService != null)
                    {
                        disposbleService.Dispose();
                    }
                }

                _store.Clear();
                _types.Clear();
            }

            private readonly Dictionary<string, object> _store = new Dictionary<string, object>();
            private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        }
    }
}
