// Stand-in for Ninject, written for this project: what Bind<T>() returns; says what supplies the service.
using System;
using Ninject.Infrastructure;

namespace Ninject.Syntax
{
    public sealed class BindingToSyntax<T>
    {
        internal BindingToSyntax(Binding binding)
        {
            Binding = binding;
        }

        internal Binding Binding { get; }

        /// <summary>Built through its constructor, new for each request unless a scope says otherwise.</summary>
        public BindingInSyntax<T> To<TImplementation>()
            where TImplementation : T
        {
            Binding.ToType(typeof(TImplementation));
            return new BindingInSyntax<T>(Binding);
        }

        public BindingInSyntax<T> ToConstant<TImplementation>(TImplementation value)
            where TImplementation : T
        {
            Binding.ToConstant(value);
            return new BindingInSyntax<T>(Binding);
        }

        /// <summary>The method runs for each request unless a scope says otherwise.</summary>
        public BindingInSyntax<T> ToMethod(Func<IContext, T> method)
        {
            Binding.Provider = context => method(context);
            return new BindingInSyntax<T>(Binding);
        }
    }
}
