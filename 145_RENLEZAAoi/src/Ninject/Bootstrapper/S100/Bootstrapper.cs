/*
 * Builds the Ninject kernel for the S100 implementation. Initialize checks the connection view,
 * creates a StandardKernel from the shared function, connection, common and AutoMapper modules
 * plus S100Modules, and exposes it through Kernel.
 */
using System;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.Ninject.Modules.AutoMapper;
using RENLEZA.Aoi.Ninject.Modules;
using RENLEZA.Aoi.Ninject.Modules.S100;
using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;

namespace RENLEZA.Aoi.Ninject.Bootstrapper.S100
{
    public class Bootstrapper
    {
        private Implementation _implementation = Implementation.S100;


        public Bootstrapper()
        {
        }


        public IKernel Kernel { get; private set; }

        public void Initialize(IConnectView connectView)
        {
            // Reset before the argument check, so a failed call leaves Kernel null.
            Kernel = null;

            if (connectView == null)
            {
                throw new ArgumentNullException();
            }

            var kernel = new StandardKernel(
                new INinjectModule[]
                {
                     new FuncModule()
                    , new ConnectModules(connectView)
                    , new CommonModules()
                    , new AutoMapperModule(_implementation)
                    , new S100Modules(_implementation)
                });

            Kernel = kernel;
        }
    }
}
