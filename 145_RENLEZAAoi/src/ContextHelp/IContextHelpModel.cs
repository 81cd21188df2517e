namespace RENLEZA.Aoi.ContextHelp
{
    /// <summary>
    /// Used for view models.
    /// Provides context help id segmented by its context.
    /// Context is inferred from the view model recieving context help request and passed via the constructor.
    /// </summary>
    public interface IContextHelpModel
    {
        /// <summary>
        /// The help id used to access the View model documentation. The string is used to access the application configurations that 
        /// correspond to the url of the required documentation on the site.
        /// </summary>
        string ContextHelpId { get; set; }

        /// <summary>
        /// The prefix to the <see cref="IContextHelpModel"/> suffix used to find the corresponding parameter url.
        /// </summary>
        string ContextHelpPrefix { get; set; }
    }
}
