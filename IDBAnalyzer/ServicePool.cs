using System;
using System.Collections.Generic;
using LANTENOR.IDBAnalyzer.Contracts.Services;

namespace LANTENOR.IDBAnalyzer.Shell
{
    /// <summary>
    /// The services the modules share, one per type.
    /// </summary>
    public class ServicePool : IServicePool
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        /// <summary>
        /// Adds (or replaces) the service of type T.
        /// </summary>
        public void AddService<T>(T service)
        {
            _services[typeof(T)] = service;
        }

        /// <summary>
        /// Gets the service of type T, or the default of T when none was added.
        /// </summary>
        public T GetService<T>()
        {
            object service;
            return _services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
        }
    }
}
