using FenveZa.Parameters;
using FenveZa.Devices;

namespace FenveZa.Database.HeliumPlugins
{
    /// <summary>
    /// Static class to hold pending region
    /// </summary>
    public static class PendingRegion
    {
        /// <summary>
        /// Gets or sets the region.
        /// </summary>
        /// <value>The region.</value>
        public static IEnum Region { get; set; }

        /// <summary>
        /// Gets or sets the scope.
        /// </summary>
        /// <value>The scope.</value>
        public static DefaultScope Scope { get; set; }
    }
}
