/*
 * Supplies a workspace panel that docks on the left and is visible by default, with a fixed export
 * GUID and the internal name "ProjectTreePanel". Its title comes from the localised strings and
 * its icon from an assembly-relative pack URI. Its content is the imported project tree selection
 * manager.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Project.ProjectTree.Strings;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Tree;

namespace FenveZa.Virgo.Project.ProjectTree
{
    [ExportWorkspacePanel(GuidString = "{6143AE28-E4C4-4A91-8C57-8D0E7D3E5A25}")]
    internal class ProjectTreePanel : IPanel
    {
        /// <summary>
        /// Lazy defers creating the selection manager until Content is first read. Later reads
        /// return that same instance.
        /// </summary>
        [Import]
        private Lazy<IProjectTreeSelectionManager> _treeViewModel;

        public DockLocation DefaultDockLocation
        {
            get { return DockLocation.Left; }
        }

        public DockVisiblity DockVisibility
        {
            get { return DockVisiblity.Visible; }
        }

        public Uri ImageUri { get; } = PackUriHelper.CreateAssemblyRelativeUri("Images/ProjectActivityIcon.png");

        public object Content
        {
            get { return _treeViewModel.Value; }
        }

        public string Title
        {
            get { return SR.ProjectPanelTitle; }
        }

        public string InternalName
        {
            get { return "ProjectTreePanel"; }
        }

        /// <summary>
        /// Setup needs nothing here, because the content is resolved lazily through Content.
        /// </summary>
        public void Initialise()
        {
        }
    }
}
