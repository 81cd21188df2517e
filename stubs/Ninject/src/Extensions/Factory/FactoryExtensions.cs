// Stand-in for Ninject.Extensions.Factory, written for this project: binds a factory interface to an object made
// at run time whose every method resolves its return type from the kernel.
using Ninject.Syntax;

namespace Ninject.Extensions.Factory
{
    public static class FactoryExtensions
    {
        public static BindingInSyntax<TInterface> ToFactory<TInterface>(this BindingToSyntax<TInterface> syntax)
            where TInterface : class
        {
            syntax.Binding.Provider = context =>
            {
                var kernel = (StandardKernel)context.Kernel;
                if (!kernel.FuncInjection)
                {
                    throw new ActivationException("ToFactory for " + typeof(TInterface) + " needs FuncModule loaded.");
                }

                return FactoryBuilder.Create(typeof(TInterface), kernel);
            };
            return new BindingInSyntax<TInterface>(syntax.Binding);
        }
    }
}
