/*
 * Returns an initial directory path as a string.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    public interface IInitialDirectoryManager
    {
        #region Methods

        string GetInitialDirectory();

        #endregion
    }
}
