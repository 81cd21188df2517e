using System;
using System.Collections.Generic;

namespace FenveZa.Setup.Services.Instances
{
    /// <summary>
    /// Provides Instance Links and simple Dependacy injection
    /// </summary>
    public class InstanceManager : IInstanceManager
    {
        /// <summary>
        /// Each manager, including every scoped one, owns its own separate cache.
        /// </summary>
        private readonly InstanceCache _cache = new InstanceCache();

        /// <summary>
        /// Registers an instance of an object that has already been created.
        /// </summary>
        /// <typeparam name="TInstance">Type of object to register</typeparam>
        /// <param name="instance">Instance of the object.</param>
        /// <param name="instanceName">Name of the instance.</param>
        public void RegisterInstance<TInstance>(TInstance instance, string instanceName = "")
        {
            // Null is rejected because registration keys the entry on the instance's runtime type.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            _cache.RegisterInstance(instance, instanceName);
        }

        /// <summary>
        /// Registers a transient interface to its service.
        /// </summary>
        /// <typeparam name="TInterface">The type of the interface.</typeparam>
        /// <typeparam name="TServiceImp">The type of the service imp.</typeparam>
        public void RegisterTransient<TInterface, TServiceImp>()
        {
            // Every resolve of TInterface builds a fresh TServiceImp, with its AutoInstance
            // properties injected.
            _cache.RegisterTransientObject<TInterface, TServiceImp>();
        }

        /// <summary>
        /// Gets the instance of a required object, but does not throw an exception if the lookup fails to return an object.
        /// </summary>
        /// <typeparam name="TInstance">The type of the instance.</typeparam>
        /// <returns>An instance of the required object, or Null.</returns>
        public TInstance GetInstance<TInstance>(string instanceName = "") 
            where TInstance : class
        {
            // Through the virtual lookup, so a scope also asks its parent.
            return (TInstance)GetInstance(typeof(TInstance), instanceName);
        }

        /// <summary>
        /// Gets the required instance of an object. Throws an exception:  <see cref="InvalidOperationException"/>  if the requested object does not exist. 
        /// </summary>
        /// <typeparam name="TInstance">The type of the required object</typeparam>
        /// <exception cref="System.InvalidOperationException">Required Service missing.</exception>
        /// <returns>An instance of the object.</returns>
        public TInstance GetRequiredInstance<TInstance>()
            where TInstance : class
        {
            // The lookup uses the default instance name.
            TInstance instance = GetInstance<TInstance>();

            if (instance == null)
            {
                throw new InvalidOperationException($"Required Service {typeof(TInstance)} missing.");
            }
            return instance;
        }

        /// <summary>
        /// Gets the instance by type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public virtual object GetInstance(Type type, string instanceName = "")
        {
            return _cache.GetInstance(type, instanceName);
        }
        
        /// <summary>
        /// Gets all services of a type.
        /// </summary>
        /// <typeparam name="TService">The type of the service.</typeparam>
        /// <returns>A list of objects that match the type.</returns>
        public virtual IEnumerable<TService> GetInstances<TService>()
        {
            return _cache.GetInstances<TService>() ; 
        }

        public virtual void Dispose()
        {
            // Entries are removed without being disposed.
            _cache.Clear();
        }

        public virtual IInstanceManager CreateScoped()
        {
            // A scope sees the parent's registrations, but what it registers stays local.
            return new ScopedInstanceManager ( this );
        }

        /// <summary>
        /// The device data folder passed to Core.Initialise together with this manager.
        /// </summary>
        public string ProgramFilesDeviceDataFolder => Core.ProgramFilesDeviceDataFolder;

    }
}
