/*
 * Supplies the constant help source "hvac" through the shared context help service interface.
 */
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;

namespace FenveZa.GuidedSetup.HVAC.Services.ContextHelpService
{
    public sealed class ContextHelpService : IContextHelpService
    {
        public string HelpSource
        {
            get { return "hvac"; }
        }
    }
}
