/*
 * Picks the IProjectArchiver for a file name and returns file extension filters as strings.
 */
using FenveZa.Virgo.ProjectActivity.Archiving;

namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    public interface IArchiveManager
    {
        #region Methods

        IProjectArchiver GetProjectArchiver(string filename);

        string[] GetFileExtensionFilters();

        #endregion
    }
}
