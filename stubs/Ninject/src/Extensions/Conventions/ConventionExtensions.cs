// Stand-in for Ninject.Extensions.Conventions, written for this project: binding by convention from the kernel.
using System;

namespace Ninject.Extensions.Conventions
{
    public static class ConventionExtensions
    {
        public static void Bind(this IKernel kernel, Action<ConventionSyntax> configure)
        {
            configure(new ConventionSyntax((StandardKernel)kernel));
        }
    }
}
