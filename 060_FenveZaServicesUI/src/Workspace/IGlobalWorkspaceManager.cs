/*
 * Exposes the active workspace, with events before and after it changes.
 */
using System;

namespace FenveZa.Services.UI.Workspace
{
    public interface IGlobalWorkspaceManager
    {
        IWorkspaceManager ActiveWorkspace { get; }
        event EventHandler ActiveWorkspaceChanging;
        event EventHandler ActiveWorkspaceChanged;
    }
}
