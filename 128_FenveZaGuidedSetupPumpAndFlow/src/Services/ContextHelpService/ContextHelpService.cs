using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContextHelpService
{
    /// <summary>
    /// Context Help Service.
    /// </summary>
    /// <seealso cref="IContextHelpService" />
    public sealed class ContextHelpService : IContextHelpService
    {
        /// <summary>
        /// Gets the help source.
        /// </summary>
        /// <value>
        /// The help source.
        /// </value>
        public string HelpSource => "f600";
    }
}
