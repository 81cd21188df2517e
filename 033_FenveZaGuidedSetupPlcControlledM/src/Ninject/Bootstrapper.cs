using System;
using System.Linq;

using FenveZa.GuidedSetup.PlcControlledMotion.Mapper.Profiles;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Ninject.Modules;

using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Ninject
{
    /// <summary>
    /// Bootstraps Guided Setup
    /// </summary>
    public class Bootstrapper : IDisposable
    {
        /// <summary>
        /// Gets what is basically our application's container.
        /// </summary>
        public IKernel Kernel
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes the kernel with all required modules.
        /// Should be executed before resolving any dependency within the intended environment.
        /// </summary>
        public void InitializeAll(IConnectView connectView)
        {
            // Order matters: the second step throws unless the first has built the kernel.
            this.InitializeExcConfig(connectView);
            this.LoadConfigurationDependentModules();
        }

        /// <summary>
        /// Creates the executive, configuration and ui kernel
        /// </summary>
        public void InitializeExcConfig(IConnectView connectView)
        {
            // The kernel is cleared before the argument check, so a null connectView leaves Kernel
            // null rather than keeping the previous one.
            this.Reset();

            if (connectView == null)
            {
                throw new ArgumentNullException();
            }

            this.Kernel = this.BuildBaseKernel(connectView);
        }

        /// <summary>
        /// Loads Configuration dependent modules.
        /// </summary>
        public void LoadConfigurationDependentModules()
        {
            // Thrown when InitializeExcConfig has not run or was given a null view.
            if (this.Kernel == null)
            {
                throw new Exception();
            }

            INinjectModule[] plcModulesToRebind = new INinjectModule[]
                {
                    new PlcCmModulesToRebind()
                };

            // Ninject refuses to load a module whose name is already loaded, so on a repeat call
            // the earlier copy is unloaded first; a module's name defaults to its full type name.
            foreach (INinjectModule currentModule in this.Kernel.GetModules())
            {
                if (plcModulesToRebind.Any(n => string.Equals(n.Name, currentModule.Name)))
                {
                    this.Kernel.Unload(currentModule.Name);
                }
            }

            this.Kernel.Load(plcModulesToRebind);
        }

        /// <summary>
        /// Resets properties.
        /// </summary>
        private void Reset()
        {
            this.Kernel = null;
        }

        /// <summary>
        /// Creates the base kernel
        /// </summary>
        private IKernel BuildBaseKernel(IConnectView connectView)
        {
            // FuncModule supplies what the ToFactory bindings in PlcCmModules need.
            IKernel returnKernel = new StandardKernel(
                new FuncModule(),
                new ConnectModules(connectView),
                new CommonModules(),
                new AutoMapperModule(
                    new[] { new PlcCmProfile() }),
                new PlcCmModules());

            return returnKernel;
        }

        #region IDisposable

        /// <summary>
        /// Disposes internals
        /// </summary>
        public void Dispose()
        {
            // Kernel is null until InitializeExcConfig succeeds.
            this.Kernel?.Dispose();
        }
        #endregion
    }
}
