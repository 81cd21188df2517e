using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;

namespace FenveZa.GuidedSetup.FastStart.Services.ContextHelpService
{
    public class ContextHelpService : IContextHelpService
    {
        /// <summary>
        /// The help source key selects the S100 help set, which this setup's pages belong to.
        /// </summary>
        public string HelpSource => "s100";
    }
}
