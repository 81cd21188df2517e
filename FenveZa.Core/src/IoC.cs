using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Core
{
    /// <summary>
    /// Static access to the application's services through <see cref="SystemInstances.ServiceLocator"/>.
    /// The Get methods throw when a service is missing (or the locator is not set yet); the Try
    /// methods give null or an empty list instead.
    /// </summary>
    public static class IoC
    {
        public static T GetInstance<T>()
        {
            return GetInstance<T>(null);
        }

        public static T GetInstance<T>(string key)
        {
            return Locator.GetInstance<T>(key);
        }

        public static T TryGetInstance<T>()
        {
            return TryGetInstance<T>(null);
        }

        public static T TryGetInstance<T>(string key)
        {
            IServiceLocator locator = SystemInstances.ServiceLocator;
            return locator == null ? default(T) : locator.TryGetInstance<T>(key);
        }

        public static IEnumerable<T> GetAllInstances<T>()
        {
            return Locator.GetAllInstances<T>();
        }

        public static IEnumerable<T> TryGetAllInstances<T>()
        {
            IServiceLocator locator = SystemInstances.ServiceLocator;
            if (locator == null)
            {
                return Enumerable.Empty<T>();
            }

            try
            {
                return locator.GetAllInstances<T>();
            }
            catch (Exception)
            {
                return Enumerable.Empty<T>();
            }
        }

        /// <summary>
        /// Fills the [Import] members of an object that was created with new.
        /// </summary>
        public static void SatisfyImports(object part)
        {
            Locator.SatisfyImports(part);
        }

        private static IServiceLocator Locator
        {
            get
            {
                return SystemInstances.ServiceLocator
                       ?? throw new InvalidOperationException("The service locator has not been set up.");
            }
        }
    }
}
