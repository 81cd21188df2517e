/*
 * A workspace panel: initialisation, default dock location and visibility, content, title, image
 * and internal name.
 */
using System;

namespace FenveZa.Services.UI.Workspace
{
    public interface IPanel
    {
        void Initialise();
        DockLocation DefaultDockLocation { get; }
        DockVisiblity DockVisibility { get; }
        object Content { get; }
        string Title { get; }
        Uri ImageUri { get; }
        string InternalName { get; }
    }
}
