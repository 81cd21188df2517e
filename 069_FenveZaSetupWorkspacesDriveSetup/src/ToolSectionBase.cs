using System;
using FenveZa.Setup.Tools;
using NLog;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools
{
    /// <summary>
    /// A base class for the tool sections.
    /// </summary>
    public abstract class ToolSectionBase : ViewModels.PropertyChangedBase, IToolSection
    {
        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public abstract int Index { get; }
        
        /// <summary>
        /// Gets the workspace device.
        /// </summary>
        /// <value>
        /// The workspace device.
        /// </value>
        public IWorkspaceDrive WorkspaceDrive => ParentToolInfo?.WorkspaceDrive;

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public abstract object Header { get; }

        /// <summary>
        /// The parent tool information
        /// </summary>
        protected readonly IToolInfo ParentToolInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolSectionBase"/> class.
        /// </summary>
        /// <param name="parentToolInfo">The parent tool information.</param>
        protected ToolSectionBase(IToolInfo parentToolInfo)
        {
            // Stored as given. A null parent leaves WorkspaceDrive null instead of throwing, since
            // that property reads through a null-conditional. The Index a subclass supplies is the
            // key GetSections sorts by.
            ParentToolInfo = parentToolInfo;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public virtual void Dispose()
        {
            
        }

        /// <summary>
        /// The logger
        /// </summary>
        protected static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
