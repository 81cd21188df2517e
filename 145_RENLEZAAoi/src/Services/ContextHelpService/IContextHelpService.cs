/*
 * Exposes only a read-only string naming where context help is sourced from.
 */
namespace RENLEZA.Aoi.Services.ContextHelpService
{
    public interface IContextHelpService
    {
        string HelpSource { get; }
    }
}
