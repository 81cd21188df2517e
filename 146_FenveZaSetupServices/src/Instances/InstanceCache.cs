/*
 * Stores registered services keyed by type, with each key holding a list of entries that are
 * either ready-made objects or types built on request. Registration only appends entries. A lookup
 * scans the keys and returns the first entry of an exact key, or else the first entry of a related
 * key whose concrete type fits and whose name matches. Objects built on request are passed back
 * here so that their writable AutoInstance-marked properties are filled from this same cache,
 * which is how services receive their dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FenveZa.Setup.Services.Instances
{
    internal class InstanceCache : Dictionary<Type, List<InstanceCacheObject>>
    {
        internal void RegisterInstance(object service, string instanceName = "")
        {
            // The key is the runtime type of the object, not the type it was registered as, so a
            // lookup by an interface reaches it only through the assignability checks in
            // GetInstance.
            InternalAddInstance(service.GetType(), service, instanceName);
        }

        /// <summary>
        /// Registers a transient object, but leaves cache management up to the Container
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <typeparam name="TService"></typeparam>
        internal void RegisterTransientObject<TInterface, TService>()
        {

            // The key is the interface type and the entry records the implementation type. The
            // entry is not a singleton, so each fetch builds a new object.
            InternalAddTransient(typeof(TInterface), typeof(TService));
        }

        private void InternalAddInstance(Type type, object service, string instanceName)
        {
            // The list for a type is created on first use, so a second registration for the same
            // type is appended after the first instead of replacing it.
            if (!ContainsKey(type))
            {
                Add(type , new List<InstanceCacheObject>());
            }
            this[type].Add(new InstanceCacheObject(service, this, instanceName));
        }

        private void InternalAddTransient(Type type, Type service)
        {
            if (!ContainsKey(type))
            {
                Add(type , new List<InstanceCacheObject>());
            }
            this[type].Add(new InstanceCacheObject(service, false, this));
        }



        internal TService GetInstance<TService>(string instanceName = "")
        {
            return (TService) GetInstance(typeof(TService), instanceName);
        }

        internal object GetInstance(Type serviceType, string instanceName = "")
        {
            // Keys are visited in dictionary enumeration order and the first hit wins, so when
            // several keys relate to the requested type, that order decides the result.
            foreach (Type cacheType in Keys)
            {
                // straigt type lookup
                if (cacheType == serviceType)
                {
                    // An exact key match returns the first entry and ignores instanceName. A key
                    // with an empty list yields null.
                    return this[cacheType].FirstOrDefault()?.GetObject();
                }

                //      cacheType derives from requested
                //      requested derives from cacheType
                if (serviceType.IsAssignableFrom(cacheType) || cacheType.IsAssignableFrom(serviceType))
                {
                    // Transient entries always carry an empty name, so a named request can only
                    // match registered objects. For example, asking for IFoo when a Foo : IFoo
                    // object was registered under key Foo qualifies here if the names are equal.
                    foreach (InstanceCacheObject service in this[cacheType])
                    {
                        //  cache Type is actualy assignable
                        if (serviceType.IsAssignableFrom(service.ObjectType) || service.ObjectType == serviceType)
                        {
                            // and the names are the same
                            if (service.InstanceName == instanceName)
                            {
                                return service.GetObject();                                
                            }
                        }
                    }
                }                
            }

            // Null means nothing fitted, and the caller decides whether that is an error.
            return null;
        }


        /// <summary>
        /// Gets all services of a type.
        /// </summary>
        /// <typeparam name="TService">The type of the service.</typeparam>
        /// <returns>A list of objects that match the type.</returns>
        internal IEnumerable<TService> GetInstances<TService>()
        {
            var list = new List<TService>();
            var type = typeof(TService);

            // Unlike GetInstance, this collects matches from every key and ignores names, but an
            // exact key still contributes only its first entry.
            foreach (var cacheType in Keys)
            {
                //straigt type lookup
                if (cacheType == type)
                {
                    var entry = this[cacheType].FirstOrDefault()?.GetObject();
                    if (entry != null) 
                        list.Add((TService)entry);
                }
                //In range, but requires more discvery
                else if (type.IsAssignableFrom(cacheType) || cacheType.IsAssignableFrom(type))
                {
                    foreach (var service in this[cacheType])
                    {
                        //  cache Type is actualy assignable
                        if (type.IsAssignableFrom(service.ObjectType) ||
                            service.ObjectType == type)
                        {
                            list.Add((TService)service.GetObject());
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Populates any public properties marked up with the InstanceAttribute.    
        /// </summary>
        /// <param name="service">The service.</param>
        public void PopulatePublicServices(object service)
        {
            PropertyInfo[] properties = service.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                // GetProperties without flags returns only public properties, and read-only ones
                // are skipped.
                if (property.CanWrite)
                {
                    // Inherited attributes count. When the attribute's Type is set, it replaces
                    // the property type as the lookup key.
                    var autoInstance = property.GetCustomAttributes(typeof (AutoInstanceAttribute), true).OfType<AutoInstanceAttribute>().FirstOrDefault();

                    if (autoInstance != null)
                    {
                        var requestedObject = GetInstance(autoInstance.Type ?? property.PropertyType);
                        if (requestedObject != null)
                        {
                            // A property with no matching service is left untouched. A failed
                            // assignment, such as a type mismatch, is written to the console and
                            // the loop moves on.
                            try
                            {
                                property.SetValue(service, requestedObject);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex);
                            }
                        }
                    }
                }
            }
        }
    }
}
