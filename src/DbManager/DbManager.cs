/*
 * Creates DbManager's implementations of the data interfaces by looking them up with reflection.
 * The first request for an interface scans this assembly for a concrete class assignable to it,
 * and the dictionary caches that type for later requests. Every call still creates a new object
 * with its parameterless constructor.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace DbManager
{
    /// <summary>
    /// Hands out the implementation of each IDb* interface: the one class of this program that
    /// implements it.
    /// </summary>
    public static class DbManager
    {
        private static readonly ConcurrentDictionary<Type, Type> _implementations = new ConcurrentDictionary<Type, Type>();

        public static void Instance<T>(out T instance)
        {
            instance = (T)Activator.CreateInstance(_implementations.GetOrAdd(typeof(T), implementationOf));
        }

        /// <summary>
        /// Each out value is a separate object. Asking for IDbLogin and IDbUser gives two distinct
        /// DbLogin instances.
        /// </summary>
        public static void Instance<T1, T2>(out T1 first, out T2 second)
        {
            Instance(out first);
            Instance(out second);
        }

        private static Type implementationOf(Type contract)
        {
            // If no class matches, the NotImplementedException surfaces from Instance, and nothing
            // is cached for that interface.
            return typeof(DbManager).Assembly.GetTypes().FirstOrDefault(t => t.IsClass && !t.IsAbstract && contract.IsAssignableFrom(t))
                ?? throw new NotImplementedException(contract.Name + " non ha un'implementazione.");
        }
    }
}
