/*
 * Shows a device's parameters in three linked lists: the devices, then the menus of the chosen
 * device, then the parameters of the chosen menu. The device list holds the top-level device and
 * the module of each installed slot. Setting Device or DiffToDefault rebuilds the device list.
 * Selecting a device fills its menus and selects the first, which in turn fills the parameters.
 * Next and Previous step through menus across all listed devices and wrap at either end. Slot
 * module changes and a completed configuration on the hooked device trigger the same rebuild, and
 * parameter selection is passed on through ParameterSelectionChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.Parameters.Properties;
using FenveZa.Setup.Resources.Common.Strings;

namespace FenveZa.Setup.Controls.Parameters
{
    /// <summary>
    /// Interaction logic for DriveParameterListing.xaml
    /// </summary>
    public partial class DriveParameterListing : UserControl
    {
        /// <summary>
        /// Device and DiffToDefault share OnChangedCallBack, so changing either of them reruns
        /// PopulateMenusAndSlots.
        /// </summary>
        public static readonly DependencyProperty DeviceProperty = 
            DependencyProperty.Register("Device", typeof(FenveZa.Devices.IDevice), typeof(DriveParameterListing), new PropertyMetadata(OnChangedCallBack));
        public static readonly DependencyProperty DiffToDefaultProperty = 
            DependencyProperty.Register("DiffToDefault", typeof(bool), typeof(DriveParameterListing), new PropertyMetadata(OnChangedCallBack));

        public FenveZa.Devices.IDevice Device 
        {
            get { return (FenveZa.Devices.IDevice)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }
        public bool DiffToDefault
        {
            get { return (bool)GetValue(DiffToDefaultProperty); }
            set { SetValue(DiffToDefaultProperty, value); }
        }
        /// <summary>
        /// Shared by Device and DiffToDefault. Any non-null new value rebuilds the lists, and drive
        /// events are moved from the old device to the new one whenever Device changes to another device.
        /// </summary>
        private static void OnChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // DiffToDefault arrives boxed and is never null, so setting it to false rebuilds the
            // lists as well; only a Device set to null takes no action here.
            if (e.NewValue != null)
            {
                if (sender is DriveParameterListing control)
                {
                    control.PopulateMenusAndSlots();
                    if (e.Property == DeviceProperty)
                    {
                        // The events of a replaced device are released before the new one is hooked.
                        if (e.OldValue is FenveZa.Devices.IDevice oldDevice)
                        {
                            control.UnhookDriveEvents(oldDevice);
                        }
                        control.HookDriveEvents();
                    }
                }
            }
        }
        /// <summary>
        /// Wires the selection and button handlers; no device events are hooked until Device is
        /// first set.
        /// </summary>
        public DriveParameterListing()
        {
            InitializeComponent();
            listDevices.SelectionChanged += ListDevices_SelectionChanged;
            listMenus.SelectionChanged += ListMenus_SelectionChanged;
            buttonNext.Click += ButtonNext_Click;
            buttonPrevious.Click += ButtonPrevious_Click;
        }

        /// <summary>
        /// Subscribes to each slot present at the time of the call and to the device's
        /// configuration state. It reads Device, so Device must be non-null. UnhookDriveEvents with
        /// the same device object removes exactly these handlers.
        /// </summary>
        public void HookDriveEvents()
        {
            foreach(var slot in Device.Slots)
            {
                slot.PropertyChanged += SlotUpdated;
            }
            Device.ConfigurationStateChanged += DriveConfigurationStateUpdate;
        }

        private void UnhookDriveEvents(FenveZa.Devices.IDevice device)
        {
            foreach (var slot in device.Slots)
            {
                slot.PropertyChanged -= SlotUpdated;
            }
            device.ConfigurationStateChanged -= DriveConfigurationStateUpdate;
        }

        /// <summary>
        /// Any configuration state other than Complete is ignored; Complete rebuilds the lists from
        /// the device's current slots and menus.
        /// </summary>
        private void DriveConfigurationStateUpdate(FenveZa.Devices.ConfigurationState state)
        {
            if (state == FenveZa.Devices.ConfigurationState.Complete)
            {
                PopulateMenusAndSlots();
            }
        }
        private void SlotUpdated(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the slot's Device (the module in it) rebuilds the lists; other slot property
            // changes are ignored.
            if (sender is Slots.ISlot && e.PropertyName == nameof(Slots.ISlot.Device))
            {
                PopulateMenusAndSlots();
            }
        }

        /// <summary>
        /// Returns the device's menus, in their own order, that still have something to show under
        /// the current DiffToDefault filter; a null device gives an empty list.
        /// </summary>
        private List<IMenu> MenusForDevice(FenveZa.Devices.IDevice device)
        {
            List<IMenu> result = new List<IMenu>();
            if (device != null)
            {
                bool diffOnly = DiffToDefault;
                
                foreach (var m in device.Menus)
                {
                    List<IParameter> parameters = ParametersForMenu(m, diffOnly);
                    // A menu is kept if it has two or more shown parameters, or exactly one whose
                    // Number is not 0. A menu with none, or whose only shown parameter is number
                    // 0, is left out; && binds tighter than || here.
                    if (parameters.Count() > 1 || parameters.Count() == 1 && parameters[0].Number != 0)
                    {
                        result.Add(m);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Drops parameters with no ParentMenu or not Visible. With onlyDiffToDefault set it also
        /// drops those whose Value equals Default. The menu's own parameter order is kept.
        /// </summary>
        private List<IParameter> ParametersForMenu(FenveZa.Menus.IMenu menu, bool onlyDiffToDefault)
        {
            List<IParameter> result = new List<IParameter>();
            if (menu != null)
            {
                foreach (var param in menu.Parameters)
                {
                    if (param.ParentMenu != null && param.Visible)
                    {
                        if (onlyDiffToDefault)
                        {
                            if (param.Value.Equals(param.Default))
                            {
                                continue;
                            }
                        }
                        result.Add(param);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the menu list; each item shows "Number : Caption" and carries the menu in Tag,
        /// which NextMenu, PreviousMenu and ListMenus_SelectionChanged read back.
        /// </summary>
        private void DisplayMenusForDevice(FenveZa.Devices.IDevice device)
        {
            listMenus.Items.Clear();
            
            foreach (var m in MenusForDevice(device))
            {
                ListBoxItem item = new ListBoxItem()
                {
                    Content = $"{m.Number} : {m.Caption}",
                    Tag = m
                };
                listMenus.Items.Add(item);
            }

            // With no menus no selection follows to refresh the parameter list, so it is emptied
            // here rather than left showing the previous menu's parameters.
            if (listMenus.Items.Count == 0)
            {
                parameterListControl.Parameters = new List<IParameter>(); // Empty list 
            }
        }

        /// <summary>
        /// Finds the menu after the selected one and its position without changing any selection.
        /// With 3 menus and index 1 selected it returns menu 2 of the same device; with index 2
        /// selected on the last of 4 devices it wraps to device 0 and returns that device's first
        /// menu. With no menu selected both indexes stay -1 and the result is null.
        /// </summary>
        private FenveZa.Menus.IMenu NextMenu(out int deviceIndex, out int menuIndex)
        {
            FenveZa.Menus.IMenu result = null;
            deviceIndex = -1;
            menuIndex = -1;

            if (listMenus.SelectedIndex != -1)
            {
                if (listMenus.SelectedIndex < listMenus.Items.Count - 1)
                {
                    // have another item in the current device
                    menuIndex = listMenus.SelectedIndex + 1;
                    deviceIndex = listDevices.SelectedIndex;
                    result = (listMenus.Items[menuIndex] as ListBoxItem).Tag as FenveZa.Menus.IMenu;
                }
                else
                {
                    // go on to the next device or go back to device 0
                    FenveZa.Devices.IDevice device = null;
                    if (listDevices.SelectedIndex == listDevices.Items.Count - 1)
                    {
                        deviceIndex = 0;
                    }
                    else
                    {
                        deviceIndex = listDevices.SelectedIndex + 1;
                    }
                    device = (listDevices.Items[deviceIndex] as ListBoxItem).Tag as FenveZa.Devices.IDevice;
                    List<IMenu> menus = MenusForDevice(device);
                    // If the target device has no menus, deviceIndex is still set but menuIndex
                    // stays -1, so ButtonNext_Click does not move.
                    if (menus.Count == 0)
                    {
                        menuIndex = -1;
                    }
                    else
                    {
                        menuIndex = 0;
                        result = menus[menuIndex];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Mirrors NextMenu going backwards. From menu index 0 it moves to the previous device, or
        /// wraps from device 0 to the last device, and returns that device's last menu. Otherwise
        /// it steps to the previous menu in the current list.
        /// </summary>
        private FenveZa.Menus.IMenu PreviousMenu(out int deviceIndex, out int menuIndex)
        {
            FenveZa.Menus.IMenu result = null;
            deviceIndex = -1;
            menuIndex = -1;

            if (listMenus.SelectedIndex != -1)
            {
                if (listMenus.SelectedIndex > 0)
                {
                    // have another item in the current device
                    menuIndex = listMenus.SelectedIndex - 1; 
                    deviceIndex = listDevices.SelectedIndex;
                    result = (listMenus.Items[menuIndex] as ListBoxItem).Tag as FenveZa.Menus.IMenu;
                }
                else
                {
                    // go back to the previous device or wrap round to the last device
                    FenveZa.Devices.IDevice device = null;
                    if (listDevices.SelectedIndex == 0)
                    {
                        deviceIndex = listDevices.Items.Count - 1;
                    }
                    else
                    {
                        deviceIndex = listDevices.SelectedIndex - 1;
                    }
                    device = (listDevices.Items[deviceIndex] as ListBoxItem).Tag as FenveZa.Devices.IDevice;
                    List<IMenu> menus = MenusForDevice(device);
                    if (menus.Count > 0)
                    {
                        menuIndex = menus.Count - 1;
                        result = menus[menuIndex];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The top-level device is labelled with the localized Drive string and any other device
        /// with the Slot string and its slot number, each followed by the classifier's device name;
        /// null gives an empty string.
        /// </summary>
        private static string DeviceCaption(FenveZa.Devices.IDevice device)
        {
            string caption = "";
            if (device != null)
            {
                if (device.Type == FenveZa.Devices.DeviceType.TopLevel)
                {
                    caption = Properties.SR.Drive + " - " + device.Classifier.DeviceName;
                }
                else
                {
                    caption = Properties.SR.Slot + " " + device.SlotNumber.ToString() + " - " + device.Classifier.DeviceName;
                }
            }

            return caption;
        }

        /// <summary>
        /// Lists the top-level device first, then the module of each slot whose status is not
        /// NotInstalled, in slot order. A Device that is null, or whose classifier is not TopLevel,
        /// leaves the list empty.
        /// </summary>
        private void PopulateMenusAndSlots()
        {
            FenveZa.Devices.IDevice device = Device;
            listDevices.Items.Clear();

            if (device != null && device.Classifier.DeviceType == FenveZa.Devices.DeviceType.TopLevel)
            {
                ListBoxItem listitem = new ListBoxItem()
                {
                    Content = DeviceCaption(device),
                    Tag = device
                };
                listDevices.Items.Add(listitem);

                // DeviceCaption gives an empty label when slot.Device is null, and
                // ListDevices_SelectionChanged ignores such an item.
                foreach (var slot in device.Slots)
                {
                    if (slot.Status != FenveZa.Slots.SlotStatus.NotInstalled)
                    {
                        listitem = new ListBoxItem() 
                        { 
                            Content = DeviceCaption(slot.Device),
                            Tag = slot.Device
                        };
                        listDevices.Items.Add(listitem);
                    }
                }
                // Clear leaves no selection, so setting index 0 raises SelectionChanged, which
                // fills the menus and the parameters for the drive.
                listDevices.SelectedIndex = 0; // selection has a drive or port selected
            }
        }

        private void ButtonPrevious_Click(object sender, RoutedEventArgs e)
        {
            int deviceIndex, menuIndex;
            // The returned menu is not needed here; the two indexes alone drive the move.
            PreviousMenu(out deviceIndex, out menuIndex);
            if (deviceIndex != -1 && menuIndex != -1)
            {
                // The device goes first because its SelectionChanged rebuilds the menu list and
                // selects menu 0. Setting the menu index afterwards picks the intended menu, such
                // as the last one when wrapping backwards.
                listDevices.SelectedIndex = deviceIndex;
                listMenus.SelectedIndex = menuIndex;
            }
        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            int deviceIndex, menuIndex;
            NextMenu(out deviceIndex, out menuIndex);
            if (deviceIndex != -1 && menuIndex != -1)
            {
                listDevices.SelectedIndex = deviceIndex;
                listMenus.SelectedIndex = menuIndex;
            }
        }

        /// <summary>
        /// Shows the selected menu's parameters under the current DiffToDefault filter and sets the
        /// heading to the localized Menu word followed by "Number : Caption". A cleared selection,
        /// or an item without an IMenu tag, changes nothing.
        /// </summary>
        private void ListMenus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listbox = listMenus.SelectedItem as ListBoxItem;
            if (listbox != null && listbox.Tag is IMenu)
            {
                FenveZa.Menus.IMenu menu = listbox.Tag as FenveZa.Menus.IMenu;
                bool diffOnly = DiffToDefault;
                parameterListControl.Parameters = ParametersForMenu(menu, diffOnly);
                int deviceIndex, menuIndex;
                var next = NextMenu(out deviceIndex, out menuIndex);
                if (menu != null)
                {
                    labelMenuName.Content = CommonStringsToStringConverter.GetString(CommonStrings.SR_Menu) + " " + menu.Number + " : " + menu.Caption;
                }
                else
                {
                    labelMenuName.Content = "";
                }
            }
        }
  
        /// <summary>
        /// Fills the menu list for the selected device and selects its first menu, which then fills
        /// the parameter list. An item with no device leaves everything as it was.
        /// </summary>
        private void ListDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listItem = listDevices.SelectedItem as ListBoxItem;
            if (listItem != null)
            {
                FenveZa.Devices.IDevice device = listItem.Tag as FenveZa.Devices.IDevice;
                if (device != null)
                {
                    DisplayMenusForDevice(device);

                    if (listMenus.Items.Count > 0)
                    {
                        listMenus.SelectedIndex = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Re-raises the inner parameter list's selection change with this control as sender;
        /// nothing happens when no handler is attached.
        /// </summary>
        private void ParameterListControl_ParameterSelectionChanged(object control, IParameter parameter)
        {
            if (ParameterSelectionChanged != null)
            {
                ParameterSelectionChanged(this, parameter);
            }
        }

        public event SimpleParameterList.ParameterSelectionChangedHandler ParameterSelectionChanged;

        /// <summary>
        /// Returns whatever the inner parameter list reports as selected.
        /// </summary>
        public FenveZa.Parameters.IParameter SelectedParameter()
        {
            return parameterListControl.SelectedItem();
        }
    }
}
