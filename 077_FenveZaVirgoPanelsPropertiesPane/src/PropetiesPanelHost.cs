/*
 * Describes a properties panel to the workspace host through its export attributes. The panel
 * docks on the right, takes its title from string resources and loads its icon from an image
 * packed in the assembly.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Panels.PropertiesPanel.Strings;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.Panels.PropertiesPanel
{
    [ExportWorkspacePanel(GuidString = "{EF96F8E4-7342-4ae7-A2E8-D6B3BEBA6853}")]
    [Export]
    public class PropetiesPanelHost : IPanel
    {
        public void Initialise()
        {
        }

        public DockLocation DefaultDockLocation => DockLocation.Right;

        /// <summary>
        /// Each read creates a new PropertiesHostControl instance rather than reusing one.
        /// </summary>
        public object Content => new PropertiesHostControl();

        public string Title => SR.PropertiesPanelHeader;

        public DockVisiblity DockVisibility => DockVisiblity.None;

        public string InternalName => "HostPanelProperties";

        Uri _imageUri = PackUriHelper.CreateAssemblyRelativeUri("Images\\OpenPropertiesPanel.png");
        public Uri ImageUri => _imageUri;
    }
}
