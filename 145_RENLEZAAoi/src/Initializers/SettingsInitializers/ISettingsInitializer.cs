/*
 * Pairs an IsApplicable flag with Apply, which reports through IInitializerResponse, and option
 * module initializers extend it.
 */
namespace RENLEZA.Aoi.Initializers.SettingsInitializers
{
    public interface ISettingsInitializer
    {
        bool IsApplicable { get; }
        IInitializerResponse Apply();
    }
}
