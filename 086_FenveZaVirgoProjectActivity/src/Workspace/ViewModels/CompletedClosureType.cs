namespace FenveZa.Virgo.ProjectActivity.Workspace.ViewModels
{
    /// <summary>
    /// How the overlay closes when work completes.
    /// </summary>
    public enum CompletedClosureType
    {
        Manual,
        Automatic,
        ManualOnError
    }
}
