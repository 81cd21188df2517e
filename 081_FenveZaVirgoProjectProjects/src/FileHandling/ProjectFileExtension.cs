namespace FenveZa.Virgo.Project.Projects.FileHandling
{
    using System;
    using System.ComponentModel.Composition;

    using FenveZa.Common.Utils;
    using FenveZa.Core;
    using FenveZa.Services.Files.Extensions;
    using FenveZa.Virgo.Project.Projects.Management;

    /// <summary>
    /// File Extension description for our Project files.
    /// </summary>
    [Export(typeof(IFileTypeExtensionInfo))]
    [Export]
    public class ProjectFileExtension : IFileTypeExtensionInfo
    {
        /// <summary>
        /// Gets the caption of the file extension.
        /// </summary>
        public string Caption
        {
            // Caption and Description are fixed English text and are not localised.
            get
            {
                return "Load Project File";
            }
        }

        /// <summary>
        /// Gets the Description of the file extension.  
        /// </summary>
        public string Description
        {
            get
            {
                return "Load Project File";
            }
        }

        /// <summary>
        /// Gets the project file extension.
        /// </summary>
        public string Extension
        {
            get
            {
                // This uses the same extension that the loader and validator use, so the
                // registered file type matches what gets opened.
                return ProjectManager.DefaultProjectFileExtension;
            }
        }

        /// <summary>
        /// Gets the File disabled extension icon Image Uri in the menu system for file extensions registration.
        /// </summary>
        public Uri DisabledImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/Project.png");

        /// <summary>
        /// Gets the File enabled extension icon Image Uri in the menu system for file extensions registration.
        /// </summary>
        public Uri EnabledImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/Project.png");

        /// <summary>
        /// Gets the File new in group extension icon Image Uri in the menu system for file extensions registration.
        /// </summary>
        public Uri NewImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/Project.png");

        /// <summary>
        /// Gets the File Handler for Load Project file.
        /// </summary>
        public IFileTypeHandler Handler
        {
            // The handler is looked up on each access and may be null if none is registered.
            get { return IoC.TryGetInstance<ProjectFileHandler>(); }
        }
    }
}
