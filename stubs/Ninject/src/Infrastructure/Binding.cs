// Stand-in for Ninject, written for this project: one registration of one or more services.
using System;
using System.Linq;

namespace Ninject.Infrastructure
{
    internal sealed class Binding
    {
        public Binding(Type[] services)
        {
            Services = services;
        }

        public Type[] Services { get; }

        /// <summary>Builds the instance for a request; set by To, ToConstant, ToMethod or ToFactory.</summary>
        public Func<Context, object> Provider { get; set; }

        /// <summary>One instance for the binding, shared by all its services, for the kernel's lifetime.</summary>
        public bool Singleton { get; set; }

        /// <summary>The value came from outside (ToConstant), so the kernel does not dispose it.</summary>
        public bool IsConstant { get; set; }

        public bool HasInstance { get; set; }

        public object Instance { get; set; }

        public void ToType(Type implementation)
        {
            CheckImplements(implementation);
            Provider = context => ((StandardKernel)context.Kernel).Create(implementation, context);
        }

        public void ToConstant(object value)
        {
            if (value != null)
            {
                CheckImplements(value.GetType());
            }

            Provider = context => value;
            IsConstant = true;
        }

        private void CheckImplements(Type implementation)
        {
            Type unfit = Services.FirstOrDefault(s => !s.IsAssignableFrom(implementation));
            if (unfit != null)
            {
                throw new ArgumentException(implementation + " does not implement " + unfit);
            }
        }
    }
}
