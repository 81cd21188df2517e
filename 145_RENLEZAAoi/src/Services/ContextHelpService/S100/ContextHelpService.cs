namespace RENLEZA.Aoi.Services.ContextHelpService.S100
{
    /// <summary>
    /// Context Help Service.
    /// </summary>
    public class ContextHelpService : IContextHelpService
    {
        /// <summary>
        /// Gets the help source.
        /// </summary>
        /// <value>
        /// The help source.
        /// </value>
        public string HelpSource
        {
            // The help source key selects the S100 help set.
            get => "s100";
        }
    }
}
