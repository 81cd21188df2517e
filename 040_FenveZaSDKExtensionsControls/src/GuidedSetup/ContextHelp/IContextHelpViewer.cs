/*
 * Read-only help id for a view that shows context help.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp
{
    public interface IContextHelpViewer
    {
        string HelpId { get; }
    }
}
