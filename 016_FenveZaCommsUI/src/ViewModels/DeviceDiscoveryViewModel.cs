using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Collections.Specialized;
using System.Linq;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Comms.UI.DriveModels;
using FenveZa.CommsServer;
using FenveZa.Services.Discovery;
using FenveZa.Core;
using NLog;

namespace FenveZa.Comms.UI.ViewModels
{
    /// <summary>
    /// Navigation-pane model that mirrors the discovery service's drive collections into DriveItem
    /// lists. It keeps the sort option, the selection and the favourites file in step with those
    /// lists.
    /// </summary>
    public class DeviceDiscoveryViewModel : ViewModelBase
    {
        #region Imports
        [Import]
        private IDeviceDiscovery _deviceDiscovery;

        [Import("UserSettings", typeof(ActivityShell.Application.Settings.ISettings))]
        private ActivityShell.Application.Settings.ISettings _userSettings;
        #endregion

        #region Fields

        private ObservableCollection<SortByViewModel> _availableSortByOptions;
        private ObservableCollection<DriveItem> _navigationDrives;
        private ObservableCollection<DriveItem> _discoveredUnconfiguredDrives;
        private SortByViewModel _selectedSortByOption;
        private DriveItem _selectedDrive;

        #endregion

        #region Properties

        /// <summary>
        /// Collection of Navigation/Discovered drives including known configured and unconfigured detections.
        /// </summary>
        public ObservableCollection<DriveItem> NavigationDrives
        {
            get { return _navigationDrives; }
            set
            {
                _navigationDrives = value;
                RaisePropertyChanged(() => NavigationDrives);
            }
        }

        /// <summary>
        /// Collection of detected unconfigured nodes.
        /// </summary>
        public ObservableCollection<DriveItem> DiscoveredUnconfiguredDrives
        {
            get { return _discoveredUnconfiguredDrives; }
            set
            {
                _discoveredUnconfiguredDrives = value;
                RaisePropertyChanged(() => DiscoveredUnconfiguredDrives);
            }
        }

        /// <summary>
        /// The collection of items offered for device sorting in the navigation pane.
        /// </summary>
        public ObservableCollection<SortByViewModel> AvailableSortByOptions
        {
            get
            {
                // Built on first read and kept after that. The constructor relies on the Protocol
                // entry existing.
                if (_availableSortByOptions == null)
                {
                    _availableSortByOptions = new ObservableCollection<SortByViewModel>()
                    {
                        new SortByViewModel(SortBy.DriveType),
                        new SortByViewModel(SortBy.Protocol),
                        new SortByViewModel(SortBy.Status)
                    };
                }

                return _availableSortByOptions;
            }
        }

        /// <summary>
        /// Gets/Sets the currently selected drive sort type option.
        /// </summary>
        public SortByViewModel SelectedSortByOption
        {
            get
            {
                return _selectedSortByOption;
            }
            set
            {
                _selectedSortByOption = value;
                SetSortType();
            }
        }

        /// <summary>
        /// Sets the sort type of configured and unconfigured drives.
        /// </summary>
        private void SetSortType()
        {
            if (NavigationDrives != null)
            {
                foreach (var driveItem in NavigationDrives)
                {
                    // Needs a non-null SelectedSortByOption. Setting the option to null throws
                    // here when either list has items.
                    driveItem.SortByType = SelectedSortByOption.SortBy;
                }
            }

            if (DiscoveredUnconfiguredDrives != null)
            {
                foreach (var driveItem in DiscoveredUnconfiguredDrives)
                {
                    driveItem.SortByType = SelectedSortByOption.SortBy;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the selected drive item.
        /// </summary>
        public DriveItem SelectedDrive
        {
            get
            {
                return _selectedDrive;
            }
            set
            {
                // A change applies only while IsViewUpdating is false. This setter sets it to true
                // and never clears it, so other values are ignored until something sets it back to
                // false.
                if (IsViewUpdating == false && value != _selectedDrive)
                {
                    IsViewUpdating = true;
                    _selectedDrive = value;

                    // Copies the list first, then clears every flag, so at most one navigation
                    // drive shows as selected. Unconfigured drives are not touched.
                    NavigationDrives.ToList().ForEach(x => { x.IsSelected = false; });

                    if (value != null) value.IsSelected = true;

                    //Openes the app tab view for selected drive
                    if (SelectedItemChanged != null)
                        SelectedItemChanged(value, EventArgs.Empty);
                }
                else
                {
                    // Setting the drive that is already selected still raises SelectedItemChanged,
                    // so its tab view can be reopened. This also holds while IsViewUpdating is
                    // true.
                    if (value == _selectedDrive && SelectedItemChanged != null)
                        SelectedItemChanged(value, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets whether the view is already in the process of updating.
        /// </summary>
        public bool IsViewUpdating { get; set; }

        /// <summary>
        /// Gets whether discovery should be started once this view has loaded.
        /// </summary>
        public bool ScanOnStart { get; private set; }

        /// <summary>
        /// An event that can be triggered when a navigation item/node is selected.
        /// Object argument being returned is the object (i.e. Drive Item) being used to populate DataContext.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        #endregion

        #region Ctors

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceDiscoveryViewModel()
        {
            NavigationDrives = new ObservableCollection<DriveItem>();
            DiscoveredUnconfiguredDrives = new ObservableCollection<DriveItem>();

            //Hard code the protocol sorting first
            SelectedSortByOption = AvailableSortByOptions.First(sb => sb.SortBy == SortBy.Protocol);

            //Get Discovery
            IoC.SatisfyImports(this);

            //Get settings, ie control discovery start option
            GetUserSettings();

            //Register to changes in discover drive collections
            _deviceDiscovery.DiscoveredDrives.CollectionChanged += OnDiscoveredDrivesCollectionChanged;
            _deviceDiscovery.DiscoveredUnconfiguredNodes.CollectionChanged += OnDiscoveredUnconfiguredNodesCollectionChanged;

            //Register to device added events
            _deviceDiscovery.UpdatedDriveEvent += OnUpdatedDriveEvent;

            //Assign existing devices into navigation objects - Covers the fact that this view can load after Discovery is finished
            foreach (var driveItem in _deviceDiscovery.DiscoveredDrives)
            {
                // Handlers are attached before this loop, so a drive can arrive both here and
                // through the event. The Equals check in AddNavigationDrive adds it only once.
                AddNavigationDrive(driveItem);
            }

            //If scan on start and discovery isn't running and there are no drives, then go ahead and run discovery
            if (!_deviceDiscovery.IsDiscoveryRunning)
            {
                // Only drives with status DiscoveredUnconfigured are counted. Discovery starts
                // only when that count is zero, the setting is on and no scan is running.
                if (_deviceDiscovery.DiscoveredDrives.Count(x => x.DriveDiscoveredStatus == DriveDiscoveryStatus.Unconfigured) == 0 && ScanOnStart)
                {
                    _deviceDiscovery.StartDiscovery(null,
                    DiscoveryOptions.Default, DeviceMonitoringOptions.MonitorAll);
                }

            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Once drive has been discovered, add into navigation collection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDiscoveredDrivesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    AddNavigationDrive((IDiscoveredAndMonitoredDrive)newItem);
                }
            }

            if (e.OldItems != null)
            {
                foreach (var removedItem in e.OldItems)
                {
                    var discDrive = (IDiscoveredAndMonitoredDrive)removedItem;

                    // First throws InvalidOperationException if no navigation item matches the
                    // removed drive.
                    var navRemoveDrive = NavigationDrives.First(x => x.DiscoveredAndMonitoredDrive.DiscoveredDriveMatch(discDrive.CommsDiscoveredDrive));

                    //Set as favourite to refresh XML File database - ensures removed device is no longer in this
                    if (navRemoveDrive.IsFavourite)
                        navRemoveDrive.SetAsFavouriteExecute();

                    //Check if removing selecteddrive
                    if (SelectedDrive == navRemoveDrive)
                        SelectedDrive = null;

                    //If current drive is still in collection but then some of the properties have changed then we can pick off an existing configured item here
                    var driveItems = NavigationDrives.Where(x => x.DiscoveredAndMonitoredDrive == discDrive).ToList();

                    // This match is by reference, unlike the DiscoveredDriveMatch lookup above.
                    // First throws if no item holds this exact drive object.
                    NavigationDrives.Remove(driveItems.First());
                }             
            }
        }

        /// <summary>
        /// Handles a changed item in the unconfigured detected nodes list, and changes the DriveItem list to match.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDiscoveredUnconfiguredNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    var navDrive = new DriveItem((IDiscoveredAndMonitoredDrive)newItem);

                    // Skips a node that already matches an existing unconfigured item, so repeated
                    // detections don't add duplicates.
                    if (!DiscoveredUnconfiguredDrives.Any(x => x.DiscoveredAndMonitoredDrive.DiscoveredDriveMatch(navDrive.DiscoveredAndMonitoredDrive.CommsDiscoveredDrive)))
                        DiscoveredUnconfiguredDrives.Add(navDrive);
                }
            }

            if (e.OldItems != null)
            {
                foreach (var removedItem in e.OldItems)
                {
                    var driveItems = DiscoveredUnconfiguredDrives.Where(x => x.DiscoveredAndMonitoredDrive == (IDiscoveredAndMonitoredDrive)removedItem).ToList();

                    // The count check means a removal with no matching item is ignored rather than
                    // throwing.
                    if (driveItems.Count > 0 && DiscoveredUnconfiguredDrives.Contains(driveItems.First()))
                        DiscoveredUnconfiguredDrives.Remove(driveItems.First());
                }
            }
        }

        /// <summary>
        /// Notifies an update in the IsFavourite property for a nav pane device so we can save the updated XML favourites output. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="property"></param>
        private void OnNavigationDriveUpdated(object sender, object property)
        {
            // The property name is compared as exact, case-sensitive text. Other property updates
            // don't rewrite the file.
            if (property.ToString() == "IsFavourite")
                UpdateFavouritesToXml();
        }

        /// <summary>
        /// Handles the resortering of nav pane devices when a device is successfully added to the drive from the add new device window.
        /// </summary>
        /// <param name="passedDrive"></param>
        private void OnUpdatedDriveEvent(DiscoveredDrive passedDrive)
        {
            // Throws InvalidOperationException if the updated drive has no navigation item.
            var currentNavDrive = NavigationDrives.First(x => x.DiscoveredAndMonitoredDrive.DiscoveredDriveMatch(passedDrive));

            //Select the new drive - for now
            SelectedDrive = currentNavDrive;

            //Check to see if drive is favourited, i.e. not unconfigured, if it is then mark as favourite - gives precendence to configured drives
            if (currentNavDrive.DiscoveredAndMonitoredDrive.DriveDiscoveredStatus == DriveDiscoveryStatus.Discovered)
            {
                // Cleared first so that SetAsFavouriteExecute always starts from a non-favourite
                // state.
                currentNavDrive.IsFavourite = false;
                currentNavDrive.SetAsFavouriteExecute();
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the user settings, i.e. whether to start discovery mode when user loads navigation pane.
        /// </summary>
        internal void GetUserSettings()
        {
            // A missing setting reads as 0, so scanning is off by default. Any nonzero value turns
            // it on, e.g. 1 or -1.
            ScanOnStart = _userSettings.ReadInt("Discovery:ScanOnStart", 0) == 0 ? false : true;
        }

        /// <summary>
        /// Updates the configured favourite drives list XML file.
        /// </summary>
        public void UpdateFavouritesToXml()
        {
            // Resolved on every call instead of being kept in a field.
            var discoveryXMLFileHelper = IoC.GetInstance<IDiscoveryXMLFileHelper>();

            var drives = new List<IDiscoveredAndMonitoredDrive>();

            //Get all drives that are favourites, as these are stored as per connection type
            foreach (var item in NavigationDrives.Where(x => x.IsFavourite).ToList())
            {
                drives.Add(item.DiscoveredAndMonitoredDrive);
            }
            //Update XML File
            discoveryXMLFileHelper.UpdateFavouriteConnections(drives);
        }

        /// <summary>
        /// Adds new device item into the navigation pane
        /// </summary>
        /// <param name="discoveredAndMonitoredDrive"></param>
        private void AddNavigationDrive(IDiscoveredAndMonitoredDrive discoveredAndMonitoredDrive)
        {

            var navDrive = new DriveItem(discoveredAndMonitoredDrive);

            // Equality is decided by DriveItem.Equals, not by reference, so a new wrapper of a
            // known drive is not added again.
            var existingDriveItems = NavigationDrives.Where(x => x.Equals(navDrive)).ToList();

            if (existingDriveItems.Count == 0)
            {
                navDrive.SortByType = SelectedSortByOption.SortBy;
                // Configured drives start as favourites, and unconfigured ones do not.
                navDrive.IsFavourite = discoveredAndMonitoredDrive.DriveDiscoveredStatus == DriveDiscoveryStatus.Discovered;

                //Unregister and register
                navDrive.NavigationDriveUpdated -= OnNavigationDriveUpdated;
                navDrive.NavigationDriveUpdated += OnNavigationDriveUpdated;

                NavigationDrives.Add(navDrive);
            }
        }
        #endregion
    }
}
