/*
 * Builds View-tab content: a Panels group of toggle buttons that show and hide workspace tool
 * windows, and three window groups filled from registered window commands. Every panel toggle
 * shares one command, which reads each button's parameter to find the window it controls. The
 * workspace manager is resolved lazily on first use.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using QuaneniaSoftware.Windows.Controls.Ribbon.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;
using FenveZa.Virgo.ProjectActivity.Workspace.Commands;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Ribbon
{
    /// <summary>
    /// Helper MEF class that provides utility methods to help in the construction of the View tab
    /// </summary>
    [Export]
    internal class ViewTabHelper
    {
        #region Import Declarations

        [Import]
        private IRibbonItemFactory _ribbonItemFactory = null;

        /// <summary>
        /// Lazy, so the workspace manager is not created until a panel group is built or a toggle
        /// is used.
        /// </summary>
        [Import("Virgo.Activity.Project.WorkspaceManager")]
        private Lazy<IWorkspaceManager> _workspaceManager = null;

        #endregion

        /// <summary>
        /// Creates a ribbon group containing all available tool window toggle controls.
        /// </summary>
        /// <returns>A ribbon group containing all available tool window toggle controls.</returns>
        public IRibbonGroup CreatePanelsGroup()
        {
            IRibbonGroup ribbonGroup;
            // Builds one toggle per eligible panel, in the manager's OrderedPanels order.
            ribbonGroup = _ribbonItemFactory.Create<IRibbonGroup>(SR.PanelsRibbonGroupTitle);

            var showToolWindowCommand = new DelegateCommand<object>(DoToggleToolWindowVisibility,
                CanDoToggleToolWindowVisibility);
            foreach (var panel in _workspaceManager.Value.OrderedPanels)
            {
                // Panels that are not IPanel2 are always listed; IPanel2 panels only when
                // UserSelectable.
                var p2 = panel as IPanel2;
                if (p2 == null || p2.UserSelectable)
                {
                    var toggleControl = _ribbonItemFactory.Create<IRibbonToggleButtonControl>(panel.Title);
                    toggleControl.Command = showToolWindowCommand;
                    // The tag carries the panel's InternalName, not its displayed Title, and both
                    // command methods read it back as the window key.
                    toggleControl.CommandParameter = new CheckableCommandParameter() { Tag = panel.InternalName };
                    toggleControl.ToolTip = string.Format(SR.TogglePanelVisibilityTooltip, panel.Title);
                    toggleControl.ImageUri = panel.ImageUri;

                    ribbonGroup.Add(toggleControl);
                }
            }

            return ribbonGroup;
        }

        private void DoToggleToolWindowVisibility(object commandParameter)
        {
            // Toggles only when the parameter is checkable and its tag is a string; anything else
            // is ignored.
            if (commandParameter is ICheckableCommandParameter ccp && ccp.Tag is string titleText)
            {
                _workspaceManager.Value.ToggleToolWindowVisibility(titleText);
            }
        }

        /// <summary>
        /// Doubles as a state refresh: each availability query writes the window's open state into
        /// IsChecked and marks it Handled, so the toggle tracks windows opened or closed elsewhere.
        /// Always returns true, so panel toggles are never disabled.
        /// </summary>
        private bool CanDoToggleToolWindowVisibility(object commandParameter)
        {
            var ccp = commandParameter as ICheckableCommandParameter;
            if (ccp != null)
            {
                var titleText = ccp.Tag as string;
                if (titleText != null)
                {
                    ccp.IsChecked = _workspaceManager.Value.IsToolWindowOpen(titleText);
                    ccp.Handled = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Initialises the specified View tab by adding a Panels ribbon group containing
        /// a toggle button control to show and hide the available tool windows.
        /// </summary>
        /// <param name="tab">The View tab</param>
        internal void AddPanelsGroups(IRibbonTab tab)
        {
            IRibbonGroup panelsGroup = CreatePanelsGroup();
            tab.Add(panelsGroup);
        }

        /// <summary>
        /// Display the WindowOpenCommands into the Window Close and Window Command Group.
        /// </summary>
        internal void AddWindowArrangementGroups(IRibbonTab tab, ICommandManager commandManager)
        {
            IRibbonGroup windowArrangeGroup = _ribbonItemFactory.Create<IRibbonGroup>
                (SR.WindowTabArrangeGroup);
            IRibbonGroup windowCloseGroup = _ribbonItemFactory.Create<IRibbonGroup>
                (SR.WindowTabCloseGroup);
            IRibbonGroup windowLayoutGroup = _ribbonItemFactory.Create<IRibbonGroup>(SR.WindowTabLayoutGroup);

            var commands = commandManager.GetAvailableCommands(typeof(IRibbonProjectWindowsTabCommand));

            // Buttons are created in ascending ProjectWindowTabIndex order, so commands with
            // indices 2 and 1 appear as 1 then 2 in their groups.
            foreach (
                var ribbon in
                    from c in commands orderby (c as IRibbonProjectWindowsTabCommand).ProjectWindowTabIndex select c)
            {
                IRibbonButtonControl ribbonButton;
                ribbonButton = _ribbonItemFactory.Create<IRibbonButtonControl>(ribbon);

                // Each button lands in the group its command names. A value outside the three
                // cases gets a button that is never added to the tab.
                switch (((IRibbonProjectWindowsTabCommand)ribbon).ProjectWindowTabGroup)
                {
                    case ProjectWindowTabGroup.ArrangeWindows:
                        windowArrangeGroup.Add(ribbonButton);
                        break;
                    case ProjectWindowTabGroup.CloseWindow:
                        windowCloseGroup.Add(ribbonButton);
                        break;
                    case ProjectWindowTabGroup.Workspace:
                        windowLayoutGroup.Add(ribbonButton);
                        break;
                }
            }

            // The groups are added to the tab even when empty.
            tab.Add(windowArrangeGroup);
            tab.Add(windowCloseGroup);
            tab.Add(windowLayoutGroup);
        }
    }
}
