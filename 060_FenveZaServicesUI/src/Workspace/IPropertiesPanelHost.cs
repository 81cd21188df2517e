/*
 * Hosts properties pages. It registers them, removes them by GUID, and shows one by GUID or by
 * internal name. It refreshes for the current selection or for given selections, and validates.
 */
using System;

namespace FenveZa.Services.UI.Workspace
{
    public interface IPropertiesPanelHost
    {
        void Initialise();
        void RegisterPropertiesPanel(IPropertiesPanel panel);
        void DeregisterPropertiesPanel(Guid panelGuid);
        void ShowPropertiesPanel(Guid panelGuid);
        void ShowPropertiesPanel(string internalName);

        void Refresh();
        void Refresh(object[] Selections);

        bool Validate();
    }
}
