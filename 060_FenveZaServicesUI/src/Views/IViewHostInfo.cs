namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Interface to define properties and methods of a ViewHost to be identified and displayed.
    /// </summary>
    public interface IViewHostInfo
    {
        /// <summary>
        /// Gets the HostId.
        /// </summary>
        /// <value>
        /// The host id.
        /// </value>
        string HostId { get; }
        /// <summary>
        /// Determines whether [is a valid view host for view info] [the specified view info].
        /// </summary>
        /// <param name="View">The View that form wants to find appropriate ViewHost for.</param>
        /// <returns>
        /// <c>true</c> if [is valid for view] [the specified view]; otherwise, <c>false</c>.
        /// </returns>
        bool IsValidForView(IView View);
    }
}
