namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    /// <summary>
    /// Provides facilities for generating project names.
    /// </summary>
    public interface IProjectNameGenerator
    {
        /// <summary>
        /// Generates a unique project name.
        /// </summary>
        /// <param name="parentPath">The absolute path of the parent folder.</param>
        /// <returns>A file name of a standard format.</returns>
        string GenerateUniqueProjectName(string parentPath);
    }
}
