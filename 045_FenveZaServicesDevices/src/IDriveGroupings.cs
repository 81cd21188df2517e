namespace FenveZa.Services.Devices
{
    using System.Collections.Generic;

    /// <summary>
    /// Maps each group header to the list of drive details filed under it; each header is a key, so
    /// it appears at most once.
    /// </summary>
    public interface IDriveGroupings
    {
        /// <summary>
        /// Gets the groupings.
        /// </summary>
        /// <value>The groupings.</value>
        IDictionary<IDriveGroupHeader, List<IDriveGroupDetail>> Groupings { get; }
    }
}
