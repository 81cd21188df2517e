/*
 * Exposes the help source string used for context help.
 */
namespace FenveZa.GuidedSetup.Shared.Services.ContextHelpService
{
    public interface IContextHelpService
    {
        string HelpSource { get; }
    }
}
