namespace FenveZa.Virgo.Project.Projects.FileHandling
{
    using System.ComponentModel.Composition;
    using System.Linq;

    using FenveZa.ActivityShell.Commands;
    using FenveZa.Services.Files.Extensions;
    using FenveZa.Virgo.ProjectActivity.Projects.Commands;

    /// <summary>
    /// Drives Workbench project file command which will be invoked when user trying to load/open a project file.
    /// </summary>
    [Export(typeof(IFileTypeHandler))]
    [Export]
    public class ProjectFileHandler : IFileTypeHandler
    {
        /// <summary>
        /// The command manager.
        /// </summary>
        [Import]
        private ICommandManager _commandManager = null;

        /// <summary>
        /// Stores the saved command for the project file extension handler.
        /// </summary>
        private Command _openProjectCommand;

        /// <summary>
        /// Opens the project file at the given path.
        /// </summary>
        /// <param name="path"> The file path.</param>
        public void LoadFile(string path)
        {
            if (_openProjectCommand == null)
            {
                // The command is looked up once by its exact, case-sensitive name and cached. If
                // it is not found, the lookup is retried on each call.
                _openProjectCommand =
                    _commandManager.GetAvailableCommands(typeof(IProjectCommand)).FirstOrDefault(
                        c => c.Name.Equals("OpenProjectCommand"));
            }

            if (_openProjectCommand != null)
            {
                // The path is passed as the context argument, and OpenProjectCommand must read it
                // from there.
                _openProjectCommand.Execute(new CommandContext("ProjectFileHandler", this, path));
            }
        }
    }
}
