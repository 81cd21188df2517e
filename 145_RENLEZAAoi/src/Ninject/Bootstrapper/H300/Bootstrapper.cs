/*
 * Builds the Ninject kernel for the H300 implementation. Initialize checks the connection view,
 * creates a StandardKernel from the shared function, connection, common and AutoMapper modules
 * plus H300Modules, and publishes it through Kernel.
 */
using System;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.Ninject.Modules.AutoMapper;
using RENLEZA.Aoi.Ninject.Modules;
using RENLEZA.Aoi.Ninject.Modules.H300;
using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;

namespace RENLEZA.Aoi.Ninject.Bootstrapper.H300
{
    public class Bootstrapper
    {
        private Implementation _implementation = Implementation.H300;


        public Bootstrapper()
        {
        }


        public IKernel Kernel { get; private set; }

        public void Initialize(IConnectView connectView)
        {
            // Reset before validation, so Kernel is null whenever Initialize throws.
            Kernel = null;

            if (connectView == null)
            {
                throw new ArgumentNullException();
            }

            var kernel = new StandardKernel(
                new INinjectModule[]
                {
                    new FuncModule()
                    ,new ConnectModules(connectView)
                    , new CommonModules()
                    , new RENLEZA.Aoi.Ninject.Modules.AutoMapper.AutoMapperModule(_implementation)
                    , new H300Modules(_implementation)
                });

            Kernel = kernel;
        }
    }
}
