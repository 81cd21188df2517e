/*
 * Builds the project activity's main ribbon tabs. The Home tab's Devices group holds the
 * registered project tab commands, and the View tab is filled by the view tab helper. A Tools tab
 * is added only when project ribbon tools are registered. In the Devices group, commands sharing a
 * group name are folded into one pop button, and the rest become plain or toggle buttons.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using QuaneniaSoftware.Windows.Controls.Ribbon.Input;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;
#endregion


namespace FenveZa.Virgo.Project.ProjectWorkspace.Ribbon
{
    [Export]
    internal class ProjectRibbon
    {
        #region Fields
        /// <summary>
        /// AllowDefault leaves this null when no command manager is exported, yet Value is read
        /// while tabs are built, so one must exist by then.
        /// </summary>
        [Import(AllowDefault = true)]
        private Lazy<ICommandManager> _commandManager;
        [Import]
        private IRibbonItemFactory _ribbonItemFactory;
        [Import]
        private ViewTabHelper _viewTabHelper;
        [Import]
        private DriveContextRibbonHelper _deviceHelper;
        #endregion
        #region Public Methods
        public IRibbonTabCollection CreateActivityMainTabs(IActivity activity)
        {
            IRibbonTabCollection tabCollection = _ribbonItemFactory.Create<IRibbonTabCollection>();
            // HOME ribbon tab
            IRibbonTab homeTab = _ribbonItemFactory.Create<IRibbonTab>(SR.HomeTab_Label);
            // Every available IRibbonProjectTabCommand is fetched once here and then filtered per
            // tab group in CreateRibbonGroup.
            IEnumerable<IRibbonProjectTabCommand> projectCommands = _commandManager.Value.GetAvailableCommands(typeof(IRibbonProjectTabCommand)).Cast<IRibbonProjectTabCommand>();
            IRibbonGroup homeDevicesGroup = CreateRibbonGroup(SR.RibbonGroup_Devices, ProjectTabGroup.DevicesAndEvents, projectCommands, PackUriHelper.CreateAssemblyRelativeUri("Images/Project.png"));
            homeTab.Add(homeDevicesGroup);
            tabCollection.Add(homeTab);
            var viewTab = CreateViewRibbonTab();
            tabCollection.Add(viewTab);
            var toolsTab = CreateToolsRibbonTab();
            if (toolsTab != null)
            {
                tabCollection.Add(toolsTab);
            }
            // The drive helper is given the Home tab after its Devices group is in place.
            _deviceHelper.Initialise(homeTab);
            return tabCollection;
        }        

        #endregion
        #region Private Members
        private IRibbonTab CreateViewRibbonTab()
        {
            IRibbonTab viewTab = _ribbonItemFactory.Create<IRibbonTab>(SR.ViewRibbonTitle);
            _viewTabHelper.AddPanelsGroups(viewTab);
            _viewTabHelper.AddWindowArrangementGroups(viewTab, _commandManager.Value);
            return viewTab;
        }

        private IRibbonTab CreateToolsRibbonTab()
        {
            // A null or empty tool list means no Tools tab, and the caller skips adding it.
            var ribbonTools = IoC.TryGetAllInstances<IProjectRibbonTool>();
            if (ribbonTools == null || !ribbonTools.Any())
            {
                return null;
            }

            var groups = new Dictionary<string, IRibbonGroup>();
            // Creates a ribbon group the first time a name is seen and reuses it afterwards, so
            // tools with the same Group value share one group.
            IRibbonGroup GetGroup(string group)
            {
                if (!groups.ContainsKey(group))
                {
                    groups.Add(group, _ribbonItemFactory.Create<IRibbonGroup>(group));
                }
                return groups[group];
            }

            var toolsTab = _ribbonItemFactory.Create<IRibbonTab>(SR.ToolsTab_Label);
            foreach (var rt in ribbonTools)
            {
                var group = GetGroup(rt.Group);
                var item = _ribbonItemFactory.Create<IRibbonButtonControl>(rt.Text);
                item.Command = rt.Command;
                item.ImageUri = rt.ImageUri;
                item.ToolTip = rt.ToolTip;
                group.Add(item);
            }
            // Groups are attached to the tab only after all tools have been placed in them.
            foreach (var group in groups)
            {
                toolsTab.Add(group.Value);
            }
            return toolsTab;
        }

        private IRibbonGroup CreateRibbonGroup(string ribbonGroupLabel, ProjectTabGroup projectTabGroup, IEnumerable<IRibbonProjectTabCommand> allProjectCommands, Uri imageUri)
        {
            IRibbonGroup ribbonGroup = _ribbonItemFactory.Create<IRibbonGroup>(ribbonGroupLabel);
            ribbonGroup.ImageUri = imageUri;

            // Keeps only commands assigned to the requested tab group. This list shrinks below as
            // commands move into pop buttons, and whatever remains becomes a plain or toggle
            // button.
            List<IRibbonProjectTabCommand> projectCommands = allProjectCommands.Where(c => c.ProjectTabGroup.Equals(projectTabGroup)).ToList();

            // GroupBy reads the whole source when enumeration starts, so removing commands from
            // projectCommands inside the loop doesn't disturb the grouping. Commands with a null
            // or empty group name never enter a pop button.
            IEnumerable<IGrouping<string, IRibbonProjectTabGroupedCommand>> groups =
                projectCommands.OfType<IRibbonProjectTabGroupedCommand>()
                               .Where(c => !string.IsNullOrEmpty(c.GroupName))
                               .GroupBy(c => c.GroupName);

            foreach (IGrouping<string, IRibbonProjectTabGroupedCommand> group in groups)
            {
                // Primary commands sort first, and input order is kept otherwise. For example, A,
                // B (primary) and C in group "Add" become B, A, C, so the pop button shows B's
                // label and image.
                IOrderedEnumerable<IRibbonProjectTabGroupedCommand> primaryCommands = group.OrderByDescending(c => c.IsPrimary);
                // A group holding a single command is left in projectCommands and becomes an
                // ordinary button.
                if (primaryCommands.Count() > 1)
                {
                    IRibbonPopButtonControl popButton = _ribbonItemFactory.Create<IRibbonPopButtonControl>();
                    // True until the first Command entry has set the pop button's image, label and
                    // popup command. Entries that are not Command objects stay in projectCommands.
                    bool primaryCommandFound = true;

                    foreach (IRibbonProjectTabGroupedCommand primaryCommand in primaryCommands)
                    {
                        if (primaryCommand is Command primaryCommandCast)
                        {
                            if (primaryCommandFound)
                            {
                                popButton.ImageUri = primaryCommandCast.ImageUri;
                                popButton.Label = primaryCommandCast.Text;
                                popButton.Command = _commandManager.Value.GetCommandByName("PopupButtonCommand");
                                primaryCommandFound = false;
                            }

                            projectCommands.Remove(primaryCommand);
                            popButton.Add(primaryCommandCast);
                        }
                    }

                    ribbonGroup.Add(popButton);
                }
            }
            foreach (IRibbonProjectTabCommand projectCommand in projectCommands)
            {
                // Each remaining command must derive from Command, or this cast throws.
                Command command = (Command)projectCommand;
                IRibbonControl rbc = null;

                if (command.IsCheckable)
                {
                    // Checkable commands get a toggle button carrying a fresh
                    // CheckableCommandParameter.
                    rbc = _ribbonItemFactory.Create<IRibbonToggleButtonControl>(command);
                    rbc.CommandParameter = new CheckableCommandParameter();
                }
                else
                {
                    rbc = _ribbonItemFactory.Create<IRibbonButtonControl>(command);
                }

                ribbonGroup.Add(rbc);
            }

            return ribbonGroup;
        }
        #endregion
    }
}
