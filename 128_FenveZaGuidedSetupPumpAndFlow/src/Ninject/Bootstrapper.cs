/*
 * Builds and exposes the Ninject kernel for this guided setup. Initialize assembles a
 * StandardKernel from the function-factory, connect, common, AutoMapper (carrying the
 * pump-and-flow profile) and pump-and-flow modules, passing the view to two of them. Dispose
 * disposes the kernel if one was built.
 */
using System;
using System.Collections.Generic;
using Ninject;
using Ninject.Extensions.Factory;
using FenveZa.GuidedSetup.PumpAndFlow.Mapper.Profiles;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Ninject.Modules;
using Ninject.Extensions.Conventions;

namespace FenveZa.GuidedSetup.PumpAndFlow.Ninject
{
    public class Bootstrapper : IDisposable
    {
        public IKernel Kernel { get; private set; }

        /// <summary>
        /// Initialize the IoC and initializes all the dependencies.
        /// </summary>
        /// <param name="connectView">typeof(IConnectView) under DataContext</param>
        public void Initialize(IConnectView connectView)
        {
            // Kernel is cleared first so that, if the argument check or kernel construction
            // throws, it reads null rather than an earlier kernel.
            Kernel = null;

            if (connectView is null) throw new ArgumentNullException();
            
            var kernel = new StandardKernel(
                new FuncModule(),
                new ConnectModules(connectView),
                new CommonModules(),
                new AutoMapperModule(new List<AutoMapper.Profile> { new PumpAndFlowProfile() }),
                new PumpAndFlowModules(connectView));

            Kernel = kernel;
        }

        public void Dispose()
        {
            Kernel?.Dispose();
        }
    }
}
