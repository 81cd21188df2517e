/*
 * A panel the user may select, with events to open or close it.
 */
using System;

namespace FenveZa.Services.UI.Workspace
{
    public interface IPanel2 : IPanel
    {
        bool UserSelectable { get; }
        event EventHandler OpenPanel;
        event EventHandler ClosePanel;
    }
}
