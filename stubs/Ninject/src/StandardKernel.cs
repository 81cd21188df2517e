// Stand-in for Ninject, written for this project: a small container that loads the guided setups' modules
// and builds their object graphs by constructor injection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Ninject.Infrastructure;
using Ninject.Modules;

namespace Ninject
{
    public class StandardKernel : IKernel
    {
        private static readonly Type[] CollectionTypes =
        {
            typeof(IEnumerable<>), typeof(ICollection<>), typeof(IList<>), typeof(List<>),
            typeof(IReadOnlyCollection<>), typeof(IReadOnlyList<>),
        };

        // Re-entrant, so building a singleton may resolve others on the same thread.
        private readonly object _sync = new object();
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<INinjectModule> _modules = new List<INinjectModule>();

        public StandardKernel(params INinjectModule[] modules)
        {
            var self = new Binding(new[] { typeof(IKernel) });
            self.ToConstant(this);
            AddBinding(self);
            Load(modules);
        }

        public bool IsDisposed { get; private set; }

        /// <summary>Set by FuncModule: Lazy&lt;T&gt; and Func&lt;T&gt; can then be injected.</summary>
        internal bool FuncInjection { get; set; }

        public T Get<T>() => (T)Get(typeof(T));

        public object Get(Type service) => Resolve(service, null, null, null);

        public T TryGet<T>()
        {
            if (Bindings(typeof(T), null).Length == 0 && !CanResolveUnbound(typeof(T)))
            {
                return default(T);
            }

            return Get<T>();
        }

        public IEnumerable<T> GetAll<T>()
        {
            foreach (Binding binding in Bindings(typeof(T), null))
            {
                yield return (T)Activate(binding, typeof(T), null, null);
            }
        }

        public IEnumerable<INinjectModule> GetModules()
        {
            lock (_sync)
            {
                return _modules.ToArray();
            }
        }

        public void Load(IEnumerable<INinjectModule> modules)
        {
            foreach (INinjectModule module in modules)
            {
                lock (_sync)
                {
                    if (_modules.Any(m => m.Name == module.Name))
                    {
                        throw new NotSupportedException("A module named " + module.Name + " is already loaded.");
                    }

                    _modules.Add(module);
                }

                module.OnLoad(this);
            }
        }

        public void Unload(string moduleName)
        {
            INinjectModule module;
            lock (_sync)
            {
                module = _modules.FirstOrDefault(m => m.Name == moduleName);
                if (module == null)
                {
                    throw new NotSupportedException("No module named " + moduleName + " is loaded.");
                }

                _modules.Remove(module);
            }

            module.OnUnload(this);
        }

        /// <summary>Disposes the disposable singletons the kernel made, newest first.</summary>
        public void Dispose()
        {
            Binding[] made;
            lock (_sync)
            {
                if (IsDisposed)
                {
                    return;
                }

                IsDisposed = true;
                made = _bindings.Where(b => b.HasInstance && !b.IsConstant).Reverse().ToArray();
                _bindings.Clear();
            }

            foreach (Binding binding in made)
            {
                (binding.Instance as IDisposable)?.Dispose();
            }
        }

        internal void AddBinding(Binding binding)
        {
            lock (_sync)
            {
                _bindings.Add(binding);
            }
        }

        internal void RemoveBinding(Binding binding)
        {
            lock (_sync)
            {
                _bindings.Remove(binding);
            }
        }

        /// <summary>Resolves a service for a factory call or a top-level request.</summary>
        internal object Resolve(Type service, string name, Context parent, IDictionary<string, object> arguments)
        {
            if (!TryResolve(service, name, parent, arguments, out object value))
            {
                throw Failure("No binding of " + service + (name == null ? string.Empty : " named " + name)
                    + " and it cannot bind to itself", parent);
            }

            return value;
        }

        /// <summary>
        /// Builds the class through the public constructor with the most parameters that can all be supplied:
        /// from the request's arguments by name, from the kernel, or from the parameter's default value.
        /// </summary>
        internal object Create(Type implementation, Context context)
        {
            for (Context outer = context.Parent; outer != null; outer = outer.Parent)
            {
                if (outer.Implementation == implementation)
                {
                    throw Failure("Cyclic dependency on " + implementation, context);
                }
            }

            context.Implementation = implementation;
            ConstructorInfo[] constructors = implementation.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToArray();
            ConstructorInfo constructor = constructors.FirstOrDefault(c => c.GetParameters().All(p => CanSupply(p, context)));
            if (constructor == null)
            {
                ParameterInfo missing = constructors.FirstOrDefault()?.GetParameters().First(p => !CanSupply(p, context));
                throw Failure("No constructor of " + implementation + " can be satisfied"
                    + (missing == null ? string.Empty : " (nothing supplies " + missing.ParameterType.Name + " " + missing.Name + ")"), context);
            }

            object[] values = constructor.GetParameters().Select(p => Supply(p, context)).ToArray();
            try
            {
                return constructor.Invoke(values);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private bool TryResolve(Type service, string name, Context parent, IDictionary<string, object> arguments, out object value)
        {
            Binding[] bindings = Bindings(service, name);
            if (bindings.Length > 1)
            {
                throw Failure("More than one binding of " + service + " matches; ask for all of them instead", parent);
            }

            if (bindings.Length == 1)
            {
                value = Activate(bindings[0], service, parent, arguments);
                return true;
            }

            value = null;
            if (name != null || !CanResolveUnbound(service))
            {
                return false;
            }

            Type element = ElementType(service);
            if (element != null)
            {
                var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (Binding binding in Bindings(element, null))
                {
                    items.Add(Activate(binding, element, parent, null));
                }

                if (service.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    items.CopyTo(array, 0);
                    value = array;
                }
                else
                {
                    value = items;
                }
            }
            else if (service.IsGenericType && service.GetGenericTypeDefinition() == typeof(Lazy<>))
            {
                value = typeof(StandardKernel).GetMethod(nameof(LazyOf), BindingFlags.NonPublic | BindingFlags.Instance)
                    .MakeGenericMethod(service.GetGenericArguments()).Invoke(this, null);
            }
            else if (service.IsGenericType && service.GetGenericTypeDefinition() == typeof(Func<>))
            {
                value = typeof(StandardKernel).GetMethod(nameof(FuncOf), BindingFlags.NonPublic | BindingFlags.Instance)
                    .MakeGenericMethod(service.GetGenericArguments()).Invoke(this, null);
            }
            else
            {
                value = Create(service, new Context(this, service, parent, arguments));
            }

            return true;
        }

        private Lazy<T> LazyOf<T>() => new Lazy<T>(Get<T>);

        private Func<T> FuncOf<T>() => Get<T>;

        /// <summary>Without a binding: a collection of every binding of its element, Lazy/Func with FuncModule, or a class.</summary>
        private bool CanResolveUnbound(Type service)
        {
            if (ElementType(service) != null)
            {
                return true;
            }

            if (service.IsGenericType
                && (service.GetGenericTypeDefinition() == typeof(Lazy<>) || service.GetGenericTypeDefinition() == typeof(Func<>)))
            {
                return FuncInjection;
            }

            return service.IsClass && !service.IsAbstract && !service.ContainsGenericParameters
                && service != typeof(string) && !typeof(Delegate).IsAssignableFrom(service);
        }

        private static Type ElementType(Type service)
        {
            if (service.IsArray)
            {
                return service.GetElementType();
            }

            return service.IsGenericType && CollectionTypes.Contains(service.GetGenericTypeDefinition())
                ? service.GetGenericArguments()[0]
                : null;
        }

        /// <summary>No binding syntax the callers use gives a binding a name, so a named request matches none.</summary>
        private Binding[] Bindings(Type service, string name)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(nameof(StandardKernel));
            }

            lock (_sync)
            {
                return name != null ? new Binding[0] : _bindings.Where(b => b.Services.Contains(service)).ToArray();
            }
        }

        private object Activate(Binding binding, Type service, Context parent, IDictionary<string, object> arguments)
        {
            var context = new Context(this, service, parent, arguments);
            if (!binding.Singleton)
            {
                return binding.Provider(context);
            }

            lock (_sync)
            {
                if (!binding.HasInstance)
                {
                    binding.Instance = binding.Provider(context);
                    binding.HasInstance = true;
                }

                return binding.Instance;
            }
        }

        private bool CanSupply(ParameterInfo parameter, Context context)
        {
            if (context.Arguments != null && context.Arguments.ContainsKey(parameter.Name))
            {
                return true;
            }

            string name = parameter.GetCustomAttribute<NamedAttribute>()?.Name;
            return Bindings(parameter.ParameterType, name).Length > 0
                || (name == null && CanResolveUnbound(parameter.ParameterType))
                || parameter.HasDefaultValue;
        }

        private object Supply(ParameterInfo parameter, Context context)
        {
            if (context.Arguments != null && context.Arguments.TryGetValue(parameter.Name, out object argument))
            {
                return argument;
            }

            string name = parameter.GetCustomAttribute<NamedAttribute>()?.Name;
            if (TryResolve(parameter.ParameterType, name, context, null, out object value))
            {
                return value;
            }

            return parameter.DefaultValue;
        }

        private static ActivationException Failure(string reason, Context context)
        {
            var path = new List<string>();
            for (; context != null; context = context.Parent)
            {
                path.Add((context.Implementation ?? context.Service).Name);
            }

            return new ActivationException(
                reason + (path.Count == 0 ? "." : ", while building " + string.Join(" <- ", path) + "."));
        }
    }
}
