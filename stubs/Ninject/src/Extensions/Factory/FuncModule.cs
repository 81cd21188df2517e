// Stand-in for Ninject.Extensions.Factory, written for this project: lets the kernel inject Lazy<T> and Func<T>;
// ToFactory bindings need it loaded.
using Ninject.Modules;

namespace Ninject.Extensions.Factory
{
    public class FuncModule : NinjectModule
    {
        public override void Load()
        {
            ((StandardKernel)Kernel).FuncInjection = true;
        }
    }
}
