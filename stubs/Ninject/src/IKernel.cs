// Stand-in for Ninject, written for this project: the kernel interface the guided setups call.
using System;
using System.Collections.Generic;
using Ninject.Modules;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        bool IsDisposed { get; }

        /// <summary>Throws ActivationException when nothing, or more than one binding, can supply T.</summary>
        T Get<T>();

        object Get(Type service);

        /// <summary>Default(T) when nothing can supply T: no binding, and T cannot bind to itself.</summary>
        T TryGet<T>();

        /// <summary>Every binding of T in binding order, created as the sequence is read.</summary>
        IEnumerable<T> GetAll<T>();

        IEnumerable<INinjectModule> GetModules();

        void Load(IEnumerable<INinjectModule> modules);

        void Unload(string moduleName);
    }
}
