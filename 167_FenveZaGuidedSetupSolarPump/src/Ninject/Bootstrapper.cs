using System;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Ninject.Modules;
using Ninject;
using Ninject.Extensions.Factory;

namespace FenveZa.GuidedSetup.SolarPump.Ninject
{
    /// <summary>
    /// Defines the <see cref="Bootstrapper" />.
    /// </summary>
    public class Bootstrapper : IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Gets the kernel.
        /// </summary>
        public IKernel Kernel { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="connectView">The connect view.</param>
        public void Initialize(IConnectView connectView)
        {
            // Reset the kernel.
            Kernel = null;

            // If no connect view was passed to us throw exception.
            if(connectView == null)
            {
                // Kernel has already been set to null, so a failed call leaves no kernel from an
                // earlier Initialize in place.
                throw new ArgumentNullException();
            }

            // Otherwise we can continue, instantiate a new Ninject container,
            // loading the correct modules along the way.
            var bootstrapper = new StandardKernel(

                // Ninject Extensions Factory.
                new FuncModule(),

                // Connect Modules.
                new ConnectModules(connectView),

                // Shared Modules.
                new CommonModules(),
                new AutoMapperModule(),

                // IoT SolarPump Modules.
                new SolarPumpModules()
            );

            // Build the kernel with the relevant dependencies.
            Kernel = bootstrapper;
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Kernel is null before Initialize or after a failed one, so Dispose is allowed at any
            // time.
            Kernel?.Dispose();
        }

        #endregion
    }
}
