/*
 * An activity's workspace manager, with events before and after the workspace changes.
 */
using System;

namespace FenveZa.Services.UI.Workspace
{
    public interface IWorkspaceProvider
    {
        string ActivityName { get; }

        IWorkspaceManager Workspace { get; }

        event EventHandler WorkspaceChanging;
        event EventHandler WorkspaceChanged;
    }
}
