namespace RENLEZA.Aoi.Services.ContextHelpService.PlcCm
{
    /// <summary>
    /// Context Help Service.
    /// </summary>
    public sealed class ContextHelpService : IContextHelpService
    {
        /// <summary>
        /// Gets the help source.
        /// </summary>
        /// <value>
        /// The help source.
        /// </value>
        public string HelpSource => "plccm";
    }
}
