/*
 * Declares a service registry. Instances are registered under a type and an optional name. They
 * are looked up singly, as a required instance or as a whole set. Transient registrations map an
 * interface to an implementation type, and CreateScoped yields another manager.
 */
namespace FenveZa.Setup.Services.Instances {

    using System;
    using System.Collections.Generic;

    public interface IInstanceManager : IDisposable {
        void RegisterInstance<TInstance>(TInstance service, string instanceName = "");
        void RegisterTransient<TInterface, TInstanceImp>();
        TInstance GetInstance<TInstance>(string instanceName = "") where TInstance : class;
        object GetInstance(Type type, string instanceName = "");
        TInstance GetRequiredInstance<TInstance>() where TInstance : class;
        IEnumerable<TInstance> GetInstances<TInstance>();
        IInstanceManager CreateScoped();
        /// <summary>
        /// The program files device data folder the core was initialised with.
        /// </summary>
        string ProgramFilesDeviceDataFolder { get; }
    }
}
