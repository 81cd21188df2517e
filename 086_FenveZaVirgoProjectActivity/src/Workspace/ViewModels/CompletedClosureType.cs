namespace FenveZa.Virgo.ProjectActivity.Workspace.ViewModels
{
    /// <summary>
    /// How the overlay closes when work completes.
    /// </summary>
    public enum CompletedClosureType
    {
        Manual,
        Automatic,
        ManualOnError,
        // Names the project tasks use: the overlay closes by itself when the project is created or opened.
        Select = Automatic,
        Close = Automatic,
        // Names the drive tasks (FenveZa.Virgo.Project.Drives) use.
        Stay = Manual,
        CompletedCanClose = Manual,
        CompletedFocusable = ManualOnError
    }
}
