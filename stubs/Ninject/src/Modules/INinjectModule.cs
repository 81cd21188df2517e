// Stand-in for Ninject, written for this project: a set of bindings the kernel loads and unloads by name.
namespace Ninject.Modules
{
    public interface INinjectModule
    {
        /// <summary>A kernel holds one module of each name.</summary>
        string Name { get; }

        void OnLoad(IKernel kernel);

        void OnUnload(IKernel kernel);
    }
}
