/*
 * Settable context help id and prefix for a model.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp
{
    public interface IContextHelpModel
    {
        string ContextHelpId { get; set; }
        string ContextHelpPrefix { get; set; }
    }
}
