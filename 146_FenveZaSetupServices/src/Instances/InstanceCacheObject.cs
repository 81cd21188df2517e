/*
 * Holds one cache entry: either an object supplied at registration, or a type built through its
 * parameterless constructor when requested. Singleton entries keep the first object they build,
 * while other entries build a new one on each request. Every object built here goes back to the
 * owning cache so its AutoInstance properties get filled.
 */
using System;

namespace FenveZa.Setup.Services.Instances
{
    internal class InstanceCacheObject : IDisposable
    {
        private readonly InstanceCache _cache;
        private object _object;
        private readonly bool _singleton;

        internal Type ObjectType { get; }
        internal string InstanceName { get; } = "";

        internal InstanceCacheObject(Type type, bool singleton, InstanceCache cache)
        {
            ObjectType = type ?? throw new ArgumentNullException("type");
            _singleton = singleton;
            _cache = cache;
        }

        /// <summary>
        /// Entries made from a ready object are always singletons, so GetObject returns that object
        /// until Dispose clears it, after which the next call builds a fresh one from its runtime
        /// type.
        /// </summary>
        public InstanceCacheObject(object @object, InstanceCache cache, string instanceName ) : this ( @object.GetType(), true, cache)
        {
            _object = @object;
            InstanceName = instanceName;
        }

        internal object GetObject()
        {
            if (_object == null && _singleton)
            {
                // not created, lazy creation
                _object =  CreateObject(ObjectType);
            }
            return _object ?? 
                   CreateObject(ObjectType) ??
                   new InvalidOperationException($"Failed to create {ObjectType}");
        }

        public void Dispose()
        {
            // Only the held object is disposed. Objects built for non-singleton entries are not
            // tracked.
            if (_object is IDisposable @object)
            {
                try
                {
                    @object.Dispose();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            _object = null;
        }

        private object CreateObject( Type type )
        {
            object service = Activator.CreateInstance(type);

            if (service != null)
            {
                _cache.PopulatePublicServices(service);
            }

            return service;
        }
    }
}
