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
        Device,
        // Names the drive commands (FenveZa.Virgo.Project.Drives) use; they all sit in the Devices group.
        Normal = Devices,
        Insert = Devices,
        Add = Devices,
        TuningAndAdjustment = Devices,
        // The project overview's command (FenveZa.Connect.Views.ProjectOverview) sits in the Project group.
        ProjectOverview = Project,
        // The project landing page (FenveZa.Virgo.Project.ProjectLandingView) lists the drive commands.
        Drive = Devices,
        // The project workspace's home tab (FenveZa.Virgo.Project.ProjectWorkspace) shows the Devices group's commands.
        DevicesAndEvents = Devices
    }
}
