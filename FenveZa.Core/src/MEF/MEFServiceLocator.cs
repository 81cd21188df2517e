/*
 * Implements IServiceLocator over a MEF CompositionContainer. A null or empty key resolves by the
 * type's default contract, and any other key is used as the contract name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace FenveZa.Core.MEF
{
    /// <summary>
    /// <see cref="IServiceLocator"/> over a MEF container: a key is a contract name.
    /// </summary>
    public class MEFServiceLocator : IServiceLocator
    {
        private readonly CompositionContainer _container;

        public MEFServiceLocator(CompositionContainer container)
        {
            // A null container is rejected at construction, so the methods below never see one.
            _container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public T GetInstance<T>(string key)
        {
            // GetExportedValue throws when there is no export for the contract or more than one.
            return string.IsNullOrEmpty(key) ? _container.GetExportedValue<T>() : _container.GetExportedValue<T>(key);
        }

        public T TryGetInstance<T>(string key)
        {
            // Returns the type's default value when there is no export. It still throws when there
            // is more than one.
            return string.IsNullOrEmpty(key) ? _container.GetExportedValueOrDefault<T>() : _container.GetExportedValueOrDefault<T>(key);
        }

        public IEnumerable<T> GetAllInstances<T>()
        {
            return _container.GetExportedValues<T>();
        }

        public void SatisfyImports(object part)
        {
            // SatisfyImportsOnce fills the part's imports without registering it for later
            // recomposition.
            _container.SatisfyImportsOnce(part);
        }
    }
}
