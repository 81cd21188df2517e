/*
 * Tells shared help code to use the constant help source tuning.
 */
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;

namespace FenveZa.GuidedSetup.Tuning.Services
{
    public class ContextHelpService : IContextHelpService
    {
        public string HelpSource => "tuning";
    }
}
