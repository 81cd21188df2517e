/*
 * Builds the dependency-injection kernel from the connect, common, mapping and fast-start modules
 * for a given view, and disposes of it on request.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using FenveZa.GuidedSetup.Shared.GuidedSetup;
using Ninject;

using Ninject.Extensions.Factory;
using FenveZa.GuidedSetup.Shared.Ninject.Modules;

namespace FenveZa.GuidedSetup.FastStart.Ninject
{
    public class Bootstrapper : IDisposable
    {
        public IKernel Kernel { get; private set; }

        public void Initialize(IConnectView connectView)
        {
            // Kernel is cleared first, so a null argument leaves the property null instead of
            // holding a kernel from an earlier call.
            Kernel = null;
            if (connectView == null)
            {
                throw new ArgumentNullException();
            }

            // The connect module gets the view, so every binding that depends on it comes from
            // this one argument.
            IKernel kernel = new StandardKernel(
                 new FuncModule()
                ,new ConnectModules(connectView)
                ,new CommonModules()
                ,new AutoMapperModule()
                ,new FastStartModules());

            Kernel = kernel;
        }

        public void Dispose()
        {
            // The null check makes Dispose do nothing when Initialize never finished.
            Kernel?.Dispose();
        }
    }
}
