namespace FenveZa.Virgo.ProjectActivity.Projects.Commands
{
    /// <summary>
    /// The groups available on the project ribbon tab.
    /// </summary>
    public enum ProjectTabGroup
    {
        Project,
        Devices,
        Transfer,
        Views,
        Device
    }
}
