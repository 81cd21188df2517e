// Stand-in for Ninject, written for this project: sets how long a binding's instances live.
using Ninject.Infrastructure;

namespace Ninject.Syntax
{
    public sealed class BindingInSyntax<T>
    {
        internal BindingInSyntax(Binding binding)
        {
            Binding = binding;
        }

        internal Binding Binding { get; }

        /// <summary>One instance per kernel, made on first request and disposed with the kernel.</summary>
        public BindingInSyntax<T> InSingletonScope()
        {
            Binding.Singleton = true;
            return this;
        }
    }
}
