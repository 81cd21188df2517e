namespace FenveZa.Virgo.ProjectActivity.Drives.Discovery
{
    /// <summary>
    /// A drive found by a discovery service that can be imported into a project.
    /// </summary>
    public interface IDiscoveredDrive
    {
    }
}
