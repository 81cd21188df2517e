namespace FenveZa.Virgo.ProjectActivity.Constants
{
    /// <summary>
    /// Names of the activities that commands are exported for.
    /// </summary>
    public static class NavigationItems
    {
        /// <summary>
        /// The project activity.
        /// </summary>
        public const string Project = "Project";
    }
}
