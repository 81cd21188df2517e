// Stand-in for Ninject.Extensions.NamedScope, written for this project: the parent scope the guided setups use.
using Ninject.Syntax;

namespace Ninject.Extensions.NamedScope
{
    public static class NamedScopeExtensions
    {
        /// <summary>
        /// Each object the service is injected into gets its own instance. (The stand-in keeps no link from that
        /// instance to its parent, so it is not disposed with the parent.)
        /// </summary>
        public static BindingInSyntax<T> InParentScope<T>(this BindingInSyntax<T> syntax)
        {
            syntax.Binding.Singleton = false;
            return syntax;
        }
    }
}
