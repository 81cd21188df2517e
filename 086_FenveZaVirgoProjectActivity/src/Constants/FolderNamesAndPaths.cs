using FenveZa.Core.OEM;

namespace FenveZa.Virgo.ProjectActivity.Constants
{
    public static class FilePaths
    {
        /// <summary>
        /// The default project file extension.
        /// </summary>
        public static string DefaultProjectFileExtension
        {
            // The extension comes from OEM settings, and ".ctproject" is used only when no OEM
            // value is configured.
            get { return OEMInfo.Get(OEMKeys.DefaultProjectFileExtension, ".ctproject"); }
        }

        /// <summary>
        /// Gets the devices folder name.
        /// </summary>
        /// <value>The devices folder name.</value>
        public static string DevicesFolderName
        {
            get
            {
                // Folder names and file names are relative pieces that are combined with a project
                // location elsewhere.
                return "devices";
            }
        }

        /// <summary>
        /// Gets the default name for a drive file.
        /// </summary>
        /// <value>The name of the drive file.</value>
        public static string DeviceFilename
        {
            get
            {
                return "drive.ctdrive";
            }
        }
    }

    public static class ProjectIds
    {
        /// <summary>
        /// The <see cref="IWorkspaceManager"/> contract name.
        /// </summary>
        public static string WorkspaceManager
        {
            get
            {
                // This string is a composition contract name, so changing it breaks any import or
                // export that matches on it.
                return "Virgo.Activity.Project.WorkspaceManager";
            }
        }

        /// <summary>
        /// This is a public mutable field, not a property, so any caller can reassign the context
        /// name at runtime.
        /// </summary>
        public static string ProjectTreeCommandContext = "Project.Tree";
  }
}
