namespace FenveZa.Virgo.ProjectActivity.Drives.Discovery
{
    /// <summary>
    /// The settings of a discovery of physical drives on the network.
    /// </summary>
    public interface IPhysicalDriveDiscoverySettings : IDiscoverySettings
    {
    }
}
