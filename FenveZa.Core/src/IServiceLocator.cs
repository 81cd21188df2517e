using System.Collections.Generic;

namespace FenveZa.Core
{
    /// <summary>
    /// Resolves services for <see cref="IoC"/>. A null or empty key means the type's own contract.
    /// </summary>
    public interface IServiceLocator
    {
        /// <summary>
        /// The one service registered for the key; throws when there is none or more than one.
        /// </summary>
        T GetInstance<T>(string key);

        /// <summary>
        /// The service registered for the key, or default(T) when there is none.
        /// </summary>
        T TryGetInstance<T>(string key);

        IEnumerable<T> GetAllInstances<T>();

        /// <summary>
        /// Fills the imports of an object that was created with new rather than by the container.
        /// </summary>
        void SatisfyImports(object part);
    }
}
