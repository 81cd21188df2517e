/*
 * Builds and maintains two Home-tab ribbon groups, one for drive controls and one for parameters,
 * for whichever device is current in the current project. Initialise stores the tab and subscribes
 * to project changes. Each project or device change, and each display-name or connection-settings
 * change on the device, tears the groups down with ClearDeviceCommands and rebuilds them with
 * AddDeviceCommands. _activeGroups records what was added so it can be removed, and _currentDevice
 * records which device's events are subscribed. Handlers must be attached and detached in matching
 * pairs to keep stale devices from triggering rebuilds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Ribbon.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Project.ProjectWorkspace.Controls;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;
using FenveZa.Virgo.ProjectActivity.Projects.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Listeners;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.ProjectActivity.UI.Ribbon;
using FenveZa.Virgo.ProjectActivity.Workspace;
using FenveZa.Virgo.ProjectActivity.Workspace.Commands;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Ribbon
{
    /// <summary>
    /// Helper class to build up the Ribbon items for the IDrivesCommands. This will always appear in the Home Tab of the Ribbon.
    /// </summary>
    [Export]
    [Export(typeof(IProjectClosedListener))]
    internal class DriveContextRibbonHelper : IProjectClosedListener
    {
        /// <summary>
        /// Supplies the commands placed in the groups, either looked up by name or as every
        /// available command of a type.
        /// </summary>
        [Import]
        private ICommandManager _commandManager;

        /// <summary>
        /// Creates every ribbon group, button, toggle button and separator this helper adds.
        /// </summary>
        [Import]
        private IRibbonItemFactory _ribbonItemFactory;

        /// <summary>
        /// Raises CurrentProjectChanged, which drives all rebuilding; when null, no project events
        /// are hooked and the tab stays empty.
        /// </summary>
        [Import]
        private IProjectManager _projectManager;

        // Ribbon Groups
        private IRibbonTab _ribbonHomeTab;

        /// <summary>
        /// Groups currently on the Home tab, kept so the next rebuild or clear can remove them;
        /// null means nothing is shown.
        /// </summary>
        private IEnumerable<IRibbonGroup> _activeGroups;
        /// <summary>
        /// Device whose PropertyChanged and connection-settings events are subscribed; the rebuild
        /// handlers read it rather than the event sender.
        /// </summary>
        private IDevice _currentDevice;

        /// <summary>
        /// Minimum width given to each split button in the parameters panel.
        /// </summary>
        private const double MinParameterGroupWidth = 125;

        /// <summary>
        /// Sets up the command buttons required for the DriveContext.
        /// </summary>
        /// <param name="homeTab">Home tab to add groups to</param>
        internal void Initialise(IRibbonTab homeTab)
        {
            // Must be set before any project event arrives, because every add and remove goes
            // through this tab.
            _ribbonHomeTab = homeTab;

            HookProjectEvents();
        }

        /// <summary>
        /// Clears the active command ribbon groups.
        /// </summary>
        private void ClearDeviceCommands()
        {
            // The null check makes repeated clears harmless: after the first call the field is
            // null and nothing is removed twice.
            if (_activeGroups != null)
            {
                foreach (IRibbonGroup group in _activeGroups)
                {
                    _ribbonHomeTab.Remove(group);

                    // Only split buttons nested in stack panels are disposed; other controls are
                    // simply dropped with their group.
                    foreach (var ribbonItem in group.Controls.OfType<IRibbonStackPanel>())
                    {
                        foreach (FilteredMenuSplitButton child in ribbonItem.Children.OfType<FilteredMenuSplitButton>()
                        )
                        {
                            child.Dispose();
                        }
                    }
                }

                // Reset so the next AddDeviceCommands or clear starts from an empty tab.
                _activeGroups = null;
            }
        }

        /// <summary>
        /// Adds the commands that should appear in the Home Tab for the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        private void AddDeviceCommands(IDevice device)
        {
            // Clearing first keeps only one pair of groups on the tab however often the device is
            // rebuilt.
            ClearDeviceCommands();

            var activeGroups = new List<IRibbonGroup>();

            // Add Controls group
            var group = CreateControlsRibbonGroup(device);
            activeGroups.Add(group);
            _ribbonHomeTab.Add(group);

            // Add Parameters Group
            group = _ribbonItemFactory.Create<IRibbonGroup>();
            group.Label = SR.ParametersRibbonGroup_Title;
            group.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/twotone_settings_black_48.png");

            var panel = new RibbonStackPanel
                        {
                            ItemVariantBehavior =
                                QuaneniaSoftware.Windows.Controls.Ribbon.Controls.StackPanelItemVariantBehavior.
                                    InferFromAssignedSizeClass
                        };

            // AddListingsAndDiagrams rejects a null drive, so it is only called for a device
            // that is an IDrive.
            var drive = device as IDrive;
            if (drive != null)
            {
                AddListingsAndDiagrams(panel, drive);
            }

            group = CreateParametersRibbonGroup(device);

            // When the drive has neither listings nor diagrams, the panel stays empty and no
            // separator is added, so the group holds only its commands.
            if (panel.Children.Count > 0)
            {
                // Index 0 puts the listings and diagrams panel first, and index 1 puts the
                // separator between it and the command buttons.
                group.Insert(panel, 0);

                var separator = _ribbonItemFactory.Create<IRibbonSeparator>();
                separator.HorizontalSpacing = 3;
                group.Insert(separator, 1);
            }

            activeGroups.Add(group);
            _ribbonHomeTab.Add(group);

            // Assigned only after both groups are on the tab, so a later clear removes exactly
            // these two groups.
            _activeGroups = activeGroups;
        }

        /// <summary>
        /// Creates the Ribbon group that will contain all drive commands.
        /// </summary>
        /// <param name="device">Device</param>
        /// <returns>IRibbonGroup</returns>
        private IRibbonGroup CreateControlsRibbonGroup(IDevice device)
        {
            // The title is computed once at build time, so a rename needs a full rebuild to show
            // up. For a drive named "D1 (2)" the label becomes "<Controls text> - D1 (2)". A
            // device that is not an IDrive gets the bare text.
            string driveTitle = global::FenveZa.Virgo.Project.ProjectWorkspace.Strings.SR.ControlsTabText;
            var drive = device as IDrive;
            if (drive != null)
            {
                driveTitle += " - " + drive.DisplayNameWithAddress;
            }

            IRibbonGroup group = CreateRibbonGroup(device, driveTitle,
                PackUriHelper.CreateAssemblyRelativeUri("/Images/Drive.png"), typeof(ICommand),
                FenveZa.Virgo.ProjectActivity.UI.CommandCommandGroupings.RibbonDriveCommandNames);

            return group;
        }

        /// <summary>
        /// Creates the Ribbon group that will contain all parameter commands.
        /// </summary>
        /// <param name="device">Device</param>
        /// <returns>IRibbonGroup</returns>
        private IRibbonGroup CreateParametersRibbonGroup(IDevice device)
        {
            IRibbonGroup group = CreateRibbonGroup(device, SR.ParametersRibbonGroup_Title,
                PackUriHelper.CreateAssemblyRelativeUri("/Images/twotone_view_list_black_48dp.png"), typeof(ICommand),
                CommandCommandGroupings.ParameterGroupCommandNames);

            return group;
        }

        /// <summary>
        /// Add controls for all listings
        /// </summary>
        /// <param name="panel">Panel to add controls to</param>
        /// <param name="device">Current device</param>
        private static void AddListingsAndDiagrams(RibbonStackPanel panel, IDrive device)
        {
            Requires.NotNull(panel, "panel");
            Requires.NotNull(device, "device");

            // Each split button is kept only if it reports items, so a drive with no listings
            // contributes nothing here.
            var listingsControl = new FilteredMenuSplitButton(device, false, false)
                                  {
                                      MinWidth = MinParameterGroupWidth
                                  };

            if (listingsControl.HasItems)
            {
                panel.Children.Add(listingsControl);
            }

            var diagramsControl = new FilteredMenuSplitButton(device, true, false)
                                  {
                                      MinWidth = MinParameterGroupWidth
                                  };

            if (diagramsControl.HasItems)
            {
                panel.Children.Add(diagramsControl);
            }
        }

        private static void AddDeviceTools(RibbonStackPanel panel, IDrive drive)
        {
            Requires.NotNull(panel, "panel");
            Requires.NotNull(drive, "device");

            // Builds a device-views split button with the shared minimum width and adds it only
            // when it has items.
            var deviceToolsControl = new DeviceViewsSplitButton(drive)
                                     {
                                         MinWidth = MinParameterGroupWidth
                                     };

            if (deviceToolsControl.HasItems)
            {
                panel.Children.Add(deviceToolsControl);
            }
        }

        /// <summary>
        /// Creates the ribbon group.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="groupLabel">The group label.</param>
        /// <param name="imageUri">The Group Image</param>
        /// <param name="commandType">The type of the command.</param>
        /// <param name="commandNames">The names of the commands to include.</param>
        /// <returns>The created ribbon group</returns>
        private IRibbonGroup CreateRibbonGroup(IDevice device, string groupLabel, Uri imageUri, Type commandType,
            IEnumerable<string> commandNames)
        {
            // Collects candidate commands, then keeps only those available for this device in a
            // "ribbon" context.
            var ribbonGroup = _ribbonItemFactory.Create<IRibbonGroup>(groupLabel);
            ribbonGroup.ImageUri = imageUri;

            var commands = new List<Command>();
            // A null or empty name list means every available command of commandType. Otherwise
            // names are resolved in list order and unknown names are skipped: names ["A","B"] with
            // only A registered yield one button.
            if (commandNames == null || !commandNames.Any())
            {
                commands.AddRange(_commandManager.GetAvailableCommands(commandType));
            }
            else
            {
                foreach (string name in commandNames)
                {
                    Command command = _commandManager.GetCommandByName(name);

                    if (command != null)
                    {
                        commands.Add(command);
                    }
                }
            }

            foreach (Command command in commands)
            {
                if (command.IsAvailable(new DeviceCommandContext("ribbon", this, device)))
                {
                    // Checkable commands become toggle buttons and receive a
                    // CheckableCommandParameter carrying the device in Tag. Other commands become
                    // plain buttons and receive the device itself as their parameter.
                    var ribbonControl = command.IsCheckable
                        ? (IRibbonControl)_ribbonItemFactory.Create<IRibbonToggleButtonControl>(command)
                        : _ribbonItemFactory.Create<IRibbonButtonControl>(command);
                    ribbonControl.CommandParameter = command.IsCheckable
                        ? new CheckableCommandParameter() { Tag = device }
                        : device;
                    ribbonGroup.Add(ribbonControl);
                }
            }

            return ribbonGroup;
        }

        /// <summary>
        /// Returns one plain button per command, each with the device as parameter.
        /// </summary>
        private IEnumerable<IRibbonControl> CreateRibbonControls(object device, Type commandType,
            ICollection<string> commandNames)
        {
            var ribbons = new List<IRibbonControl>();

            IEnumerable<Command> cmds;
            // A non-empty name list filters the available commands with a case-insensitive match,
            // so "stop" matches a command named "Stop". The result follows the command manager's
            // order, not the list's.
            if (commandNames == null || commandNames.Count == 0)
            {
                cmds = _commandManager.GetAvailableCommands(commandType);
            }
            else
            {
                cmds = from c in _commandManager.GetAvailableCommands(commandType)
                       where
                           commandNames.Contains(c.Name, StringComparer.InvariantCultureIgnoreCase)
                       select c;
            }

            foreach (Command _command in cmds)
            {
                var ribbon = _ribbonItemFactory.Create<IRibbonButtonControl>(_command);
                ribbon.CommandParameter = device;
                ribbons.Add(ribbon);
            }

            return ribbons;
        }

        /// <summary>
        ///  Force Ribbon Rebuild - RefreshControl and RefreshChildControl aren't sufficient
        /// </summary>
        private void ForceRibbonUpdate(IDevice device)
        {
            // Rebuilds both groups from scratch by way of AddDeviceCommands.
            AddDeviceCommands(device);
        }

        /// <summary>
        /// Attach receptors to the ProjectManager events
        /// </summary>
        private void HookProjectEvents()
        {
            // Hooked once, from Initialise; a second call would attach the handler twice.
            if (_projectManager != null)
            {
                _projectManager.CurrentProjectChanged += OnProjectManagerCurrentProjectChanged;
            }
        }

        /// <summary>
        /// Handles the CurrentProjectChanged event of the _projectManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The ProjectChangedEventArgs instance containing the event data.</param>
        private void OnProjectManagerCurrentProjectChanged(object sender, ProjectChangedEventArgs e)
        {
            // Events may arrive off the UI thread. The handler re-runs itself synchronously on the
            // dispatcher, because ribbon controls must be touched on that thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(
                    () => { OnProjectManagerCurrentProjectChanged(sender, e); });
                return;
            }

            // The old project's groups go first, so a new project with no current device leaves
            // the tab empty.
            ClearDeviceCommands();

            if (e.OldProject != null)
            {
                // Detaching from the old project and its device stops events from a closed project
                // from rebuilding the ribbon.
                e.OldProject.CurrentDeviceChanged -= OnCurrentDeviceChanged;
                UnsubscribeDriveChangeEvents(e.OldProject.CurrentDevice);
                _currentDevice = null;
            }

            if (e.NewProject != null)
            {
                // Only a project that already has a device is built immediately; otherwise
                // building waits for CurrentDeviceChanged.
                if (e.NewProject.CurrentDevice != null)
                {
                    _currentDevice = e.NewProject.CurrentDevice;
                    AddDeviceCommands(e.NewProject.CurrentDevice);
                    SubscribeDriveChangeEvents(_currentDevice);
                }

                e.NewProject.CurrentDeviceChanged += OnCurrentDeviceChanged;
            }
        }

        private void OnDrive_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A rename rebuilds the ribbon so the Controls group label, built once, shows the new
            // name; other property changes are ignored.
            if (e.PropertyName == "DisplayName")
            {
                ForceRibbonUpdate(_currentDevice);
            }
        }

        private void OnDrive_CommsSettingsChange(object sender, EventArgs e)
        {
            // A connection-settings change also rebuilds, refreshing the label derived from the
            // drive's name and address.
            ForceRibbonUpdate(_currentDevice);
        }

        private void SubscribeDriveChangeEvents(IDevice device)
        {
            // Only IDeviceBase devices are observed. Connection settings are watched only when the
            // device also provides them.
            var deviceBase = device as IDeviceBase;

            if (deviceBase != null)
            {
                deviceBase.PropertyChanged += OnDrive_PropertyChanged;

                IConnectionSettingsProvider csp = deviceBase as IConnectionSettingsProvider;

                if (csp != null)
                {
                    csp.Settings.ConnectionSettingsChanged += OnDrive_CommsSettingsChange;
                }
            }
        }

        private void UnsubscribeDriveChangeEvents(IDevice device)
        {
            // Mirrors SubscribeDriveChangeEvents type by type so each handler added there is
            // removed here; a null device does nothing.
            var deviceBase = device as IDeviceBase;

            if (deviceBase != null)
            {
                deviceBase.PropertyChanged -= OnDrive_PropertyChanged;

                IConnectionSettingsProvider csp = deviceBase as IConnectionSettingsProvider;

                if (csp != null)
                {
                    csp.Settings.ConnectionSettingsChanged -= OnDrive_CommsSettingsChange;
                }
            }
        }

        /// <summary>
        /// When the ProjectManager's Current Device is Changed, create the supported commands on the Home tab.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CurrentDeviceChangedEventArgs"/> instance containing the event data.</param>
        private void OnCurrentDeviceChanged(object sender, CurrentDeviceChangedEventArgs e)
        {
            // A device without a Classifier, or no device at all, clears the tab instead of
            // building groups.
            if (e.Device?.Classifier != null)
            {
                _currentDevice = e.Device;
                AddDeviceCommands(_currentDevice);
                SubscribeDriveChangeEvents(_currentDevice);
            }
            else
            {
                ClearDeviceCommands();
                _currentDevice = null;
            }

            // The old device is detached after the new one is attached.
            if (e.OldDevice != null)
            {
                UnsubscribeDriveChangeEvents(e.OldDevice);
            }
        }

        /// <summary>
        /// Detaches the current device's handlers and forgets it; the groups themselves stay until
        /// the next clear.
        /// </summary>
        public void ProjectClosed(IProject project)
        {
            UnsubscribeDriveChangeEvents(_currentDevice);
            _currentDevice = null;
        }
    }
}
