using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Ribbon.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Devices;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI.Ribbon;
using FenveZa.Virgo.Views.GT8.SharedHomepage.ViewModels;

namespace FenveZa.Virgo.Views.GT8.ProjectHomepage.ViewModels
{
    [ExportDashboardDeviceView("Project", DeviceType.Gt8)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SupportedDevice(DeviceType.Gt8, 8, 9, 33)]
    public class ElevatorHomepageViewModel : HomepageViewModel
    {
        #region Fields
        protected const double SplitButtonWidth = 80;

        /// <summary>
        /// Firmware versions at or above this value count as V2 and get the user-program buttons;
        /// anything lower counts as V1.
        /// </summary>
        private const int MinV2FWVersion = 3560000;

        /// <summary>
        /// The command manager we use to locate and launch commands.
        /// </summary>
        private ICommandManager _commandManager;

        /// <summary>
        /// The view manager we use to locate and launch views.
        /// </summary>
        private IViewManager _viewManager;

        /// <summary>
        /// The ribbon item factory we use to locate and create ribbon items.
        /// </summary>
        private IRibbonItemFactory _ribbonItemFactory;

        /// <summary>
        /// Stores the ribbon items defining the buttons in the Project.DeviceGroup 
        /// </summary>
        private IEnumerable<IRibbonItem> _driveGroup;

        /// <summary>
        /// Stores the ribbon items defining the buttons in the Project.MachineGroup 
        /// </summary>
        private IEnumerable<IRibbonItem> _machineGroup;

        /// <summary>
        /// Stores the ribbon items defining the buttons in the Project.ProfileTuningGroup 
        /// </summary>
        private IEnumerable<IRibbonItem> _profileTuningGroup;

        /// <summary>
        /// Stores the ribbon items defining the buttons in the Project.DiagnosticsGroup 
        /// </summary>
        private IEnumerable<IRibbonItem> _diagnosticsGroup;

        /// <summary>
        /// Stores the ribbon items defining the buttons in the Project.ParameterGroup 
        /// </summary>
        private IEnumerable<IRibbonItem> _parameterGroup;

        /// <summary>
        /// Stores the ribbon items defining the buttons in the Project.HelpGroup 
        /// </summary>
        private IEnumerable<IRibbonItem> _helpGroup;

        /// <summary>
        /// Indicate if the DriveGroup has any buttons that relate to user-programming
        /// </summary>
        private bool _hasUserProgButtons;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the command manager we use to locate and launch commands.
        /// </summary>
        public ICommandManager CommandManager =>
            _commandManager ?? (_commandManager = IoC.TryGetInstance<ICommandManager>());

        public IViewManager ViewManager => _viewManager ?? (_viewManager = IoC.TryGetInstance<IViewManager>(ViewManagerName));

        public IRibbonItemFactory RibbonItemFactory => _ribbonItemFactory ?? (_ribbonItemFactory = IoC.TryGetInstance<IRibbonItemFactory>());

        public IEnumerable<IRibbonItem> DriveGroup
        {
            get
            {
                // The group is built once and cached; OnOnlineStateChanged clears the cache to
                // force a rebuild after a firmware change.
                if(_driveGroup == null)
                {
                    // Check if the device is V2 based on the firmware version
                    _hasUserProgButtons = false;

                    // Work on a copy so that removing entries never alters the shared
                    // DeviceGroupViewIds array.
                    List<string> viewIdList = new List<string>(DeviceGroupViewIds);

                    // When online the live firmware version wins; offline, the version stored in
                    // the classifier is used instead.
                    var firmwareVersion = Device.OnlineState == OnlineState.Online ? 
                        Device.FirmwareVersion : 
                        Device.Classifier.FirmwareVersion;

                    if (!IsV2FWVersion(firmwareVersion))
                    {
                        // V1 drives cannot have userprog buttons
                        viewIdList.Remove("DeployUserProgramCommand");
                        // Remove returns false when the id is absent, so running this twice or on
                        // a list without these ids is harmless.
                        viewIdList.Remove("DeleteUserProgramCommand");
                    }
                    else
                    {
                        // V2 drive have userprog buttons
                        _hasUserProgButtons = true; 
                    }
                    
                    _driveGroup = GetCommandAndViewItems(viewIdList);
                }
                return _driveGroup;
            }
        }

        public IEnumerable<IRibbonItem> MachineGroup =>
            _machineGroup ?? (_machineGroup = GetCommandAndViewItems(MachineGroupViewIds));

        public IEnumerable<IRibbonItem> ProfileTuningGroup =>
            _profileTuningGroup ?? (_profileTuningGroup = GetCommandAndViewItems(ProfileTuningGroupViewIds));
        
        public IEnumerable<IRibbonItem> DiagnosticsGroup =>
            _diagnosticsGroup ?? (_diagnosticsGroup = GetCommandAndViewItems(DiagnosticGroupViewIds));

        public IEnumerable<IRibbonItem> ParameterGroup =>
            _parameterGroup ?? (_parameterGroup = GetCommandAndViewItems(ParameterGroupViewIds));

        public IEnumerable<IRibbonItem> HelpGroup =>
            _helpGroup ?? (_helpGroup = GetCommandAndViewItems(HelpGroupViewIds));
        #endregion

        #region Event Methods
        /// <summary>
        /// Handle the Online State of the device changing to refresh 
        /// the buttons in the Project.DeviceGroup if there is 
        /// a new firmware version
        /// </summary>
        private void OnOnlineStateChanged(object sender, OnlineState state)
        {
            // If going offline then use o.g DriveGroup
            if (state != OnlineState.Offline) 
            {
                // Check for firmwareVersion change and refresh DriveGroup if so
                if (RequiresDGButtonsRefresh())
                {

                    // Clearing the cache before the change notification makes the next DriveGroup
                    // read rebuild the list with the new firmware.
                    _driveGroup = null;
                    RaisePropertyChanged(nameof(DriveGroup));
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// True when the V1/V2 decision that the current DriveGroup was built on no longer matches
        /// the firmware now reported.
        /// </summary>
        private bool RequiresDGButtonsRefresh()
        {
            if(Device.OnlineState == OnlineState.Online)
            {
                // Online, a refresh is needed only when the live and stored versions fall on
                // different sides of the V2 threshold, for example 3550000 against 3560000.
                return IsV2FWVersion(Device.FirmwareVersion) != //Has FW changed
                    IsV2FWVersion(Device.Classifier.FirmwareVersion);   
            }
            else
            {
                // Offline, compare the stored version against what the cached group was built
                // with, as recorded in _hasUserProgButtons.
                if (_hasUserProgButtons)
                {
                    return !IsV2FWVersion(Device.Classifier.FirmwareVersion);
                }
                else
                {
                    return IsV2FWVersion(Device.Classifier.FirmwareVersion);
                }
            }
       }

        /// <summary>
        /// The bound is inclusive: 3560000 is V2 and 3559999 is V1.
        /// </summary>
        private bool IsV2FWVersion(int fwVersion)
        {
            return fwVersion >= MinV2FWVersion;
        }

        /// <summary>
        /// Method to extract numbers from a string - typically menu numbers
        /// </summary>
        /// <param name="id">
        /// A string containing numbers.
        /// </param>
        /// <returns>
        /// An enumerable of integers that was able to be parsed from the input.
        /// </returns>
        private IEnumerable<int> ExtractMenuNumbers(string id)
        {
            List<int> numbs = new List<int>();

            // A bare listing or diagram id with no menu suffix yields null rather than an empty
            // list.
            if (id == "Virgo.UI.Views.Common.ParameterListings" || id == "Virgo.UI.Views.Common.BlockDiagrams")
            {
                return null;

            }
            else if (id.StartsWith("Virgo.UI.Views.Common.ParameterListings"))
            {
                // Skip the prefix and its separating dot, then split on colons; for example
                // ".0:5:12" gives menus 0, 5 and 12.
                var stringNumbers = id.Substring(("Virgo.UI.Views.Common.ParameterListings".Length + 1)).Split(':');

                foreach (var stringNumber in stringNumbers)
                {
                    try
                    {
                        // Parts that do not parse as integers are dropped silently, so a malformed
                        // suffix gives fewer or no menu numbers.
                        numbs.Add(Convert.ToInt32(stringNumber));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (id.StartsWith("Virgo.UI.Views.Common.BlockDiagrams"))
            {
                var stringNumbers = id.Substring(("Virgo.UI.Views.Common.BlockDiagrams".Length + 1)).Split(':');

                foreach (var stringNumber in stringNumbers)
                {
                    try
                    {
                        numbs.Add(Convert.ToInt32(stringNumber));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // An id with neither prefix yields an empty list.
            return numbs;
        }

        /// <summary>
        /// Builds the ribbon items for the Elevator Ribbon Buttons.
        /// 
        /// This implementation splits out
        /// - PL dialogs
        /// - BD dialogs
        /// - Views
        /// - Commands
        /// </summary>
        /// <param name="groupViewInfoIds">
        /// A list of IDs. These IDs can be ParameterListings or BlockDiagrams IDs holding menu numbers,
        /// for which a SplitButton with a filtered List is created, or commands or ViewInfos.
        /// An ID that matches none of these is skipped.
        /// </param>
        /// <returns>
        /// An enumerable of IRibbonItems. These are stackpanels containing buttons.
        /// </returns>
        private IEnumerable<IRibbonItem> GetCommandAndViewItems(IEnumerable<string> groupViewInfoIds)
        {
            List<IRibbonItem> items = new List<IRibbonItem>();

            // Items keep the order of the ids, and an id that matches nothing adds no item.
            foreach ( string id in groupViewInfoIds)
            {
                bool done = false;
                //
                // PL stackpanels
                //
                if (id.StartsWith("Virgo.UI.Views.Common.ParameterListings"))
                {
                    var menus = ExtractMenuNumbers(id);
                    var ribbonSplitButton = FenveZa.Core.IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>();

                    // The split button is added to the panel only if the container supplied a UI
                    // element.
                    bool canInstantiateMenus = ribbonSplitButton is UIElement;
                    var ribbonStackPanel = FenveZa.Core.IoC.TryGetInstance<IRibbonStackPanel>();

                    if (canInstantiateMenus)
                    {
                        ribbonSplitButton.InitialiseAsParameterListing(Device, menus);
                        ribbonSplitButton.MinWidth = SplitButtonWidth;

                        ribbonStackPanel.Children.Add(ribbonSplitButton as UIElement);
                    }

                    // A panel is added only when its split button has menu entries, so a group
                    // with no matching menus shows no empty button.
                    if(ribbonSplitButton != null && ribbonSplitButton.HasItems)
                    {
                        items.Add(ribbonStackPanel);
                    }
                    // Setting done stops the later view and command searches for this id.
                    done = true;
                }
                //
                // BD stackpanels
                //
                if (!done && id.StartsWith("Virgo.UI.Views.Common.BlockDiagrams"))
                {
                    var menus = ExtractMenuNumbers(id);
                    var ribbonSplitButton = FenveZa.Core.IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>();

                    bool canInstantiateMenus = ribbonSplitButton is UIElement;
                    var ribbonStackPanel = FenveZa.Core.IoC.TryGetInstance<IRibbonStackPanel>();

                    if (canInstantiateMenus)
                    {
                        ribbonSplitButton.InitialiseAsBlockDiagram(Device, menus);
                        ribbonSplitButton.MinWidth = SplitButtonWidth;

                        ribbonStackPanel.Children.Add(ribbonSplitButton as UIElement);
                    }

                    if (ribbonSplitButton != null && ribbonSplitButton.HasItems)
                    {
                        items.Add(ribbonStackPanel);
                    }
                    done = true;
                }
                //
                // All the Views
                //
                if (!done)
                {
                    // Only the first view whose id matches is used; the break stops duplicates
                    // from adding a second button.
                    foreach (IViewInfo vinfo in ViewManager.AvailableViews)
                    {
                        if (vinfo.ViewId == id)
                        {
                            var ribbonStackPanel = IoC.GetInstance<IRibbonStackPanel>();
                            var btn = ViewHelpers.CreateViewButton(vinfo);
                            // The button launches the view through the device, passing the view
                            // info as its parameter.
                            btn.Command = Device.GetViewLaunchCommand();
                            btn.CommandParameter = vinfo;
                            ribbonStackPanel.Children.Add(btn as UIElement);
                            items.Add(ribbonStackPanel);
                            done = true;
                            break;
                        }
                    }
                }
                //
                // All the Commands
                //
                if (!done)
                {
                    // Only the first command whose name matches is used.
                    foreach ( Command c in CommandManager.Commands)
                    {
                        if (c.Name == id)
                        {
                            IRibbonButtonControl btn = null;
                            var ribbonStackPanel = IoC.GetInstance<IRibbonStackPanel>();
                            // Checkable commands get a toggle button whose parameter wraps the
                            // device in a CheckableCommandParameter; others receive the device
                            // directly.
                            if ( c.IsCheckable)
                            {
                                btn = RibbonItemFactory.Create<IRibbonToggleButtonControl>(c);
                                btn.CommandParameter = new CheckableCommandParameter { Tag = Device };
                            }
                            else
                            {
                                btn = RibbonItemFactory.Create<IRibbonButtonControl>(c);
                                btn.CommandParameter = Device;
                            }
                            btn.Margin = new Margin(5);
                            ribbonStackPanel.Children.Add(btn as UIElement);
                            items.Add(ribbonStackPanel);
                            done = true;
                            break;
                        }
                    }
                }
            }
            return items;
        }
        #endregion

        #region Overrides
        protected override string ViewManagerName => "Virgo.Activity.Project.ViewManager";

        protected override string ViewInfoFinderName => "Virgo.Views.GT8.ProjectHomepage.ViewInfoFinder";

        protected override string CommandFinderName => "Virgo.Views.GT8.ProjectHomepage.CommandFinder";

        /// <summary>
        /// The handler is attached after base initialisation so that Device is set when it is used.
        /// </summary>
        public override void Initialise(IDevice device)
        {
            base.Initialise(device);
            Device.OnlineStateChanged += OnOnlineStateChanged;
        }

        /// <summary>
        /// The handler is detached first so that a late online-state change cannot rebuild
        /// DriveGroup on a closed view.
        /// </summary>
        public override void OnViewClosed()
        {
            Device.OnlineStateChanged -= OnOnlineStateChanged;
            ListDispose(_driveGroup);
            ListDispose(_diagnosticsGroup);
            ListDispose(_helpGroup);
            ListDispose(_machineGroup);
            ListDispose(_parameterGroup);
            ListDispose(_profileTuningGroup);

            // Clearing the caches and services makes every group and service resolve again if the
            // view model is used once more.
            _profileTuningGroup = null;
            _parameterGroup = null;
            _diagnosticsGroup = null;
            _machineGroup = null;
            _helpGroup = null;
            _driveGroup = null;

            _viewManager = null;
            _commandManager = null;
            _ribbonItemFactory = null;

            // The base close runs last, after this class has released its own items.
            base.OnViewClosed();
        }
        #endregion

        #region IDs Per group (ViewModel Separations)
        /// <summary>
        /// The view and command ids that make up the "Project.DeviceGroup"
        /// </summary>
        protected readonly ICollection<string> DeviceGroupViewIds = new[]
        {
            "Project.ToggleOnlineDriveCommand",
            "ChangeDriveConnectionSettingsCommand",
            "ChangeDeviceModeCommand",
            "ChangeDriveModelCommand",
            "RenameDriveCommand",
            "ResetDeviceCommand",
            "FirmwareTransferCommand",
            "KeypadLanguageProgrammerCommand",

            "DeployUserProgramCommand",
            "DeleteUserProgramCommand",

            "Virgo.UI.Views.GT8.InputOutput",
            "Virgo.UI.Views.Common.ParameterListings.0:5:12",
            "Virgo.UI.Views.Common.BlockDiagrams.0:5:12"
        };

        /// <summary>
        /// The view and command ids that make up the "Project.MachineGroup"
        /// </summary>
        protected readonly ICollection<string> MachineGroupViewIds = new[]
        {
            "Virgo.UI.Views.GT8.MotorSetup",
            "Virgo.UI.Views.Elevator.Feedback",
            "Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup",
            "Virgo.UI.Views.GT8.Autotune",
            "Virgo.UI.Views.GT8.ElevatorMachine",
            "Virgo.UI.Views.Common.ParameterListings.1:2:3:4",
            "Virgo.UI.Views.Common.BlockDiagrams.1:2:3:4"
        };

        /// <summary>
        /// The view and command ids that make up the "Project.ProfileTuningGroup"
        /// </summary>
        protected readonly ICollection<string> ProfileTuningGroupViewIds = new[]
        {
            "Virgo.UI.Views.GT8.ElevatorProfile",
            "Virgo.UI.Views.GT8.ElevatorTuning",
            "Virgo.UI.Views.Common.ParameterListings.6:7:8",
            "Virgo.UI.Views.Common.BlockDiagrams.6:7:8"

        };

        /// <summary>
        /// The view and command ids that make up the "Project.DiagnosticsGroup"
        /// </summary>
        protected readonly ICollection<string> DiagnosticGroupViewIds = new[]
        {
            "Virgo.UI.Views.GT8.DestinationConflicts",
            "Virgo.UI.Views.GT8.TripLogView",
            "Virgo.UI.Views.Elevator.Scope",
            "Virgo.UI.Views.Common.ParameterListings.9:11",
            "Virgo.UI.Views.Common.BlockDiagrams.9:11"

        };

        /// <summary>
        /// The view and command ids that make up the "Project.ParameterGroup"
        /// </summary>
        protected readonly ICollection<string> ParameterGroupViewIds = new[]
        {
            "Views.Compare.CompareDriveWithDefaults",
            "Views.Compare.CompareDriveWithFile",
            "UploadValuesToProjectDriveCommand",
            "DownloadProjectValuesToDriveCommand",
            "Features.Filestore.NewParameterFile",
            "Project.Drives.LoadFileValuesIntoProjectDrive",
            "TransferPhysicalDriveToFileCommand",
            "TransferFileToPhysicalDriveCommand",
            "DefaultDriveCommand",
            "NVRamSaveCommand",
            "SetClockCommand",
            "Virgo.UI.Views.Common.ParameterListings.13",
            "Virgo.UI.Views.Common.BlockDiagrams.13"
        };

        /// <summary>
        /// The view and command ids that make up the "Project.HelpGroup"
        /// </summary>
        protected readonly ICollection<string> HelpGroupViewIds = new[]
        {
            "Virgo.UI.Views.GT8.DriveHelpView"
        };
        #endregion

            }
}
