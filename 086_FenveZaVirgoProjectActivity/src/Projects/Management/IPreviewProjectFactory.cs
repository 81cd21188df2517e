/*
 * Builds an IPreviewProject, with its name and notes, from a project file's FileInfo.
 */
using FenveZa.Virgo.ProjectActivity.Projects.Preview;
using System.IO;

namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    public interface IPreviewProjectFactory
    {
        #region Methods

        IPreviewProject CreatePreviewProject(FileInfo projectFileInfo);

        #endregion
    }
}
