/*
 * Builds the ribbon content for a dashboard that shows an option device: a list of device
 * commands, three lists of views grouped by category, and optional parameter listing and block
 * diagram buttons. Initialise does all the work and must run before the lists are read. It stores
 * the device first, because the command lookup builds its CommandContext from it. Subclasses
 * choose the view manager through ViewManagerName and the kind of view through TActivityView. A
 * missing view manager leaves the view lists empty rather than failing.
 */
namespace FenveZa.Virgo.Views.Common.SharedDashboard.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using FenveZa.ActivityShell.Commands;
    using FenveZa.ActivityShell.UI.Ribbon;
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Services.Devices;
    using FenveZa.Services.UI.Views;
    using FenveZa.Virgo.ProjectActivity.UI.Ribbon;

    public abstract class FallbackOptionDashboardViewModel<TActivityView> : IDashboardDeviceView
        where TActivityView : IActivityView
    {
        /// <summary>
        /// Gets the name of the ViewManager.
        /// </summary>
        protected abstract string ViewManagerName { get; }

        /// <summary>
        /// Gets the Device commands.
        /// This collection contains the commands to be displayed on the ribbon in the home tab.
        /// </summary>
        public IEnumerable<ICommand> DeviceCommands { get; private set; }

        /// <summary>
        /// Gets the device views.
        /// </summary>
        public List<ViewInfoAndCommand> DeviceViews { get; private set; }

        /// <summary>
        /// Gets the device setup views.
        /// </summary>
        public List<ViewInfoAndCommand> DeviceSetupViews { get; private set; }

        /// <summary>
        /// Gets the tool views.
        /// </summary>
        public List<ViewInfoAndCommand> DeviceToolViews { get; private set; }

        /// <summary>
        /// Gets the diagrams section.
        /// </summary>
        public IEnumerable<IRibbonItem> ListingAndDiagrams { get; protected set; }

        /// <summary>
        /// Initialises the view model with the specified <see cref="IDevice"/> object.
        /// </summary>
        /// <param name="device">An <see cref="IDevice"/> object.</param>
        public void Initialise(IDevice device)
        {
            // Set before GetDeviceCommands, whose availability checks read this.Device.
            Device = device;

            // Commands are gathered even when device is null; in that case the availability checks
            // receive a null device.
            this.DeviceCommands = GetDeviceCommands();

            // New lists are created on each call, so re-initialising drops the previous device's
            // views. The lists are non-null even when nothing is added to them.
            this.DeviceViews = new List<ViewInfoAndCommand>();
            this.DeviceSetupViews = new List<ViewInfoAndCommand>();
            this.DeviceToolViews = new List<ViewInfoAndCommand>();

            if (device != null)
            {
                // Without a device, or without a view manager registered under this name, the
                // three lists stay empty and ListingAndDiagrams is not assigned.
                var viewManager = IoC.TryGetInstance<IViewManager>(this.ViewManagerName);

                if (viewManager != null)
                {
                    // Sorted by CategoryIndex so each list below keeps that order.
                    var views = viewManager.GetViewInfos<TActivityView>(device).OrderBy(t => t.CategoryIndex);
                    var ribbonStackPanel = IoC.TryGetInstance<IRibbonStackPanel>();

                    var drivesetupViews = new List<ViewInfoAndCommand>();
                    foreach (var view in views)
                    {
                        // Views that are not IDeviceViewInfo, or that are not valid for this
                        // device, are skipped.
                        var deviceView = view as IDeviceViewInfo;
                        if (deviceView != null && ViewHelpers.IsValidViewForDevice(deviceView, this.Device))
                        {
                            // The category tests are independent, but a category can match at most
                            // one of them, so each view lands in one list or in none.
                            if (view.Category == "Root.ParameterViews" || 
                                view.Category == "Root.Monitoring" || 
                                view.Category == "Root.Diagnostics" ||
                                view.Category == "Root.Help")
                            {
                                this.DeviceViews.Add(new ViewInfoAndCommand(deviceView, this.Device));
                            }
                            if (view.Category == "Workspace.DriveSetup")
                            {
                                drivesetupViews.Add(new ViewInfoAndCommand(deviceView, this.Device));
                            }

                            // A prefix match, so any category under Option.Setup counts as setup.
                            if (view.Category.StartsWith("Option.Setup"))
                            {
                                this.DeviceSetupViews.Add(new ViewInfoAndCommand(deviceView, this.Device));
                            }

                            if (view.Category == "Option.EtherCAT" || view.Category == "SimulatedEncoder")
                            {
                                this.DeviceToolViews.Add(new ViewInfoAndCommand(deviceView, this.Device));
                            }
                        }
                    }

                    // Drive setup views go ahead of the option setup views: option setup [A, B]
                    // plus drive setup [C] gives [C, A, B].
                    if (drivesetupViews.Any())
                    {
                        this.DeviceSetupViews.InsertRange(0, drivesetupViews);
                    }

                    // Ends up holding zero, one or two stack panels, one for each button that has
                    // items.
                    var ribbonItems = new List<IRibbonItem>();
                    var paraListing = IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>();
                    // The type test also rules out a null instance and makes the cast for
                    // Children.Add valid.
                    if (paraListing is System.Windows.UIElement)
                    {
                        paraListing.InitialiseAsParameterListing(this.Device, null);
                        paraListing.MinWidth = 80;
                        // A button without items is left off the ribbon.
                        if (paraListing.HasItems)
                        {
                            ribbonStackPanel.Children.Add(paraListing as System.Windows.UIElement);
                            ribbonItems.Add(ribbonStackPanel);
                        }
                    }

                    // The block diagram makes its own request for a stack panel instead of reusing
                    // the listing's variable.
                    ribbonStackPanel = IoC.TryGetInstance<IRibbonStackPanel>();
                    var blockDiagram = IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>();
                    if (blockDiagram is System.Windows.UIElement)
                    {
                        blockDiagram.InitialiseAsBlockDiagram(this.Device, null);
                        blockDiagram.MinWidth = 80;
                        if (blockDiagram.HasItems)
                        {
                            ribbonStackPanel.Children.Add(blockDiagram as System.Windows.UIElement);
                            ribbonItems.Add(ribbonStackPanel);
                        }
                    }

                    this.ListingAndDiagrams = ribbonItems;
                }
            }
        }

        /// <summary>
        /// Sets the dashboard host.
        /// </summary>
        public IDashboardHost Host { private get; set; }

        /// <summary>
        /// Gets the Device.
        /// </summary>
        public IDevice Device { get; private set; }

        private ICommandManager CommandManager { get; } = IoC.GetInstance<ICommandManager>();

        /// <summary>
        /// Returns the device control commands first, then ExportStartupListCommand and
        /// OpenEsiFolderCommand, each only when it is available for this view model and device.
        /// </summary>
        private IEnumerable<ICommand> GetDeviceCommands()
        {
            var commands = new List<ICommand>();
            // only add the commands currently supported by the toolbar to avoid having disabled buttons around
            var commandNames = new List<string> { "DefaultOptionCommand", "ResetDeviceCommand", "DeployFPGAFirmwareCommand" };

            // Names compare case-insensitively. Each command is checked against a fresh
            // CommandContext that carries this view model and the device.
            var availableDeviceCommands = CommandManager.GetAvailableCommands(typeof(DeviceControlCommand))
                .Where(cmd => commandNames.Contains(cmd.Name, StringComparer.InvariantCultureIgnoreCase)
                && cmd.IsAvailable(new CommandContext(this, this.Device)));

            commands.AddRange(availableDeviceCommands);

            commandNames = new List<string>() { "ExportStartupListCommand", "OpenEsiFolderCommand" };

            // These two are looked up one by one by name rather than by command type.
            foreach (string name in commandNames)
            {
                var opeEsiFolderCommand = CommandManager.GetCommandByName(name);

                if (opeEsiFolderCommand.IsAvailable(new CommandContext(this, this.Device)))
                {
                    commands.Add(opeEsiFolderCommand);
                }
            }

            return commands;
        }
    }
}
