namespace RENLEZA.Aoi.Services.ContextHelpService.F600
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
