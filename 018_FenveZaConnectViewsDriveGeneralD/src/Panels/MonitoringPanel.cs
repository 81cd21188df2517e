/*
 * Exported workspace panel that hosts the monitoring control. It is embedded and hidden by
 * default, has no title, cannot be moved and can be chosen by the user. Content stays null until
 * Initialise creates the control, and neither panel event is raised in this class.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Properties;
using FenveZa.Services.UI.Workspace;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Panels
{
    [ExportWorkspacePanel(GuidString = kGuidString)]
    class MonitoringPanel : IPanel3
    {
        /// <summary>
        /// The export attribute registers the panel under this identifier.
        /// </summary>
        private const string kGuidString = "{2326C725-27C9-4534-BFDE-072505C6C744}";

        #region IPanel

        public DockLocation DefaultDockLocation => DockLocation.Embedded;

        public DockVisiblity DockVisibility => DockVisiblity.Hide;

        public Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/monitoring.png");

        public string Title => SR.MonitoringPanel_Title;

        public string InternalName => "MonitoringPanelHost";

        public bool UserSelectable => true;

        public bool CanMove => false;

        public bool HasTitle => false;

        public object Content { get; private set; }

        public event EventHandler OpenPanel;

        public event EventHandler ClosePanel;

        #endregion

        public void Initialise()
        {
            // A new control is built on each call, replacing any earlier content.
            Content = new MonitoringPanelControl();
        }
    }
}
