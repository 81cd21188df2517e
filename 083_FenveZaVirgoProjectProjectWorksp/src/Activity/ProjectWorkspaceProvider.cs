using System;
using System.ComponentModel.Composition;

using FenveZa.Services.UI.Workspace;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Activity
{
    /// <summary>
    /// Gives the global workspace manager the project workspace while the project activity is current. The
    /// workspace is one for the life of the program, so it never changes.
    /// </summary>
    [Export(typeof(IWorkspaceProvider))]
    public class ProjectWorkspaceProvider : IWorkspaceProvider
    {
        [Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
        private Lazy<IWorkspaceManager> _workspaceManager = null;

        public string ActivityName => "Virgo.Activity.Project";

        public IWorkspaceManager Workspace => _workspaceManager.Value;

        public event EventHandler WorkspaceChanging { add { } remove { } }

        public event EventHandler WorkspaceChanged { add { } remove { } }
    }
}
