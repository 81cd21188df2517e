using QuaneniaSoftware.Windows.Controls.Ribbon.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.UI.Ribbon;
using FenveZa.Virgo.Views.GT8.ProjectHomepage.Strings;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace FenveZa.Virgo.Views.GT8.ProjectHomepage.ViewModels
{
    /// <summary>
    /// Implementing homepage ViewModel, used exclusively from Project Activity.
    ///
    /// The View is defined in the type specified, String will be resolved automatically, to define a new view type use 'Data Templating' as detailed here:
    /// http://stackoverflow.com/a/3206362
    /// Export this ViewModel as gets instantiated by the GUI IoC.
    /// the PartCreationPolicy policy allows new instances to be created every time, this is necessary for this type.
    /// </summary>
    [ExportDashboardDeviceView("Project", DeviceType.Drive)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SupportedDevice(ProductFamily.Unidrive, 23, 10)]
    public class QuickSetupHomepageViewModel : SharedHomepage.ViewModels.HomepageViewModel
    {
        #region Fields
        /// <summary>
        /// Setup group buttons width
        /// </summary>
        protected const double SplitButtonWidth = 80;
        /// <summary>
        /// These fields are lazy caches. They are filled on first use and reset in OnViewClosed.
        /// </summary>
        private ICommandManager _commandManager;
        private IViewManager _viewManager;
        private IRibbonItemFactory _ribbonItemFactory;
        private IEnumerable<IRibbonItem> _setupCommands;
        private IEnumerable<IRibbonItem> _diagnosticCommands;
        private IEnumerable<IRibbonItem> _parameterCommands;
        private IEnumerable<IRibbonItem> _driveCommands;
        private bool _hasUserProgButtons;

        /// <summary>
        /// View infos include specific views which do not require addition commands
        /// </summary>
        Dictionary<int, ICollection<string>> SetupGroupViewIdsByProduct = new Dictionary<int, ICollection<string>>
        {
            { 23, new[] {"495E437A-7649-4E8D-BB9B-9E479E8B607A", "OpenDriveManualURLCommand"} },
            { 10, new[] {"FAC3B34A-026A-4562-A191-828366A884F8", "OpenDriveManualURLCommand"} }
        };

        /// <summary>
        /// The order of these ids is the order of the buttons in the group.
        /// </summary>
        protected readonly ICollection<string> DiagnosticGroupViewIds = new[]
        {
            "Virgo.UI.Views.Common.ParameterListings",
            "Virgo.UI.Views.GT8.DriveHelpView",
            "Virgo.UI.Views.Common.BlockDiagrams",
            "Virgo.UI.Views.GT8.TripLogView",
            "ResetDeviceCommand",
            "Virgo.UI.Views.GT8.DestinationConflicts"
        };

        /// <summary>
        /// The last two entries are removed when the firmware has no V2 user program support.
        /// </summary>
        protected readonly ICollection<string> DriveGroupViewIds = new[]
        {
            "Project.ToggleOnlineDriveCommand",
            "ChangeDriveConnectionSettingsCommand",
            "FirmwareTransferCommand",
            "ConfigurationGroup",
            "SetClockCommand",
            "ChangeDeviceModeCommand",
            "ChangeDriveModelCommand",
            "KeypadLanguageProgrammerCommand",
            "SPSmartCardMigrationCommand",
            "DeployUserProgramCommand",
            "DeleteUserProgramCommand"
        };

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
        #endregion Fields

        #region Properties
        public ICommandManager CommandManager
        {
            get
            {
                // TryGetInstance may return null; nothing is cached in that case, so the lookup is
                // retried on every access until it succeeds.
                return _commandManager ?? ( _commandManager = IoC.TryGetInstance<ICommandManager>() );
            }
        }

        /// <summary>
        /// Property to get the ViewManager instance
        /// </summary>
        public IViewManager ViewManager
        {
            get
            {
                // Will retry each time until use it the first time successfully
                return _viewManager ?? ( _viewManager = IoC.TryGetInstance<IViewManager>( ViewManagerName ) );
            }
        }

        public IRibbonItemFactory RibbonItemFactory
        {
            get
            {
                // Will retry each time until use it the first time successfully
                return _ribbonItemFactory ?? ( _ribbonItemFactory = IoC.TryGetInstance<IRibbonItemFactory>() );
            }
        }

        /// <summary>
        /// Property to get the list of Setup ribbon buttons.
        /// </summary>
        public IEnumerable<IRibbonItem> SetupGroup
        {
            get
            {
                if ( _setupCommands != null )
                {
                    return _setupCommands;
                }

                // Resolve our list of Setup buttons
                var buttons = SetupGroupViewIdsByProduct.FirstOrDefault( p => Products.IsOneOf( base.Device.Classifier, p.Key ) );
                // FirstOrDefault returns a default pair when no product key matches, and its Value
                // is then null. In that case this call throws rather than returning null.
                if ( !buttons.Value.Any() )
                {
                    return null;
                }

                // Only reached when the cache is empty, so this assignment always runs and the
                // value is cached for later reads.
                return _setupCommands ?? ( _setupCommands = GetCommandAndViewItems( buttons.Value ) );
            }
        }

        /// <summary>
        /// Property to get the list of Diagnostic ribbon buttons
        /// </summary>
        public IEnumerable<IRibbonItem> DiagnosticGroup
        {
            get
            {
                return _diagnosticCommands ?? ( _diagnosticCommands = GetCommandAndViewItems( DiagnosticGroupViewIds ) );
            }
        }

        /// <summary>
        /// Property to get the list of Parameter ribbon buttons
        /// </summary>
        public IEnumerable<IRibbonItem> ParameterGroup
        {
            get
            {
                return _parameterCommands ?? ( _parameterCommands = GetCommandAndViewItems( ParameterGroupViewIds ) );
            }
        }

        /// <summary>
        /// Property to get the list of Drive ribbon buttons
        /// </summary>
        public IEnumerable<IRibbonItem> DriveGroup
        {
            get
            {
                if(_driveCommands != null)
                {
                    return _driveCommands;
                }

                // Resolve our list of Drive ribbon buttons
                _hasUserProgButtons = false;
                var commandList = new List<string>(DriveGroupViewIds);
                // An online drive reports its real firmware. Offline, only the classifier's
                // version is available, so the two states can produce different button sets.
                var fwVersion = base.Device.OnlineState == OnlineState.Online
                    ? base.Device.FirmwareVersion
                    : base.Device.Classifier.FirmwareVersion;
                if ( !IsV2FWVersion(fwVersion) )
                {
                    commandList.Remove( "DeployUserProgramCommand" );
                    commandList.Remove( "DeleteUserProgramCommand" );
                }
                else
                {
                    _hasUserProgButtons = true;
                }

                _driveCommands = GetCommandAndViewItems( commandList );

                return _driveCommands;
            }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Fires when the online state of a device changes
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="state">Online state</param>
        private void OnOnlineStateChanged( object sender, OnlineState state )
        {
            // When the device state changes to anything other than unknown
            // and the drive group buttons need refreshing
            if ( state != OnlineState.Unknown && RequiresDGButtonsRefresh() )
            {
                // Invalidate the drive group property so it can be refreshed next time it is accessed
                _driveCommands = null;
                // The cache was cleared just above, so the view's next read of DriveGroup rebuilds
                // the list for the new state. Note that the old items are not passed to
                // ListDispose here.
                RaisePropertyChanged( nameof( DriveGroup ) );
            }
        }

        private bool RequiresDGButtonsRefresh()
        {
            if (base.Device.OnlineState == OnlineState.Online)
            {
                // While online, the buttons were built from the device's own firmware version. A
                // refresh is needed only when the device's version and the classifier's version
                // disagree about V2 support, because that is when the offline and online button
                // sets differ.
                return IsV2FWVersion( base.Device.FirmwareVersion ) ==
                    !IsV2FWVersion( base.Device.Classifier.FirmwareVersion );
            }

            // While offline, the buttons come from the classifier's version. A rebuild is needed
            // only when the user program buttons currently shown do not match what that version
            // allows.
            return _hasUserProgButtons ? 
                !IsV2FWVersion( base.Device.Classifier.FirmwareVersion  )
                : IsV2FWVersion( base.Device.Classifier.FirmwareVersion );
        }

        /// <summary>
        /// The V2 FW is at least is 01.54.00.000 and older V4.00.00.000.
        /// For the other supported product the minimum V2 FW version is 01.57.00.000
        /// </summary>
        private bool IsV2FWVersion( int fwVersion )
        {
            if (Products.IsOneOf(Device.Classifier, 23))
            {
                return fwVersion >= 1540000 && fwVersion < 4000000;
            }
            // Product 10 has no upper bound. Any other classifier never counts as V2, so its drive
            // group never shows the user program buttons.
            return Products.IsOneOf(Device.Classifier, 10) && fwVersion >= 1570000;
        }
        #endregion Protected methods

        #region Protected Methods

        /// <summary>
        /// Extracts integer values from ViewID i.e: 'Virgo.UI.Views.Common.BlockDiagrams:18:128:139' becomes an IEnumerable list containing { 18, 128, 139 }
        /// </summary>
        /// <param name="id">The string to extract integers from</param>
        /// <returns>An IEnumerable list containing the extracted numbers</returns>
        private IEnumerable< int > ExtractMenuNumbers( string id )
        {
            var values = new List< int >();

            // No numbers in string Or numbers can not be Extracted return no numbers
            if ( id == "Virgo.UI.Views.Common.ParameterListings" || id == "Virgo.UI.Views.Common.BlockDiagrams" )
            {
                return null;
            }

            // there is more than one diagram to view, mutliple menu numbers added to string eg: Virgo.UI.Views.Common.BlockDiagrams:21:41:42
            if ( id.StartsWith( "Virgo.UI.Views.Common.BlockDiagrams" ) )
            {
                // Skips the id and the ':' that follows it. For
                // "Virgo.UI.Views.Common.BlockDiagrams:18:128:139" this yields "18", "128" and
                // "139".
                var ids = id.Substring( "Virgo.UI.Views.Common.BlockDiagrams".Length + 1 ).Split( ':' );
                foreach ( var idString in ids )
                {
                    try
                    {
                        // A failed conversion is swallowed, so "21:x:42" gives { 21, 42 }. An
                        // empty segment converts to 0, because Convert.ToInt32 maps a null or
                        // empty string to zero.
                        values.Add( Convert.ToInt32( idString ) );
                    }
                    catch ( Exception )
                    {
                        // Values that are not numbers are skipped
                    }
                }
            }
            // Ids with other prefixes fall through to here and return an empty list, not null.
            return values;
        }

        /// <summary>
        /// Builds one stack panel per id, keeping the order of the input. Each id is matched in
        /// turn: parameter listings, block diagrams, available views, named commands, and finally
        /// "ConfigurationGroup". The first match wins, and ids that match nothing are silently
        /// dropped.
        /// </summary>
        private IEnumerable<IRibbonItem> GetCommandAndViewItems( IEnumerable<string> groupViewInfoIds )
        {
            var returnList = new List<IRibbonItem>();

            foreach ( var viewInfoId in groupViewInfoIds )
            {
                // Need a tidy way of handling parameter listings which have a view id of Virgo.UI.Views.Common.ParameterListings.0
                var searchFound = false;
                if ( viewInfoId.StartsWith( "Virgo.UI.Views.Common.ParameterListings" ) )
                {
                    var menuNumbers = ExtractMenuNumbers( viewInfoId );

                    var menuSplit = IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>();

                    var panel = IoC.TryGetInstance<IRibbonStackPanel>();

                    if ( menuSplit is UIElement )
                    {
                        menuSplit.InitialiseAsParameterListing( base.Device, menuNumbers );
                        menuSplit.MinWidth = SplitButtonWidth;
                        panel.Children.Add( menuSplit as UIElement );
                    }

                    // A missing split button, or one with no menu items, is left out so that no
                    // empty button appears.
                    if ( menuSplit != null && menuSplit.HasItems )
                    {
                        returnList.Add( panel );
                    }

                    searchFound = true;
                }
                if (!searchFound && viewInfoId.StartsWith("Virgo.UI.Views.Common.BlockDiagrams") )
                {
                    var menuNumbers = ExtractMenuNumbers( viewInfoId );

                    var menuSplit = IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>();

                    var panel = IoC.TryGetInstance<IRibbonStackPanel>();
                    if ( menuSplit is UIElement )
                    {
                        menuSplit.InitialiseAsBlockDiagram( base.Device, menuNumbers );
                        menuSplit.MinWidth = SplitButtonWidth;
                        panel.Children.Add( menuSplit as UIElement );
                    }

                    // Same rule as for parameter listings: an empty block diagram button is not
                    // added.
                    if ( menuSplit != null && menuSplit.HasItems )
                    {
                        returnList.Add( panel );
                    }

                    searchFound = true;
                }
                if ( !searchFound )
                {
                    // ViewId must equal the whole id. Suffixed forms such as ":18" only work in
                    // the two branches above.
                    foreach ( IViewInfo viewInfo in ViewManager.AvailableViews )
                    {
                        if ( viewInfo.ViewId == viewInfoId )
                        {
                            // This uses GetInstance, not TryGetInstance, so the panel must be
                            // registered in the container.
                            var panel = IoC.GetInstance<IRibbonStackPanel>();
                            var viewButton = FenveZa.Services.UI.Views.ViewHelpers.CreateViewButton( viewInfo );

                            // assign a command that will work with the GUI service  
                            viewButton.Command = base.Device.GetViewLaunchCommand();

                            // add the button's command parameter as the viewinfo, this is not just a tag.
                            viewButton.CommandParameter = viewInfo;

                            panel.Children.Add( viewButton as UIElement );
                            returnList.Add( panel );

                            searchFound = true;
                            break;
                        }
                    }
                }

                // As above commands
                if ( !searchFound )
                {
                    foreach ( Command command in CommandManager.Commands )
                    {
                        // Command names take priority over "ConfigurationGroup", so a command with
                        // that name would replace the split button.
                        if ( command.Name == viewInfoId )
                        {
                            IRibbonButtonControl controlBase = null;
                            var panel = IoC.GetInstance<IRibbonStackPanel>();

                            // Create a ribbon button control
                            if ( command.IsCheckable )
                            {
                                // A checkable command gets a toggle button. Its parameter wraps
                                // the device in a CheckableCommandParameter, whereas plain buttons
                                // receive the device directly.
                                controlBase = RibbonItemFactory.Create<IRibbonToggleButtonControl>( command );

                                // add the button's command parameter to show that it is checkable and the device.
                                controlBase.CommandParameter = new CheckableCommandParameter()
                                {
                                    Tag = this.Device
                                };
                            }
                            else
                            {
                                controlBase = RibbonItemFactory.Create<IRibbonButtonControl>( command );

                                // add the button's command parameter to show the device
                                controlBase.CommandParameter = Device;
                            }

                            // set the margin
                            controlBase.Margin = new FenveZa.ActivityShell.UI.Ribbon.Margin( 5 );
                            panel.Children.Add( controlBase as UIElement );
                            returnList.Add( panel );

                            searchFound = true;
                            break;
                        }
                    }
                }

                // As above commands but with a different split button type for configuration group
                if (!searchFound && viewInfoId == "ConfigurationGroup" )
                {
                    var panel = IoC.GetInstance< IRibbonStackPanel >();
                    var setupSplit = IoC.TryGetInstance<IRibbonDeviceViewSplitButton>();
                    if ( setupSplit is UIElement )
                    {
                        // This split button lists the device views under "Root.SetupTools". It is
                        // added only when the container supplies a UIElement implementation.
                        setupSplit.Initialise( Device as IDrive, new[] { "Root.SetupTools" }, SR.SetupSplitButton_Title );
                        setupSplit.ImageSourceLarge = new BitmapImage( PackUriHelper.CreateAssemblyRelativeUri( "Images/SetupTools.png" ) );
                        setupSplit.MinWidth = SplitButtonWidth;
                        panel.Children.Add( setupSplit as UIElement );

                        returnList.Add( panel );
                        searchFound = true;
                    }
                }
            }

            // The list can be empty, but it is never null.
            return returnList;
        }
        #endregion Protected methods

        #region Constructor and Deconstructor

        /// <summary>
        /// This name is passed to TryGetInstance by the ViewManager property, so it must match an
        /// export name in the container.
        /// </summary>
        protected override string ViewManagerName
        {
            get { return "Virgo.Activity.Project.ViewManager"; }
        }

        protected override string ViewInfoFinderName
        {
            get { return "Virgo.Views.GT8.ProjectHomepage.ViewInfoFinder"; }
        }

        protected override string CommandFinderName
        {
            get { return "Virgo.Views.GT8.ProjectHomepage.CommandFinder"; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public QuickSetupHomepageViewModel()
        {
        }

        #endregion Constructor and Deconstructor

        #region Wire up and clean up

        /// <summary>
        /// The base class must run first, because it sets Device, which is used below.
        /// </summary>
        public override void Initialise( IDevice device )
        {
            base.Initialise( device );

            // Add an event to the online state changed event for a device
            Device.OnlineStateChanged += OnOnlineStateChanged;
        }

        /// <summary>
        /// Unsubscribing first stops a late online-state event from rebuilding the drive group
        /// after disposal.
        /// </summary>
        public override void OnViewClosed()
        {
            // Remove the event from the device of the online state changed event
            Device.OnlineStateChanged -= OnOnlineStateChanged;

            // Dispose of all our commands
            ListDispose( _diagnosticCommands );
            // The cached lists are disposed before they are cleared, and each getter lazily
            // rebuilds its list if it is read again.
            ListDispose( _driveCommands );
            ListDispose( _parameterCommands );
            ListDispose( _setupCommands );
            _driveCommands = null;
            _parameterCommands = null;
            _setupCommands = null;
            _diagnosticCommands = null;
            // The lookup services are cleared too, so a later access resolves them again from the
            // container.
            _viewManager = null;
            _ribbonItemFactory = null;
            _commandManager = null;

            // Call the base class of the model
            base.OnViewClosed();
        }
        #endregion  Wire up and clean up
    }
}
