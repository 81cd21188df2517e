using System;
using System.ComponentModel.Composition.Hosting;

namespace FenveZa.Core
{
    /// <summary>
    /// The application-wide MEF container and service locator, set once by the shell at startup
    /// after its main container is composed.
    /// </summary>
    public static class SystemInstances
    {
        public static CompositionContainer MEFContainer { get; private set; }

        /// <summary>
        /// The locator <see cref="IoC"/> resolves through.
        /// </summary>
        public static IServiceLocator ServiceLocator { get; set; }

        public static void Initialise(CompositionContainer container)
        {
            MEFContainer = container ?? throw new ArgumentNullException(nameof(container));
        }
    }
}
