/*
 * Creates and holds the dependency injection kernel for one device implementation. Initialize
 * checks its inputs and builds a kernel from the factory extension and the core bindings. It then
 * loads the replaceable modules, which ResetAdditionalModules later swaps for fresh instances
 * built with the stored implementation.
 */
using System;
using System.Linq;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.Ninject.Modules;
using RENLEZA.Aoi.Ninject.Modules.AutoMapper;
using RENLEZA.Aoi.Ninject.Modules.Implementations;
using RENLEZA.Aoi.Views;
using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;

namespace RENLEZA.Aoi.Ninject
{
    public class Bootstrapper
    {
        /// <summary>
        /// Kept so that later resets rebuild the additional modules for the same implementation
        /// that Initialize was given.
        /// </summary>
        private Implementation _implementation;

        public IKernel Kernel { get; private set; }

        public void Initialize(IConnectView connectView, Implementation implementation)
        {
            if (Kernel != null)
                throw new Exception();

            if (connectView == null)
                throw new ArgumentNullException();

            if (implementation == Implementation.NotSpecified)
                throw new ArgumentOutOfRangeException();

            _implementation = implementation;

            var kernel = new StandardKernel(new FuncModule(), new CoreModules(connectView, implementation));
            RegisterAdditionalModules(kernel);

            // Assigned only after every module has loaded, so a failure above leaves Kernel null
            // and the guard at the top does not block another attempt.
            Kernel = kernel;
        }

        public void ResetAdditionalModules()
        {
            if (Kernel == null)
                throw new ArgumentNullException("Call Initialize");

            RegisterAdditionalModules(Kernel);
        }

        private void RegisterAdditionalModules(IKernel kernel)
        {
            if (_implementation == Implementation.NotSpecified)
                throw new ArgumentOutOfRangeException();
            
            var modulesToLoad = new INinjectModule[]
                {
                    new CommonModules(),
                    new AutoMapperModule(_implementation),
                    new PlcCmModules(_implementation),
                    new F600Modules(_implementation)
                };

            // Ninject rejects a module whose name matches one already loaded, so matching modules
            // are unloaded before the load. FuncModule and CoreModules are not in the list and
            // stay loaded.
            foreach (INinjectModule currentModule in kernel.GetModules())
                if (modulesToLoad.Any(n => string.Equals(n.Name, currentModule.Name)))
                    kernel.Unload(currentModule.Name);
            kernel.Load(modulesToLoad);
        }
    }
}
