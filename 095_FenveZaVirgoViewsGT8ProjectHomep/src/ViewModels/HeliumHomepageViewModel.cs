using QuaneniaSoftware.Windows.Controls.Ribbon.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI.Ribbon;
using FenveZa.Virgo.Views.GT8.SharedHomepage.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Windows;
using System.Windows.Media.Imaging;

namespace FenveZa.Virgo.Views.GT8.ProjectHomepage.ViewModels
{
    using Strings = FenveZa.Virgo.Views.GT8.ProjectHomepage.Strings;

    /// <summary>
    /// View Model for the Helium Homepage.
    /// </summary>
    [ExportDashboardDeviceView("Project", DeviceType.Undefined)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SupportedDevice(DeviceType.Helium, new int[] { 513, 514, 515 })]
    class HeliumHomepageViewModel : HomepageViewModel
    {
        /// <summary>
        /// Stores the width of the ribbon <see cref="IRibbonFilteredMenuSplitButton"/>. Default minimum size is not wide enough to fit text label.
        /// </summary>
        protected const double SplitButtonWidth = 80;

        /// <summary>
        /// Few links described as setup tools needs to be grouped in a ribbon group.
        /// These are the unique views id to be added under Setup Dnvironment for <see cref="IRibbonStackPanel"/>.
        /// </summary>
        protected readonly ICollection<string> SetupGroupViewIds = new[] 
            {
                HeliumGuidedSetupViewId,
                "OpenDriveManualURLCommand"
            };

        /// <summary>
        /// Few links described as Diagnostics tools need to be grouped in a ribbon group.
        /// These are the unique views id to be added under Diagnostic for <see cref="IRibbonStackPanel"/>.
        /// </summary>
        protected readonly ICollection<string> DiagnosticGroupViewIds = new[]
            {
                "Virgo.UI.Views.Common.ParameterListings",
                "Virgo.UI.Views.GT8.DriveHelpView",
                "Virgo.UI.Views.Common.BlockDiagrams",
                "Virgo.UI.Views.GT8.TripLogView",
                "ResetDeviceCommand",
            };

        /// <summary>
        /// Few links described as Drive Tools need to be grouped in a ribbon group.
        /// These are the unique views id to be added under Drive for <see cref="IRibbonStackPanel"/>.
        /// </summary>
        protected readonly ICollection<string> DriveGroupViewIds = new[]
            {
                "Project.ToggleOnlineDriveCommand",
                "ChangeDriveConnectionSettingsCommand",
                "FirmwareTransferCommand",
                "ConfigurationGroup", 
                "ChangeDriveModelCommand"
            };

        /// <summary>
        /// Few links described as Parameter Tools need to be grouped in a ribbon group.
        /// These are the unique views id to be added under Parameter for <see cref="IRibbonStackPanel"/>.
        /// </summary>
        protected readonly ICollection<string> ParameterGroupViewIds = new[]
            {
                "DefaultDriveCommand",
                "UploadValuesToProjectDriveCommand",
                "DownloadProjectValuesToDriveCommand",
                "TransferPhysicalDriveToFileCommand",
                "TransferFileToPhysicalDriveCommand",
                "Features.Filestore.NewParameterFile",
                "Project.Drives.LoadFileValuesIntoProjectDrive",
                "Views.Compare.CompareDriveWithFile",
                "Views.Compare.CompareDriveWithDefaults"
            };


        /// <summary>
        /// Guid for Helium guided setup viewId.
        /// </summary>
        private const string HeliumGuidedSetupViewId = "EFDD6CC6-D12A-41B9-AAD6-97CACBA172B9";

        /// <summary>
        /// Stores the command manager.
        /// </summary>
        private ICommandManager _commandManager;

        /// <summary>
        /// Stores the view manager in case the view is reopened.
        /// </summary>
        private IViewManager _viewManager;

        /// <summary>
        /// Stores the ribbon item factory.
        /// </summary>
        private IRibbonItemFactory _ribbonItemFactory;

        /// <summary>
        /// Stores the setup commands.
        /// </summary>
        private IEnumerable<IRibbonItem> _setupCommands;

        /// <summary>
        /// Stores the diagnositc commands.
        /// </summary>
        private IEnumerable<IRibbonItem> _diagnosticCommands;

        /// <summary>
        /// Stores the parameter commands.
        /// </summary>
        private IEnumerable<IRibbonItem> _parameterCommands;

        /// <summary>
        /// Stores the drive commands.
        /// </summary>
        private IEnumerable<IRibbonItem> _driveCommands;

        /// <summary>
        /// Gets the command manager.
        /// </summary>
        public ICommandManager CommandManager
        {
            get
            {
                // This is resolved lazily and cached. It is cleared on close so that a reopened
                // view resolves it again.
                return _commandManager ?? (_commandManager = IoC.TryGetInstance<ICommandManager>());
            }
        }

        /// <summary>
        /// Gets the current view manager.
        /// </summary>
        public IViewManager ViewManager
        {
            get
            {
                // This is resolved by the ViewManagerName contract, and the derived page can
                // replace that name.
                return _viewManager ?? (_viewManager = IoC.TryGetInstance<IViewManager>(ViewManagerName));
            }
        }

        /// <summary>
        /// Gets the currently managed ribbon item factory.
        /// </summary>
        public IRibbonItemFactory RibbonItemFactory
        {
            get
            {
                return _ribbonItemFactory ?? (_ribbonItemFactory = IoC.TryGetInstance<IRibbonItemFactory>());
            }
        }

        /// <summary>
        /// Gets the setup commands.
        /// </summary>
        public IEnumerable<IRibbonItem> SetupGroup
        {
            get
            {
                // The group is built once on first read and then cached until the view closes.
                // Later changes to the available views or commands are not reflected until then.
                return _setupCommands ?? (_setupCommands = GetCommandAndViewItems(SetupGroupViewIds));
            }
        }

        /// <summary>
        /// Gets the diagnositc commands.
        /// </summary>
        public IEnumerable<IRibbonItem> DiagnosticGroup
        {
            get
            {
                return _diagnosticCommands ?? (_diagnosticCommands = GetCommandAndViewItems(DiagnosticGroupViewIds));
            }
        }

        /// <summary>
        /// Gets the parameter commands.
        /// </summary>
        public IEnumerable<IRibbonItem> ParameterGroup
        {
            get
            {
                return _parameterCommands ?? (_parameterCommands = GetCommandAndViewItems(ParameterGroupViewIds));
            }
        }

        /// <summary>
        /// Gets the drive commands.
        /// </summary>
        public IEnumerable<IRibbonItem> DriveGroup
        {
            get
            {
                return _driveCommands ?? (_driveCommands = GetCommandAndViewItems(DriveGroupViewIds));
            }
        }

        /// <summary>
        /// Extracts from the tag menu numbers.
        /// </summary>
        /// <param name="id">Tag to read menu numbers from.</param>
        /// <returns>Sequence of menu numbers.</returns>
        private IEnumerable<int> ExtractMenuNumbers(string id)
        {
            var Result = new List<int>();
            // The plain ids carry no menu filter. Null, rather than an empty list, is passed on to
            // the split button for these ids.
            if ((id == "Virgo.UI.Views.Common.ParameterListings") || (id == "Virgo.UI.Views.Common.BlockDiagrams"))
            {
                return null;
            }

            // Only ids that extend the block-diagram id are parsed, as the base id followed by one
            // separator character and then colon-separated menu numbers. A parameter-listing id
            // that carries numbers still yields an empty list here.
            if (id.StartsWith("Virgo.UI.Views.Common.BlockDiagrams"))
            {
                // For "Virgo.UI.Views.Common.BlockDiagrams:3:7" the text after the id and its
                // separator is "3:7", which gives the menu numbers 3 and 7.
                var parts = id.Substring("Virgo.UI.Views.Common.BlockDiagrams".Length + 1).Split(':');
                foreach (var part in parts)
                {
                    // A part that is not a whole number is skipped, so "1:x:4" yields 1 and 4
                    // instead of failing the whole group.
                    try
                    {
                        Result.Add(Convert.ToInt32(part));
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Gets the commands and view items.
        /// </summary>
        /// <param name="groupViewInfoIds">A collection of viewinfo/command ids which can be used to find and return view and commands from the ribbon manager.</param>
        private IEnumerable<IRibbonItem> GetCommandAndViewItems(IEnumerable<string> groupViewInfoIds)
        {
            var items = new List<IRibbonItem>();

            // Each id yields at most one stack panel, added in the order of the id list. Ids that
            // match nothing add nothing.
            foreach (var groupViewInfoId in groupViewInfoIds)
            {
                var isFound = false;
                // Matching is by prefix, so any id that starts with the listing id is handled
                // here, and it never reaches the view or command lookups below.
                if (groupViewInfoId.StartsWith("Virgo.UI.Views.Common.ParameterListings"))
                {
                    IEnumerable<int> menuList;
                    menuList = ExtractMenuNumbers(groupViewInfoId);

                    IRibbonFilteredMenuSplitButton button;
                    IRibbonStackPanel parent;

                    button = IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>();
                    parent = IoC.TryGetInstance<IRibbonStackPanel>();
                    // The button is only initialised when the container returns a UIElement.
                    if (button is UIElement)
                    {
                        button.InitialiseAsParameterListing(this.Device, menuList);
                        button.MinWidth = SplitButtonWidth;
                        parent.Children.Add(button as UIElement);
                    }

                    // The stack panel is added only when the split button ended up with entries,
                    // so a device without listings or diagrams shows no empty button.
                    if (button != null && button.HasItems)
                    {
                        items.Add(parent);
                    }

                    // The id counts as handled even when no button was added, so it is never
                    // looked up again as a view or a command.
                    isFound = true;
                }

                // This uses the same pattern as the parameter listings, but the button is
                // initialised as a block diagram.
                if (!isFound && groupViewInfoId.StartsWith("Virgo.UI.Views.Common.BlockDiagrams"))
                {
                    IEnumerable<int> menuList;
                    menuList = ExtractMenuNumbers(groupViewInfoId);

                    IRibbonFilteredMenuSplitButton button;
                    IRibbonStackPanel parent;

                    button = IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>();
                    parent = IoC.TryGetInstance<IRibbonStackPanel>();
                    if (button is UIElement)
                    {
                        button.InitialiseAsBlockDiagram(this.Device, menuList);
                        button.MinWidth = SplitButtonWidth;
                        parent.Children.Add(button as UIElement);
                    }

                    if (button != null && button.HasItems)
                    {
                        items.Add(parent);
                    }

                    isFound = true;
                }

                if (!isFound)
                {
                    // Views are tried before commands, so an id that names both a view and a
                    // command shows up as the view.
                    foreach (var viewInfo in this.ViewManager.AvailableViews)
                    {
                        if (viewInfo.ViewId == groupViewInfoId)
                        {
                            var parent = IoC.GetInstance<IRibbonStackPanel>();
                            IRibbonButtonControl item = ViewHelpers.CreateViewButton(viewInfo);

                            // Add custom command to handle version number for related device file version
                            item.Command = this.Device.GetViewLaunchCommand();
                            item.CommandParameter = viewInfo;
                            parent.Children.Add(item as UIElement);
                            items.Add(parent);
                            isFound = true;
                            // Only the first view with a matching id is used.
                            break;
                        }
                    }
                }

                // This runs only when no view matched.
                if (!isFound)
                {
                    // The entries of Commands are cast to Command in the loop. An entry of another
                    // type throws an InvalidCastException.
                    foreach (Command command in CommandManager.Commands)
                    {
                        if (command.Name == groupViewInfoId)
                        {
                            IRibbonButtonControl item = null;
                            var parent = IoC.GetInstance<IRibbonStackPanel>();
                            // Checkable commands get a toggle button whose parameter wraps the
                            // device in its Tag. Other commands receive the device directly.
                            if (command.IsCheckable)
                            {
                                item = this.RibbonItemFactory.Create<IRibbonToggleButtonControl>(command);
                                item.CommandParameter = new CheckableCommandParameter { Tag = this.Device };
                            }
                            else
                            {
                                item = this.RibbonItemFactory.Create<IRibbonButtonControl>(command);
                                item.CommandParameter = this.Device;
                            }

                            item.Margin = new Margin(5);
                            parent.Children.Add(item as UIElement);
                            items.Add(parent);
                            isFound = true;
                            break;
                        }
                    }
                }

                // "ConfigurationGroup" matches no view or command and is handled only here.
                // Because this step comes last, a view or command with that name would take its
                // place.
                if (!isFound && groupViewInfoId == "ConfigurationGroup")
                {
                    var parent = IoC.GetInstance<IRibbonStackPanel>();
                    var splitButton = IoC.TryGetInstance<IRibbonDeviceViewSplitButton>();
                    // If the split button cannot be resolved as a UIElement, nothing is added and
                    // the id is silently dropped.
                    if (splitButton is UIElement)
                    {
                        splitButton.Initialise(this.Device as IDrive, new[] { "Root.SetupTools" }, Strings.SR.SetupSplitButton_Title);
                        splitButton.ImageSourceLarge = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("Images/SetupTools.png"));
                        splitButton.MinWidth = SplitButtonWidth;

                        parent.Children.Add(splitButton as UIElement);

                        items.Add(parent);
                        isFound = true;
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Gets the name used to import the view managed.
        /// </summary>
        protected override string ViewManagerName
        {
            get { return "Virgo.Activity.Project.ViewManager"; }
        }

        /// <summary>
        /// Gets the name used to import the view info finder.
        /// </summary>
        protected override string ViewInfoFinderName
        {
            get { return "Virgo.Views.GT8.ProjectHomepage.ViewInfoFinder"; }
        }

        /// <summary>
        /// Gets the name used to import the command finder.
        /// </summary>
        protected override string CommandFinderName
        {
            get { return "Virgo.Views.GT8.ProjectHomepage.CommandFinder"; }
        }

        /// <summary>
        /// Called when the view is closed.
        /// </summary>
        public override void OnViewClosed()
        {
            // The built ribbon items are released before the caches are cleared, so the page holds
            // no live controls after it closes.
            this.ListDispose(_diagnosticCommands);
            this.ListDispose(_driveCommands);
            this.ListDispose(_parameterCommands);
            this.ListDispose(_setupCommands);
            // Nulling the caches makes the group getters and service getters rebuild everything if
            // the view is used again.
            _driveCommands = null;
            _parameterCommands = null;
            _setupCommands = null;
            _diagnosticCommands = null;
            _viewManager = null;
            _ribbonItemFactory = null;
            _commandManager = null;
            // The base cleanup is called last, after this class has released its own items.
            base.OnViewClosed();
        }
    }
}
