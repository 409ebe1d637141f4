/*
 * Maps each type to a Lazy factory, so resolving is one lookup: instances come back as registered,
 * and singletons are built on first resolve through their widest public constructor. Registering a
 * type again replaces the earlier entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IronCity.Core.Client
{
    /// <summary>
    /// Process-wide container: instances, and singletons built on first resolve with their
    /// constructor parameters resolved from the container. Resolving an unregistered type throws.
    /// </summary>
    public static class IoC
    {
        private static readonly Dictionary<Type, Lazy<object>> registrations = new Dictionary<Type, Lazy<object>>();

        public static void RegisterInstance<T>(T instance)
        {
            RegisterInstance(typeof(T), instance);
        }

        public static void RegisterInstance(Type type, object instance)
        {
            lock (registrations)
            {
                registrations[type] = new Lazy<object>(() => instance);
            }
        }

        public static void RegisterSingleton<TInterface, TImplementation>() where TImplementation : TInterface
        {
            RegisterSingleton(typeof(TInterface), typeof(TImplementation));
        }

        public static void RegisterSingleton(Type type, Type implementation)
        {
            lock (registrations)
            {
                // Lazy's default thread-safe mode builds the singleton once even when threads
                // resolve it at the same time.
                registrations[type] = new Lazy<object>(() => Create(implementation));
            }
        }

        public static T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        private static object Resolve(Type type)
        {
            Lazy<object> registration;
            lock (registrations)
            {
                if (!registrations.TryGetValue(type, out registration))
                {
                    throw new InvalidOperationException("Nothing is registered for " + type.FullName);
                }
            }
            // Value is read outside the lock so a long construction does not block other threads'
            // lookups.
            return registration.Value;
        }

        private static object Create(Type implementation)
        {
            // Picks the public constructor with the most parameters; a type with no public
            // constructor makes First throw.
            var constructor = implementation.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            // Each parameter is resolved recursively, so an unregistered dependency throws when
            // the dependent singleton is first resolved.
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }
    }
}
