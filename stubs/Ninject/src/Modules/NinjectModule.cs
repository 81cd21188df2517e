// Stand-in for Ninject, written for this project: base class of the guided setups' modules.
using System;
using System.Collections.Generic;
using Ninject.Infrastructure;
using Ninject.Syntax;

namespace Ninject.Modules
{
    public abstract class NinjectModule : INinjectModule
    {
        private readonly List<Binding> _bindings = new List<Binding>();

        /// <summary>The kernel the module is loaded into; null before it is loaded.</summary>
        public IKernel Kernel { get; private set; }

        public IKernel KernelInstance => Kernel;

        /// <summary>The full type name, so loading a second instance of the same module class is refused.</summary>
        public virtual string Name => GetType().FullName;

        public abstract void Load();

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            Load();
        }

        /// <summary>Removes the bindings this module made.</summary>
        public void OnUnload(IKernel kernel)
        {
            foreach (Binding binding in _bindings)
            {
                ((StandardKernel)kernel).RemoveBinding(binding);
            }

            _bindings.Clear();
            Kernel = null;
        }

        public BindingToSyntax<T> Bind<T>() => Bind<T>(typeof(T));

        /// <summary>The services share one binding, so in singleton scope they share one instance.</summary>
        public BindingToSyntax<T1> Bind<T1, T2>() => Bind<T1>(typeof(T1), typeof(T2));

        public BindingToSyntax<T1> Bind<T1, T2, T3>() => Bind<T1>(typeof(T1), typeof(T2), typeof(T3));

        private BindingToSyntax<T> Bind<T>(params Type[] services)
        {
            if (Kernel == null)
            {
                throw new InvalidOperationException("Bind is called from Load while the kernel loads the module.");
            }

            var binding = new Binding(services);
            _bindings.Add(binding);
            ((StandardKernel)Kernel).AddBinding(binding);
            return new BindingToSyntax<T>(binding);
        }
    }
}
