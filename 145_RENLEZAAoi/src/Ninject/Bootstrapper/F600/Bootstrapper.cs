/*
 * Builds the Ninject kernel for the F600 implementation from shared modules plus F600Modules,
 * which, unlike the other bootstrappers here, also receives the connection view. Callers read
 * Kernel after Initialize succeeds.
 */
using System;
using RENLEZA.Aoi.GuidedSetup;
using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;
using RENLEZA.Aoi.Ninject.Modules.AutoMapper;
using RENLEZA.Aoi.Ninject.Modules;
using RENLEZA.Aoi.Ninject.Modules.F600;

namespace RENLEZA.Aoi.Ninject.Bootstrapper.F600
{
    public class Bootstrapper
    {
        private readonly Implementation _implementation = Implementation.F600;

        public Bootstrapper()
        {
        }

        public IKernel Kernel { get; private set; }

        public void Initialize(IConnectView connectView)
        {
            // Cleared first, so when the null check throws, Kernel holds nothing from an earlier
            // call.
            Kernel = null;

            if (connectView == null)
            {
                throw new ArgumentNullException();
            }

            var kernel = new StandardKernel(
                new FuncModule(),
                new ConnectModules(connectView),
                new CommonModules(),
                new AutoMapperModule(_implementation),
                new F600Modules(_implementation, connectView)
            );

            Kernel = kernel;
        }
    }
}
