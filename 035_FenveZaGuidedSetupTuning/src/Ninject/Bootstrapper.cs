/*
 * Builds and owns the dependency-injection kernel for one tuning view, loading the shared modules
 * plus this tool's own bindings, and disposes that kernel when the view goes away.
 */
using System;
using AutoMapper;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Ninject.Modules;
using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;

namespace FenveZa.GuidedSetup.Tuning.Ninject
{
    public class Bootstrapper : IDisposable
    {
        public IKernel Kernel { get; private set; }

        public void Initialize(IConnectView connectView)
        {
            // Clearing first means Kernel is left null if the argument check below throws.
            this.Kernel = null;
            if (connectView == null)
                throw new ArgumentNullException();

            this.Kernel = new StandardKernel(
                new INinjectModule[]
                {
                    new FuncModule(),
                    new ConnectModules(connectView),
                    new CommonModules(),
                    new AutoMapperModule(), 
                    new TuningModules()
                });
        }

        public void Dispose()
        {
            // When Kernel is null the comparison is false, so calling Dispose before Initialize
            // does nothing.
            if (this.Kernel?.IsDisposed == false)
            {
                this.Kernel?.Dispose();
            }
        }
    }
}
