using FenveZa.Virgo.ProjectActivity.Drives.Discovery;

namespace FenveZa.Virgo.ProjectActivity.Drives.ImportSources
{
    /// <summary>
    /// Import source backed by a physical drive; DiscoveredPhysicalDrive applies when the inner
    /// source is that drive.
    /// </summary>
    public interface IPhysicalDriveSource : IDriveSource
    {
        /// <summary>
        /// Gets the <see cref="IDiscoveredPhysicalDrive"/> that was discovered during discovery, if <see cref="IDriveSource.InnerSource"/> is the drive.
        /// </summary>
        IDiscoveredPhysicalDrive DiscoveredPhysicalDrive { get; }
    }
}
