namespace FenveZa.Virgo.Views.Common.SharedDashboard.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Media;
    using FenveZa.ActivityShell.Application.Objects;
    using FenveZa.Common.Utils.General;
    using FenveZa.Common.Utils.Weak;
    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Services.Devices.Database;
    using FenveZa.Services.UI.Views;
    using FenveZa.Slots;

    /// <summary>
    /// Hosts one tab for the drive plus one per visible slot, and forwards activation and selection
    /// to whichever tab is selected.
    /// </summary>
    public abstract class DriveDashboardViewModel : DriveViewModelBase, ISelectionProvider, IDelegatingSelectionProvider, IDashboardHost
    {
        #region Constants and Readonly Vars

        /// <summary>
        /// Argument key that stores the selected slot number so the selection survives reopening
        /// the view.
        /// </summary>
        private const string SelectedSlotKey = "SelectedSlot";

        #endregion

        #region Private Properties

        [Import(typeof (ISelectionManager))]
        private ISelectionManager _selectionManager;

        [Import(typeof (IDeviceDatabase))]
        private IDeviceDatabase _deviceDatabase;

        private List<DashboardTabViewModel> _dashboardTabs;
        private WeakEventListener<IDevice, object, PropertyChangedEventArgs> _drivePropertiesHandler;
        private DashboardTabViewModel _selectedDashboardTab;

        #endregion

        #region Constructors and Destructors

        protected DriveDashboardViewModel()
        {
        }

        #endregion

        protected abstract bool IsSlotVisible(IDevice drive, ISlot slot);

        /// <summary>
        ///     Gets the device tabs for the device that was attached to this dash board.
        /// </summary>
        public IEnumerable<DashboardTabViewModel> DashboardTabs
        {
            get { return _dashboardTabs; }
        }

        /// <summary>
        ///     Gets or sets the currently selected device dashboard tab
        /// </summary>
        public virtual DashboardTabViewModel SelectedDashboardTab
        {
            get { return _selectedDashboardTab; }
            set
            {
                // The old tab is deactivated before the field changes and the new one activated
                // after listeners are told, so at most one tab is active at a time.
                if (_selectedDashboardTab != value)
                {
                    // close the old HomepageViewModel
                    var oldTabViewModel = _selectedDashboardTab;
                    if (oldTabViewModel != null)
                    {
                        try
                        {
                            oldTabViewModel.OnViewDeactivated();
                        }
                        catch (System.Exception e)
                        {
                            Logger.Error(e);
                        }
                    }

                    // open the new HomepageViewModel
                    _selectedDashboardTab = value;
                    if (_selectedDashboardTab != null)
                    {
                        // Only a non-null tab is recorded; clearing the selection leaves the last
                        // slot number in the arguments.
                        Arguments[SelectedSlotKey] = _selectedDashboardTab.SlotNumber;
                    }
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, new SelectionChangedArgs(this));
                    }
                    var newTabViewModel = _selectedDashboardTab;
                    if (newTabViewModel != null)
                    {
                        try
                        {
                            newTabViewModel.OnViewActivated();
                        }
                        catch (System.Exception e)
                        {
                            Logger.Error(e);
                        }
                    }

                    RaisePropertyChanged(() => SelectedDashboardTab);
                    // The selection manager is refreshed last so it reads the already-updated
                    // selection and delegating provider.
                    _selectionManager.Refresh(this);
                }
            }
        }

        /// <summary>
        /// Gets an image of the device
        /// </summary>
        public ImageSource DriveImage
        {
            get
            {
                // Any failure fetching the render image yields null, as does a missing database.
                try
                {
                    if (_deviceDatabase != null)
                    {
                        var img = _deviceDatabase.GetImage(ViewDevice, DeviceImageType.Render);
                        return img;
                    }
                }
                catch (System.Exception)
                {
                }
                return null;
            }
        }

        /// <summary>
        ///     The initialiser is called when the associated object is attached to this view model
        /// </summary>
        public override void Initialise()
        {
            base.Initialise();
            // Tabs need the view finder to create their home views, so its absence fails here
            // before any tab is built.
            Requires.NotNull(DashboardViewFinder, "DashboardViewFinder");
            InitialiseDeviceTabs();
       
            // Repeats the change notification because tab selection inside InitialiseDeviceTabs
            // ran before any subscriber to this view model could see it.
            if (SelectedDashboardTab != null)
            {
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, new SelectionChangedArgs(this));
                }
            }

            UpdateTitle();

            var device = base.AssociatedObject as IDevice;
            if (device != null)
            {
                // The weak listener lets the device raise property changes without keeping this
                // view model alive.
                _drivePropertiesHandler = new WeakEventListener<IDevice, object, PropertyChangedEventArgs>(device);
                _drivePropertiesHandler.OnEventAction += OnDrive_PropertyChanged;
                device.PropertyChanged += _drivePropertiesHandler.OnEvent;
            }

            // Refreshes every binding once, since tabs and selection were assigned during
            // initialisation.
            RaiseAllPropertiesChanged();
        }

        protected abstract void UpdateTitle();

        public override void OnViewActivated()
        {
            var viewModel = SelectedDashboardTab;
            if (viewModel != null)
            {
                try
                {
                    viewModel.OnViewActivated();
                }
                catch (System.Exception e)
                {
                    Logger.Error(e);
                }
            }
            // The selected tab is activated before the base view, and deactivated before it on the
            // way out.
            base.OnViewActivated();
        }

        public override void OnViewDeactivated()
        {
            var viewModel = SelectedDashboardTab;
            if (viewModel != null)
            {
                try
                {
                    viewModel.OnViewDeactivated();
                }
                catch (System.Exception e)
                {
                    Logger.Error(e);
                }
            }
            base.OnViewDeactivated();
        }

        public override void OnViewClosed()
        {
            // Set SelectedDashboardTab to null before calling OnViewClosed on its child Views.
            SelectedDashboardTab = null;

            // One failing tab is logged and skipped so the others still close.
            foreach (var vm in DashboardTabs.OfType<IViewEvents>())
            {
                try
                {
                    if (vm != null)
                    {
                        vm.OnViewClosed();
                    }
                }
                catch (System.Exception e)
                {
                    Logger.Error(e);
                }
            }
            // Unsubscribes from the same device the handler was attached to, so the device no
            // longer calls back after closing.
            if ((PrimaryDevice != null) && _drivePropertiesHandler != null)
            {
                PrimaryDevice.PropertyChanged -= _drivePropertiesHandler.OnEvent;
                _drivePropertiesHandler = null;
            }
       
            base.OnViewClosed();
        }

        public override void OnViewClosing(ViewClosingEventArgs args)
        {
            foreach (var vm in DashboardTabs.OfType<IViewEvents>())
            {
                try
                {
                    vm.OnViewClosing(args);
                }
                catch (System.Exception e)
                {
                    Logger.Error(e);
                }
            }
            base.OnViewClosing(args);
        }

        private void InitialiseDeviceTabs()
        {
            // Field is cleared without the setter so no previous tab is deactivated during
            // re-initialisation.
            _selectedDashboardTab = null;

            _dashboardTabs = new List<DashboardTabViewModel>();
            var selectedSlot = 0;

            // A missing argument presumably gives 0, the drive tab's slot number, so the drive tab
            // is the default selection.
            var argSelectedSlot = GetArgument<int>(SelectedSlotKey);
            selectedSlot = argSelectedSlot;

            var drive = base.AssociatedObject as IDrive;

            // Without a drive the tab list stays empty and nothing is selected.
            if (drive == null)
            {
                return;
            }
            
            // Always add a tab for the drive itself
            var driveTab = new DriveTabViewModel(drive, DashboardViewFinder);
            _dashboardTabs.Add(driveTab);

            // Add all enabled slot tabs
            foreach (var slot in drive.Slots)
            {
                if (IsSlotVisible(drive, slot))
                {
                    var slotTab = new SlotTabViewModel(drive, slot, DashboardViewFinder);
                    _dashboardTabs.Add(slotTab);
                }
            }

            // If the stored slot is no longer visible no tab matches and the selection stays null.
            SelectedDashboardTab = _dashboardTabs.FirstOrDefault(t => t.SlotNumber == selectedSlot);
        }

        private void OnDrive_PropertyChanged(IDevice device, object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a display name change needs the title rebuilt; other device properties are
            // ignored.
            if (e.PropertyName == "DisplayName")
            {
                UpdateTitle();
            }
        }

        private void OnSettingsCommsAddressChanged(IConnectionSettingsProvider csp, object sender, System.EventArgs e)
        {
            UpdateTitle();
        }
        
        protected abstract IDashboardDeviceViewFinder DashboardViewFinder
        {
            get;
        }

        public void Clear()
        {
        }

        /// <summary>
        /// Gets the primary object that is being managed by this tab.
        /// This could be a device or some other object.
        /// </summary>
        public object CurrentSelection
        {
            // Delegates to the selected tab; null when no tab is selected.
            get { return SelectedDashboardTab?.CurrentSelection; }
            set
            {
                // no ops Dashboard manages the selection
                // use SelectedDashboard to change the current selection
            }
        }

        /// <summary>
        /// Gets the primary objects that represent the current state of multiple selections.
        /// </summary>
        public object[] CurrentSelections { get; set; }

        /// <summary>
        /// Gets the number of objects that are currently selected.
        /// The current implementation does not support multiple selections and always returns 1.
        /// </summary>
        public int SelectionCount
        {
            get { return 1; }
        }
        
        public event SelectionChangingHandler SelectionChanging;
        public event SelectionChangedHandler SelectionChanged;


        /// <summary>
        /// The instance from which the context menu commands should be obtained.
        ///
        /// <remarks>
        /// The implementation of IDelegatingSelectionProvider is used by the IDE to know which object to 
        /// query for context menu commands. This may differ from the object which provided the last selection.
        /// </remarks>
        /// </summary>
        public object SelectionProvider { get { return _selectedDashboardTab; } }

        public IDevice PrimaryDevice
        {
            get { return base.AssociatedObject as IDevice; }
        }
    }
}
