/*
 * Pairs an IsApplicable flag with Apply, which reports its outcome through an
 * IInitializerResponse.
 */
namespace RENLEZA.Aoi.Initializers.ProjectInitializers
{
    public interface IProjectInitializer
    {
        bool IsApplicable { get; }
        IInitializerResponse Apply();
    }
}
