// Stand-in for Ninject.Extensions.Conventions, written for this project: selects classes of an assembly and binds
// each to its interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ninject.Infrastructure;
using Ninject.Syntax;

namespace Ninject.Extensions.Conventions
{
    public sealed class ConventionSyntax
    {
        private readonly StandardKernel _kernel;
        private readonly List<Binding> _bindings = new List<Binding>();
        private IEnumerable<Type> _types = Enumerable.Empty<Type>();

        internal ConventionSyntax(StandardKernel kernel)
        {
            _kernel = kernel;
        }

        /// <summary>The public types of the assembly whose code calls this.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConventionSyntax FromThisAssembly()
        {
            var assembly = Assembly.GetCallingAssembly();
            try { _types = assembly.GetExportedTypes(); }
            // Mono cannot load WPF-typed classes; keep the public types that did load.
            catch (ReflectionTypeLoadException e) { _types = e.Types.Where(t => t != null && t.IsPublic).ToArray(); }
            return this;
        }

        public ConventionSyntax SelectAllClasses()
        {
            _types = _types.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters);
            return this;
        }

        public ConventionSyntax InheritedFrom<T>()
        {
            _types = _types.Where(t => t != typeof(T) && typeof(T).IsAssignableFrom(t));
            return this;
        }

        /// <summary>One binding per class for all its interfaces, so in singleton scope they share one instance.</summary>
        public ConventionSyntax BindAllInterfaces()
        {
            foreach (Type type in _types)
            {
                var binding = new Binding(type.GetInterfaces());
                binding.ToType(type);
                _kernel.AddBinding(binding);
                _bindings.Add(binding);
            }

            return this;
        }

        public ConventionSyntax Configure(Action<BindingInSyntax<object>> configure)
        {
            foreach (Binding binding in _bindings)
            {
                configure(new BindingInSyntax<object>(binding));
            }

            return this;
        }
    }
}
