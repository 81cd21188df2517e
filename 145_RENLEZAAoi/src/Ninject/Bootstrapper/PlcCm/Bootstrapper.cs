/*
 * Builds the Ninject kernel for the PlcCm implementation in two stages. InitializeExcConfig
 * creates a base kernel from the shared modules and PlcCmModules.
 * LoadConfigurationDependentModules then loads PlcCmModulesToRebind on top of it. InitializeAll
 * runs both in that order. The second stage can be called again later on the same kernel.
 */
using System;
using System.Linq;
using RENLEZA.Aoi.GuidedSetup;
using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;
using RENLEZA.Aoi.Ninject.Modules;
using RENLEZA.Aoi.Ninject.Modules.PlcCm;

namespace RENLEZA.Aoi.Ninject.Bootstrapper.PlcCm
{
    public class Bootstrapper
    {
        private readonly Implementation _implementation = Implementation.PlcCm;


        public Bootstrapper()
        {
        }


        public IKernel Kernel { get; private set; }

        public void InitializeAll(IConnectView connectView)
        {
            InitializeExcConfig(connectView);
            LoadConfigurationDependentModules();
        }


        public void InitializeExcConfig(IConnectView connectView)
        {
            Reset();

            // Checked after Reset, so a null argument leaves Kernel null rather than keeping an
            // older kernel.
            if (connectView == null) { throw new ArgumentNullException(); }

            Kernel = BuildBaseKernel(connectView);
        }


        public void LoadConfigurationDependentModules()
        {
            // Requires a kernel from InitializeExcConfig; without one this throws a plain
            // Exception.
            if (Kernel == null)
            {
                throw new Exception();
            }

            var modulesToRebind = new INinjectModule[]
            {
                new PlcCmModulesToRebind(_implementation)
            };

            // Any loaded module whose Name matches a module about to be loaded is unloaded first.
            // A repeated call therefore replaces the earlier instance instead of loading a second
            // module under the same name.
            foreach (var currentModule in Kernel.GetModules())
            {
                if (modulesToRebind.Any(n => string.Equals(n.Name, currentModule.Name)))
                {
                    Kernel.Unload(currentModule.Name);
                }
            }

            Kernel.Load(modulesToRebind);
        }


        private void Reset()
        {
            Kernel = null;
        }
        

        private IKernel BuildBaseKernel(IConnectView connectView)
        {

            return new StandardKernel(
                new INinjectModule[]
                {
                    new FuncModule()
                    ,new ConnectModules(connectView)
                    , new CommonModules()
                    , new RENLEZA.Aoi.Ninject.Modules.AutoMapper.AutoMapperModule(_implementation)
                    , new PlcCmModules(_implementation)
                });
        }
    }
}
