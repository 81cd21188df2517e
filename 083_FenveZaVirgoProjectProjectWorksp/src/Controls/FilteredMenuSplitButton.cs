using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Common.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Extension;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.UI.Ribbon;
using FenveZa.Virgo.Project.ProjectWorkspace;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;
using NLog;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Controls
{
    /// <summary>
    /// Non-shared export: every import gets a separate button that subscribes to its own device.
    /// </summary>
    [Export(typeof(IRibbonFilteredMenuSplitButton))]
    [Export(typeof(IRibbonItem))]
    [System.ComponentModel.Composition.PartCreationPolicy(CreationPolicy.NonShared)]
    internal class FilteredMenuSplitButton : SplitButton, FenveZa.Virgo.ProjectActivity.UI.Ribbon.IRibbonFilteredMenuSplitButton, FenveZa.ActivityShell.UI.Ribbon.IRibbonItem
    {
        #region Constants
        /// <summary>
        /// ViewId to be used for block diagrams in the FilteredMenustSplitbutton
        /// </summary>
        internal const string BlockDiagramViewInfoId = "Virgo.UI.Views.Common.BlockDiagrams";

        /// <summary>
        /// ViewId to be used for the ParameterListings in the FilteredMenustSplitbutton
        /// </summary>
        internal const string ParameterListingsViewInfoId = "Virgo.UI.Views.Common.ParameterListings";

        #endregion Constants

        #region Member variables

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Both services are looked up lazily on first use and then cached.
        /// </summary>
        private IDeviceFilterFactory _filterFactory;
        private IViewManager _viewManager;

        private IDevice _device;
        private int[] _menuNumbers;
        private bool _isDiagrams;
        /// <summary>
        /// Set only in the constructor; it decides whether the label shows the option's slot and
        /// model.
        /// </summary>
        private readonly bool _isMenuItemInSplitButton;
        #endregion Member variables

        #region Properties
        /// <summary>
        /// The factory for creating filters.
        /// </summary>
        /// <remarks>
        /// We cache the object here because calling non registration code from the initlaise function for PlugInDescriptor results in
        /// System.TypeInitilizationException while trying to retrieve types from the container on designer launch.
        /// </remarks>
        private IDeviceFilterFactory FilterFactory
        {
            // TryGetInstance may return null; block diagrams are then not listed and an error is
            // logged.
            get { return _filterFactory ?? (_filterFactory = IoC.TryGetInstance<FenveZa.Services.Devices.IDeviceFilterFactory>(BlockDiagramViewInfoId + ".FilterFactory")); }
        }

        /// <summary>
        /// Access to View Manager to retrieve applicable IDeviceViewInfo.
        /// </summary>
        private IViewManager ViewManager
        {
            get { return _viewManager ?? (_viewManager = IoC.GetInstance<IViewManager>("Virgo.Activity.Project.ViewManager")); }
        }

        /// <summary>
        /// Indicates whether the button has items
        /// </summary>
        public bool HasItems
        {
            get
            {
                var menu = this.PopupContent as Menu;
                return menu != null && menu.Items.Count > 0;
            }
        }
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initialises a new instance of the <see cref="FenveZa.Virgo.Project.ProjectWorkspace.Controls.FilteredMenuSplitButton"/> class.
        /// </summary>
        public FilteredMenuSplitButton()
        {
            PopupContent = new Menu();
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="FenveZa.Virgo.Project.ProjectWorkspace.Controls.FilteredMenuSplitButton"/> class.
        /// </summary>
        /// <param name="device">Device to use for device view menu</param>
        /// <param name="isDiagrams">True if the splitbutton should display block diagrams, false if it should display paramater listings</param>
        /// <param name="isMenuItemInSplitButton">
        /// True if parameter listings should be populated with the SlotName and Device.
        /// This should only be set to true when it is being initialised inside another
        /// FilteredMenuSplitButton to populate the parameter listings.
        /// </param>
        /// <remarks>This initializer constructor should only be used if custom rendering is not needed</remarks>
        public FilteredMenuSplitButton(IDevice device, bool isDiagrams, bool isMenuItemInSplitButton = false)
            : this()
        {
            // This must be set before initialising, because GetButtonLabel reads it while the
            // menus are being populated.
            _isMenuItemInSplitButton = isMenuItemInSplitButton;
            if (isDiagrams)
            {
                this.InitialiseAsBlockDiagram(device, null);
            }
            else
            {
                this.InitialiseAsParameterListing(device, null);
            }
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Initialises the button to be parameter listings for the specified device.
        /// </summary>
        /// <param name="device">Device for which the FilteredMenuSplitButton to be generated</param>
        /// <param name="menuNumbers">Array of menu numbers which will be added to the FilteredMenuSplitButton. All menus will be added if this is null</param>
        public void InitialiseAsParameterListing(IDevice device, IEnumerable<int> menuNumbers)
        {
            _isDiagrams = false;
            this.PopulateMenus(device, menuNumbers);
        }

        /// <summary>
        /// Initialises the button to be block diagrams for the specified device.
        /// </summary>
        /// <param name="device">Device for which the FilteredMenuSplitButton to be generated</param>
        /// <param name="menuNumbers">Array of menu numbers which will be added to the FilteredMenuSplitButton. All menus will be added if this is null</param>
        public void InitialiseAsBlockDiagram(IDevice device, IEnumerable<int> menuNumbers)
        {
            _isDiagrams = true;
            this.PopulateMenus(device, menuNumbers);
        }

        /// <summary>
        /// Determine if a menu is required for a display.
        /// </summary>
        /// <param name="menu">The menu to check.</param>
        /// <param name="menuNumbers">Required menu numbers to display.</param>
        /// <returns>True if menu was required.</returns>
        private static bool IsMenuRequired(IMenu menu, IEnumerable<int> menuNumbers)
        {
            // A menu is shown only if it is non-empty and user visible, and, when a list is given,
            // its number is in that list. A null list means no number filter.
            bool isMenuRequired = !menu.IsEmptyMenu();

            // Check if the menu should be displayed based on user visibility
            if (!menu.IsUserVisible())
            {
                isMenuRequired = false;
            }

            // Only display menus when we want a specific list
            if ((menuNumbers != null) && isMenuRequired)
            {
                isMenuRequired = menuNumbers.Contains(menu.Number);
            }

            return isMenuRequired;
        }

        /// <summary>
        /// Populate filtered Menu list
        /// </summary>
        /// <param name="device">Device for which Filtered menu list to be created</param>
        /// <param name="menuNumbers">Menu numbers list which needs to be added in filtered menu list</param>
        private void PopulateMenus(IDevice device, IEnumerable<int> menuNumbers)
        {
            var menu = this.PopupContent as Menu;

            // We shouldn't be initialising this button if we don't have the right control structure
            if (menu == null)
            {
                // All later steps need the popup to be a Menu; without one the button stays empty.
                return;
            }

            // The first menu added also becomes the main-button action and supplies the button
            // image.
            var isFirst = true;

            // Manage new events
            this.ManageEvents(device);

            // Clear off any existing items
            this.ClearChildItems();

            // Break if there's no device
            if (device == null)
            {
                // A null device leaves the button empty and unsubscribed, which is how Dispose
                // tears it down.
                return;
            }

            // Copied so a repopulate after a device property change uses the same filter even if
            // the caller's sequence changes.
            _menuNumbers = menuNumbers?.ToArray();

            IEnumerable<IMenu> menus;
            string viewId;
            if (_isDiagrams)
            {
                if (this.FilterFactory != null)
                {
                    viewId = BlockDiagramViewInfoId;
                    // This uses _device, which ManageEvents has just set to the device passed in.
                    menus = this.FilterFactory.CreateMenuFilters(_device);
                }
                else
                {
                    Logger.Error("An issue with the block diagrams filter factory has been detected. No block diagrams can be displayed.");
                    return;
                }
            }
            else
            {
                viewId = ParameterListingsViewInfoId;
                menus = _device.Menus;
            }

            this.Label = this.GetButtonLabel(_device);

            // The view does not change, so only query it once for maximum performance.
            IViewInfo viewInfo = this.ViewManager.GetViewInfo(viewId);
            // One launch command is shared by the default action and every item; they differ only
            // in their context.
            ICommand launchCommand = _device.GetViewLaunchCommand();

            // Loop through the menus identified and add
            foreach (IMenu deviceMenu in menus)
            {
                if (IsMenuRequired(deviceMenu, _menuNumbers))
                {
                    // The menu number and the owning device's slot number identify the listing
                    // that the view opens.
                    var viewProperties = new Dictionary<string, object>
                        {
                            { "MenuNumber", deviceMenu.Number },
                            { "SlotNumber", deviceMenu.ParentDevice.SlotNumber }
                        };

                    ViewInfoContext context = new ViewInfoContext(viewInfo, _device, viewProperties);

                    // Create the button
                    IRibbonButtonControl item = ViewHelpers.CreateViewButton(viewInfo);
                    if (viewInfo is IViewInfoContextualData viewDataProvider)
                    {
                        item.Label = viewDataProvider.GetText(_device, null, viewProperties);
                    }

                    // When loading block diagrams, open the first as a default.
                    if (_isDiagrams)
                    {
                        if (isFirst)
                        {
                            CommandParameter = context;
                            Command = launchCommand;
                            if (item is Button button)
                            {
                                this.ImageSourceLarge = button.ImageSourceLarge;
                            }

                            isFirst = false;
                        }

                        // if paramter listing, then a default of the first menu should be launch
                    }
                    else
                    {
                        if (isFirst)
                        {
                            // Pass all the drive parameters
                            var viewPropertiesForList = new Dictionary<string, object>
                                {
                                    { "AllDriveParameters", true }
                                };
                            // The main button of a parameter listing opens every drive parameter,
                            // not only the first menu.
                            CommandParameter = new ViewInfoContext(viewInfo, _device, viewPropertiesForList);
                            Command = launchCommand;
                            if (item is Button button)
                            {
                                this.ImageSourceLarge = button.ImageSourceLarge;
                            }

                            isFirst = false;
                        }
                    }

                    // Wire up the events
                    item.Command = launchCommand;
                    item.CommandParameter = context;

                    // Add the item to the menu
                    menu.Items.Add(item);
                }
            }

            // A hack to get this working for expansion slots
            if (menuNumbers == null)
            {
                // Child buttons come only from an unfiltered list. They are made with menuNumbers
                // null and get their own nested option buttons the same way. This cast throws if
                // the device does not implement ISlotAccessor.
                foreach (ISlot slot in _device.Slots)
                {
                    IOption option = slot.Device as IOption;
                    // Safety modules never get a nested button.
                    if (option != null && option.Classifier.Family.Value != DeviceFamily.SafetyModule)
                    {
                        if (_isDiagrams && this.FilterFactory != null)
                        {
                            // A diagram button is nested only if the option yields at least one
                            // filtered menu, so empty entries are not shown.
                            if (this.FilterFactory.CreateMenuFilters(option).Any())
                            {
                                // Add the FilteredMenuSplitButton and return
                                menu.Items.Add(new FilteredMenuSplitButton(option, _isDiagrams, true));
                            }
                        }
                        else
                        {
                            // Add the FilteredMenuSplitButton and return
                            menu.Items.Add(new FilteredMenuSplitButton(option, _isDiagrams, true));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disposes of the resources used by this control.
        /// </summary>
        public void Dispose()
        {
            // Ensure we unsubscribe
            this.ManageEvents(null);
            // Nested option buttons are disposed as well, so their device subscriptions are
            // released.
            this.ClearChildItems();
        }

        /// <summary>
        /// Clears the child items of this button.
        /// </summary>
        private void ClearChildItems()
        {
            var menu = this.PopupContent as Menu;
            if (menu != null)
            {
                // Nested buttons are disposed before the list is cleared so their device handlers
                // are removed. Without this, removed buttons would keep repopulating on device
                // changes.
                foreach (var fMenu in menu.Items.OfType<FilteredMenuSplitButton>())
                {
                    fMenu.Dispose();
                }

                menu.Items.Clear();
            }
        }

        /// <summary>
        /// Unsubscribes from the old device and subscribes to the new device.
        /// </summary>
        /// <param name="device">The new device for subscription.</param>
        private void ManageEvents(IDevice device)
        {
            // Unsubscribe previous device
            if (_device != null)
            {
                // Unhooks before _device is replaced, so a button never hears events from more
                // than one device.
                _device.PropertyChanged -= this.OnDevicePropertyChanged;

                // Unsubscribe this device's slotted devices
                foreach (ISlot slot in _device.Slots)
                {
                    slot.PropertyChanged -= this.OnDevicePropertyChanged;
                }
            }

            _device = device;

            // Subscribe new device
            if (_device != null)
            {
                _device.PropertyChanged += this.OnDevicePropertyChanged;

                // Subscribe this device's slotted devices
                foreach (ISlot slot in _device.Slots)
                {
                    slot.PropertyChanged += this.OnDevicePropertyChanged;
                }
            }
        }

        /// <summary>
        /// Gets the appopriate label for the button based on given criteria.
        /// </summary>
        /// <param name="device">The device associated with the button.</param>
        /// <returns>The button's label.</returns>
        private string GetButtonLabel(IDevice device)
        {
            //If it's an option, use the slot name and device model in the label format
            if (_isMenuItemInSplitButton && device is IOption option)
            {
                // The label falls back to the generic text when the option has no parent drive or
                // slot.
                ISlot optionSlot = option.ParentDrive?.Slot(option.SlotNumber);
                if (optionSlot != null)
                {
                    return string.Format(
                        CultureInfo.CurrentCulture,
                        SR.OptionLabelFormat,
                        optionSlot.Caption,
                        option.Classifier.DeviceName);
                }
            }

            //...otherwise, use one of these generic labels
            if (_isDiagrams)
            {
                return SR.FilteredMenuSplitButton_LogicDiagrams;
            }
            else
            {
                return SR.FilteredMenuSplitButton_ParameterListings;
            }
        }

        /// <summary>
        /// Handles a property change of the device or of one of its slots.
        /// </summary>
        /// <param name="sender">the object</param>
        /// <param name="e">An <see cref="System.ComponentModel.PropertyChangedEventArgs"/> that contains the event data.</param>
        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these property names trigger a rebuild; other changes leave the menu as it is.
            if (e.PropertyName == "Mode" ||
                e.PropertyName == "Device" ||
                e.PropertyName == "CustomMenus" ||
                // Position Feedback devices drop down
                e.PropertyName == "PowerStage" ||
                e.PropertyName == "ControlBoard" ||
                e.PropertyName == "InternalIO" ||
                e.PropertyName == "PositionFbckInterface")
            {
                // Rebuilds the whole menu with the same device and stored menu filter.
                this.PopulateMenus(_device, _menuNumbers);
            }
        }
        #endregion Methods
    }
}
