// Stand-in for Ninject, written for this project: what a ToMethod binding is handed.
using System;
using System.Collections.Generic;
using Ninject.Infrastructure;

namespace Ninject
{
    public interface IContext
    {
        IKernel Kernel { get; }
    }

    internal sealed class Context : IContext
    {
        public Context(StandardKernel kernel, Type service, Context parent, IDictionary<string, object> arguments)
        {
            Kernel = kernel;
            Service = service;
            Parent = parent;
            Arguments = arguments;
        }

        public IKernel Kernel { get; }

        public Type Service { get; }

        public Context Parent { get; }

        /// <summary>Constructor arguments by parameter name (from a factory call); they reach only the object asked for.</summary>
        public IDictionary<string, object> Arguments { get; }

        /// <summary>The class being constructed for this request, once known.</summary>
        public Type Implementation { get; set; }
    }
}
