/*
 * Plain settable holder of a context help id and its prefix, both starting null.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;

namespace FenveZa.GuidedSetup.Shared.ContextHelp
{
    public sealed class ContextHelpModel : IContextHelpModel
    {
        public string ContextHelpId { get; set; }
        public string ContextHelpPrefix { get; set; }
    }
}
