/*
 * Loads a parameter file as a project archive through the imported archiver. Only when the load
 * reports Loaded does the project manager open the archiver's project file and make it the active
 * project.
 */
namespace FenveZa.Services.Parameters.DetailedParameterFile.Handler
{
    using FenveZa.Services.Files.Extensions;
    using FenveZa.Virgo.ProjectActivity.Archiving;
    using FenveZa.Virgo.ProjectActivity.Projects.Management;
    using System.ComponentModel.Composition;

    [Export(typeof(IFileTypeHandler))]
    [Export]
    public class ParFileHandler : IFileTypeHandler
    {
        [Import]
        private IProjectArchiver _projectArchiver;

        [Import]
        private IProjectManager _projectManager;

        public void LoadFile(string path)
        {
            // With no archiver imported the result is null and matches no case, so nothing
            // happens; any other load result is ignored too.
            ProjectArchiveLoadResult? projectArchiveLoadResult = _projectArchiver?.Load(path);

            switch (projectArchiveLoadResult)
            {
                case ProjectArchiveLoadResult.Loaded:
                    _projectManager.OpenProject(_projectArchiver.Project.ProjectFileName, makeActive: true);
                    break;
            }
        }
    }
}
