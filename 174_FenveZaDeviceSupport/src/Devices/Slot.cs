/*
 * Models one numbered slot on a device, built from a database slot record. The slot holds its own
 * slot-level properties and the device currently plugged into it. Setting Device behaves
 * differently on each side of the link. On a drive it unplugs any previous option and plugs in the
 * new one, checking through the slot's value provider that the option is identified. On an option
 * it only records the drive. The two sides call each other: a drive slot assigns its own device to
 * the option's slot 1, which runs this same setter on the option side. Status and Available apply
 * the slot's required and prohibited classifier lists, where a negative product or version matches
 * any value. Dispose detaches the change handlers that the constructor attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

using NLog;

using FenveZa.Common.DataObjects;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Slots;

namespace FenveZa.DeviceSupport.Devices
{
    internal class Slot : DataObject, ISlot
    {
        /// <summary>
        /// Type identifier that TypeGuid returns for every slot instance.
        /// </summary>
        internal static Guid SlotDataGuid = Guid.Parse("{FB68C917-3B06-43AC-AE7F-F073616AE99F}");

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Builds the property dictionary from the record's properties, keyed by property name; a
        /// duplicate name makes Dictionary.Add throw.
        /// </summary>
        internal Slot(DatabaseSlot slot, Device device)
        {
            DatabaseSlot = slot;

            // This must be before possible platform properties are constructed
            ThisDevice = device;

            // Sized to the record's property count, although some property types are skipped below
            // and never stored.
            PropertiesDictionary = new Dictionary<string, IProperty>(slot.Properties.Count);
            foreach (var databaseProperty in slot.Properties)
            {
                // Data is sorted so don't need to worry that some property dependencies
                // may not be available yet.
                IProperty property;
                switch (databaseProperty.Type)
                {
                    case PropertyType.String:
                        property = StringProperty.GetProperty(databaseProperty);
                        PropertiesDictionary.Add(property.Name, property);
                        break;
                    case PropertyType.TranslatableString:
                        // A fixed-value property can come back as a cached instance shared with
                        // other slots.
                        property = TranslatableStringProperty.GetProperty(databaseProperty, ThisDevice);
                        PropertiesDictionary.Add(property.Name, property);
                        if (databaseProperty.Conditions.Any())
                        {
                            // For dependent properties add listeners for changes that may change this property value.
                            ThisDevice.ConfigurationPropertyChanged += ((TranslatableStringProperty)property).RaisePropertyChanged;
                        }
                        break;
                    case PropertyType.File:
                        property = FileProperty.GetProperty(databaseProperty, device);
                        PropertiesDictionary.Add(property.Name, property);
                        if (databaseProperty.Conditions.Any())
                        {
                            // For dependent properties add listeners for changes that may change this property value.
                            ThisDevice.ConfigurationPropertyChanged += ((FileProperty)property).RaisePropertyChanged;
                        }
                        break;
                    case PropertyType.Integer:
                    case PropertyType.Float:
                        // Integer and Float records both become constant value properties; neither
                        // kind gets a change subscription.
                        property = ConstantValueProperty.GetProperty(databaseProperty, device, null);
                        PropertiesDictionary.Add(property.Name, property);
                        break;
                    // Any other property type is dropped, so Property(name) returns null for it.
                    default:
                        break;
                }

            }
        }

        internal Device ThisDevice { get; }

        public override Guid TypeGuid
        {
            get { return SlotDataGuid; }
        }

        /// <summary>
        /// The sender argument is ignored; listeners always see this slot as the sender, with the
        /// original event args.
        /// </summary>
        private void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WeakEventManager.HandleEvent("PropertyChanged", new object[] { this, e });
        }

        /// <summary>
        /// Get the list of menus associated with this platform.
        /// </summary>
        public List<IMenu> GetMenus()
        {
            // Returns a new list on every call, made of the owning device's menus whose SlotNumber
            // equals this slot's number; the list is empty when none match.
            List<IMenu> menus = new List<IMenu>();
            foreach (IMenu menu in ThisDevice.Menus)
            {
                if (menu.SlotNumber == Number)
                {
                    menus.Add(menu);
                }
            }
            return menus;
        }

        /// <summary>
        /// Returns the zero-based index-th overlay menu of the given type from the plugged device;
        /// for example, with overlay types [A, B, A], type A and index 1 give the third entry. Only
        /// entries that are Menu instances count toward the index. The result is null when nothing
        /// is plugged in, the plugged device is not an Option, Status is not OK, or there are too
        /// few matches. The cast to Device throws if the plugged IDevice is some other type.
        /// </summary>
        internal Menu GetOverlayMenu(MenuSubType type, int index)
        {
            Menu readInfo = null;

            if (Device != null)
            {
                if (Device.Type == DeviceType.Option && Status == SlotStatus.OK)
                {
                    // Find menu of this type
                    int i = 0;
                    foreach (IMenu menu in ((Device)Device).OverlayMenus)
                    {
                        if ((menu is Menu) && (menu.Type == type))
                        {
                            if (i == index)
                            {
                                readInfo = menu as Menu;
                                break;
                            }
                            else
                            {
                                i++;
                            }
                        }
                    }
                }
            }
            return readInfo;
        }

        /// <summary>
        /// Gives the number of the first OptionSetup menu for this slot. It returns 0 when the
        /// owning device has no such menu.
        /// </summary>
        internal int SetupMenuNumber
        {
            get
            {
                // Return first menu number from platform menu list
                int number = 0;
                foreach (IMenu menu in ThisDevice.Menus)
                {
                    if ((menu.SlotNumber == Number) &&
                        (menu.Type == MenuSubType.OptionSetup))
                    {
                        number = menu.Number;
                        break;
                    }
                }
                return number;
            }
        }

        /// <summary>
        /// Get the index number for the platofrm.
        /// </summary>
        public int Number
        {
            get { return DatabaseSlot.Number; }
        }

        public IEnumerable<IClassifier> Required
        {
            get { return DatabaseSlot.Required; }
        }

        public IEnumerable<IClassifier> Prohibited
        {
            get { return DatabaseSlot.Prohibited; }
        }

        /// <summary>
        /// Get the list of acceptable classifier devices (drives or options)
        /// for this slot.
        /// </summary>
        public IEnumerable<IClassifier> Available
        {
            // Only drives compute a list; on an option the result is always empty. When the
            // required list has entries, the result is only the option devices that match it, and
            // the prohibited list is not consulted.
            get
            {
                List<IClassifier> platformDevices = new List<IClassifier>();
                if (ThisDevice.Type == DeviceType.Drive)
                {
                    // Each option device is added once for every required entry it matches, so a
                    // device can appear more than once.
                    if (DatabaseSlot.Required.Count > 0)
                    {
                        foreach (var reqDev in DatabaseSlot.Required)
                        {
                            foreach (var Device in Database.OptionsDevices)
                            {
                                if (reqDev.Family.Equals(Device.Family))
                                {
                                    // A negative product is a wildcard. For example, {family 5,
                                    // product -1} adds every option device in family 5.
                                    if (reqDev.Product.Value < 0)
                                    {
                                        platformDevices.Add(Device);
                                    }
                                    else
                                    {
                                        if (reqDev.Product.Equals(Device.Product))
                                        {
                                            // A negative version accepts every version of the
                                            // matched product.
                                            if (reqDev.Version.Value < 0)
                                            {
                                                platformDevices.Add(Device);
                                            }
                                            else if (reqDev.Version.Equals(Device.Version.Value))
                                            {
                                                platformDevices.Add(Device);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (DatabaseSlot.Prohibited.Count > 0)
                    {
                        // This branch starts from every option device and removes the prohibited
                        // ones, using the same wildcard rules as the required branch.
                        platformDevices.AddRange(Database.OptionsDevices);
                        foreach (var pDev in Prohibited)
                        {
                            // The loop runs backwards so that RemoveAt does not shift unvisited
                            // items and cause one to be skipped.
                            for (int i = platformDevices.Count - 1; i >= 0; i--)
                            {
                                var dev = platformDevices[i];
                                if (pDev.Family.Value == dev.Family.Value)
                                {
                                    if (pDev.Product.Value < 0)
                                    {
                                        platformDevices.RemoveAt(i);
                                    }
                                    else
                                    {
                                        if (pDev.Product.Value == dev.Product.Value)
                                        {
                                            if (pDev.Version.Value < 0)
                                            {
                                                platformDevices.RemoveAt(i);
                                            }
                                            else if (pDev.Version.Value == dev.Version.Value)
                                            {
                                                platformDevices.RemoveAt(i);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A slot with neither required nor prohibited entries accepts every option
                        // device.
                        platformDevices.AddRange(Database.OptionsDevices);
                    }
                }
                return platformDevices;
            }
        }


        private IDictionary<string, IProperty> PropertiesDictionary { get; }

        /// <summary>
        /// Undoes PlugInOption on a drive slot and returns true only if an option was plugged in.
        /// Clearing the option's slot 1 runs the option-side setter, which calls UnPlugDrive there
        /// and closes the option's value provider. The option's menu identifiers are invalidated
        /// before its parent drive and slot number are reset.
        /// </summary>
        private bool UnPlugOption()
        {
            bool valueChanged = false;

            if (SlotDevice != null)
            {
                var slot = SlotDevice.Slot(1);
                if (slot != null)
                {
                    slot.Device = null;
                }

                ((Device)SlotDevice).InvalidateMenuIdentifiers();

                ((Device)SlotDevice).ParentDrive = null;
                ((Device)SlotDevice).SlotNumber = 0;
                IDataObject dataObject = SlotDevice as IDataObject;
                if (dataObject != null)
                {
                    RemoveChild(dataObject);
                }

                SlotDevice = null;

                valueChanged = true;
            }
            
            return valueChanged;
        }

        /// <summary>
        /// Links the option first and validates it afterwards. It returns true only when the
        /// option's slot 1 was pointed back at this drive. On failure every link is rolled back and
        /// SlotDevice is null again.
        /// </summary>
        private bool PlugInOption(IDevice slotDevice)
        {
            bool valueChanged = false;

            SlotDevice = slotDevice;

            // Pretend process of attaching option drives to this one as children
            IDataObject thisDataObject = SlotDevice as IDataObject;
            if (thisDataObject != null)
            {
                AddChild(thisDataObject);
            }

            // Set platform specific properties
            ((Device)SlotDevice).DeviceRelationship = FenveZa.DeviceSupport.Devices.Device.Relationship.Child;
            ((Device)SlotDevice).InvalidateMenuIdentifiers();

            ((Device)SlotDevice).ParentDrive = ThisDevice;
            ((Device)SlotDevice).SlotNumber = Number;

            // Is the drive communication available to open option drive communications.
            // If so then process to ensure compatible option drives are attached to this drive
            if (ThisDevice.ValueProviderOk)
            {
                // Stays false if opening the provider throws; the exception is logged as a warning
                // and not rethrown.
                bool identified = false;
                try
                {
                    IValueProvider slotValueProvider = ThisDevice.GetSlotValueProvider(Number);
                    // A missing or failed slot provider is turned into an exception so that it
                    // takes the same logged failure path as an error from OpenValueProvider.
                    if ((slotValueProvider == null) || (!slotValueProvider.State))
                    {
                        throw new DeviceProviderException("Slot value provider state failed.",
                            TraceEventType.Error,
                            DeviceProviderException.EventId.Slot);
                    }
                    SlotDevice.OpenValueProvider(slotValueProvider);
                    identified = ((Device)SlotDevice).Identified;
                }
                catch (Exception e)
                {
                    Log.Warn(e.Message);
                }

                if (identified)
                {
                    var slot = SlotDevice.Slot(1);
                    if (slot != null)
                    {
                        // This assignment re-enters the option slot's Device setter, which then
                        // runs PlugInDrive on the option side.
                        slot.Device = ThisDevice;
                        valueChanged = true;
                    }
                }
                else
                {
                    // An option that does not identify has its provider closed, and the rollback
                    // below detaches it.
                    SlotDevice.CloseValueProvider();
                }
            }
            else
            {
                // With no working provider on the drive, the option is accepted without being
                // identified.
                var slot = SlotDevice.Slot(1);
                if (slot != null)
                {
                    slot.Device = ThisDevice;
                    valueChanged = true;
                }
            }

            // This rollback also runs when the option was identified but has no slot 1, because
            // valueChanged is still false in that case.
            if ((!valueChanged) && (SlotDevice != null))
            {
                ((Device)SlotDevice).DeviceRelationship = FenveZa.DeviceSupport.Devices.Device.Relationship.Parent;

                ((Device)SlotDevice).ParentDrive = null;
                ((Device)SlotDevice).SlotNumber = 0;
                IDataObject dataObject = SlotDevice as IDataObject;
                if (dataObject != null)
                {
                    RemoveChild(dataObject);
                }
                SlotDevice = null;
            }

            return valueChanged;
        }

        /// <summary>
        /// Runs on an option's slot when it is detached from a drive. It removes the child link,
        /// closes this option's own value provider and resets the option's relationship to Parent.
        /// It returns false if nothing was plugged in.
        /// </summary>
        private bool UnPlugDrive()
        {
            bool valueChanged = false;
            if (SlotDevice != null)
            {
                // Remove link made to this option as a child
                IDataObject thisDataObject = SlotDevice as IDataObject;
                if (thisDataObject != null)
                {
                    RemoveChild(thisDataObject);
                }
                SlotDevice = null;

                ThisDevice.CloseValueProvider();

                // Reset values previous changed by attaching an option
                ThisDevice.DeviceRelationship = FenveZa.DeviceSupport.Devices.Device.Relationship.Parent;

                valueChanged = true;
            }
            return valueChanged;
        }

        /// <summary>
        /// Only records the drive and marks this option as Child. The drive side handles the parent
        /// link and slot number, and this method always reports a change.
        /// </summary>
        private bool PlugInDrive(IDevice value)
        {
            SlotDevice = value;

            // Set values needed by plug drive.
            ThisDevice.DeviceRelationship = FenveZa.DeviceSupport.Devices.Device.Relationship.Child;
            return true;
        }

        /// <summary>
        /// Re-syncs a plugged option with the owning device's slot provider. It returns true only
        /// when the option remains attached and identified.
        /// </summary>
        internal bool UpdateDeviceValueProvider()
        {
            bool valueChanged = false;

            // If there is no device plugged in nothing needs doing.
            // This method is called when comms opened on parent device.
            if (SlotDevice == null)
            {
                return false;
            }

            // Update the option drive state
            if (ThisDevice.ValueProviderOk)
            {
                try
                {
                    IValueProvider slotValueProvider = ThisDevice.GetSlotValueProvider(Number);
                    // If value provider is same as that we already have, need to do no more
                    if (slotValueProvider == SlotDevice.ValueProvider)
                    {
                        valueChanged = true;
                    }
                    else
                    {
                        // A failed provider state throws here; the catch below logs it and leaves
                        // valueChanged false.
                        if (!slotValueProvider.State)
                        {
                            throw new DeviceProviderException("Slot value provider state failed.",
                                TraceEventType.Error,
                                DeviceProviderException.EventId.Slot);
                        }
                        SlotDevice.OpenValueProvider(slotValueProvider);
                        valueChanged = ((Device)SlotDevice).Identified;
                    }
                }
                catch (Exception e)
                {
                    Log.Warn(e.Message);
                }

                // On failure the option is fully detached. Clearing its slot 1 runs UnPlugDrive on
                // the option side as well.
                if (!valueChanged)
                {
                    SlotDevice.CloseValueProvider();
                    var slot = SlotDevice.Slot(1);
                    if (slot != null)
                    {
                        slot.Device = null;
                    }
                    ((Device)SlotDevice).DeviceRelationship = FenveZa.DeviceSupport.Devices.Device.Relationship.Parent;
                    ((Device)SlotDevice).ParentDrive = null;
                    ((Device)SlotDevice).SlotNumber = 0;
                    IDataObject dataObject = SlotDevice as IDataObject;
                    if (dataObject != null)
                    {
                        RemoveChild(dataObject);
                    }
                    SlotDevice = null;
                }
            }
            else
            {
                // While the owning device has no working provider, the option stays attached with
                // its provider closed, and the method returns false.
                SlotDevice.CloseValueProvider();
            }
            return valueChanged;
        }

        /// <summary>
        /// The setter does nothing for devices that are neither Drive nor Option, apart from the
        /// state change. Assigning the device that is already plugged in raises no events.
        /// </summary>
        public IDevice Device
        {
            get { return SlotDevice; }
            set
            {
                // Set device into constitution state change so an event could
                // be listened to perform UI.
                if (ThisDevice.ConfigurationState != ConfigurationState.Authoring)
                {
                    // Authoring mode skips the SlotChange control state.
                    ThisDevice.State = FenveZa.DeviceSupport.Devices.Device.ControlState.SlotChange;
                }

                bool valueChanged = false;
                if (ThisDevice.Type == DeviceType.Drive)
                {
                    if (value == null)
                    {
                        // Detaching an option from existing option
                        valueChanged = UnPlugOption();
                    }
                    else if (value != SlotDevice)
                    {
                        // Remove and disconnect existing option (if any)
                        valueChanged = UnPlugOption();

                        // Recreate a new option and link it to the drive
                        if (PlugInOption(value))
                        {
                            valueChanged = true;
                        }
                    }
                    if (valueChanged)
                    {
                        // A Category list property may depend on which options are installed, so
                        // its listeners are notified; the event args are null.
                        var listProperty = ThisDevice.Property("Category") as ListProperty;
                        if (listProperty != null)
                        {
                            listProperty.RaisePropertyChanged(this, null);
                        }

                        // Need to call the following to ensure options installed dropdown
                        // is updated and validated. But only do if option was previously attached too
                        // SlotChangeComplete() only available for actual Device type not IDevice
                        var actualDevice = SlotDevice as Device;
                        // After a failed plug, SlotDevice is null, so SlotChangeComplete is
                        // skipped.
                        if (actualDevice != null)
                        {
                            actualDevice.SlotChangeComplete();
                        }
                    }
                }
                else if (ThisDevice.Type == DeviceType.Option)
                {
                    if (value == null)
                    {
                        // Detaching OPTION from existing DRIVE
                        valueChanged = UnPlugDrive();
                    }
                    else if (value != SlotDevice)
                    {
                        // Connecting OPTION to DRIVE
                        valueChanged = PlugInDrive(value);
                    }
                }
                if (valueChanged)
                {
                    RaisePropertyChanged(this, new PropertyChangedEventArgs("Slot"));
                }

            }
        }

        /// <summary>
        /// Worked case for a drive slot: required [{family 3, product -1, version -1}] with a
        /// family 3 option plugged in gives OK. A matching prohibited entry then overrides that
        /// result with Prohibited.
        /// </summary>
        public SlotStatus Status
        {
            get
            {
                SlotStatus status = SlotStatus.OK;
                if (Device == null)
                {
                    // An empty slot is NotNeeded when nothing is required and NotInstalled
                    // otherwise.
                    if (DatabaseSlot.Required.Count == 0)
                    {
                        status = SlotStatus.NotNeeded;
                    }
                    else
                    {
                        status = SlotStatus.NotInstalled;
                    }
                }
                else if (ThisDevice.Type == DeviceType.Drive)
                {
                    // Determine if this is a valid option.
                    if (Device.Type == DeviceType.Option)
                    {
                        // Device, as attached, must be suitable as required
                        foreach (var required in this.Required)
                        {
                            // Each required entry resets the status before it is tested, so the
                            // result is OK only if some entry matches. With no required entries
                            // the status stays OK.
                            status = SlotStatus.NotInstalled;
                            if ((Device.Classifier.Family.Value == required.Family.Value) &&
                                (required.Product.Value < 0) &&
                                (required.Version.Value < 0))
                            {
                                // Family only required
                                status = SlotStatus.OK;
                                break;
                            }
                            // The three tests, in order, are family only (product and version
                            // negative), family and product (version negative), and an exact match
                            // on all three.
                            if ((Device.Classifier.Family.Value == required.Family.Value) &&
                                (Device.Classifier.Product.Value == required.Product.Value) &&
                                (required.Version.Value < 0))
                            {
                                // Family and product required
                                status = SlotStatus.OK;
                                break;
                            }
                            if ((Device.Classifier.Family.Value == required.Family.Value) &&
                                (Device.Classifier.Product.Value == required.Product.Value) &&
                                (Device.Classifier.Version.Value == required.Version.Value))
                            {
                                // Family, product and version required
                                status = SlotStatus.OK;
                                break;
                            }
                        }
                        // Prohibited entries are checked after required ones, so a prohibited
                        // match wins even over an OK result.
                        foreach (var prohibited in Prohibited)
                        {
                            if ((Device.Classifier.Family.Value == prohibited.Family.Value) &&
                                (prohibited.Product.Value < 0) &&
                                (prohibited.Version.Value < 0))
                            {
                                // Family only prohibited
                                status = SlotStatus.Prohibited;
                                break;
                            }
                            if ((Device.Classifier.Family.Value == prohibited.Family.Value) &&
                                (Device.Classifier.Product.Value == prohibited.Product.Value) &&
                                (prohibited.Version.Value < 0))
                            {
                                // Family and product prohibited
                                status = SlotStatus.Prohibited;
                                break;
                            }
                            if ((Device.Classifier.Family.Value == prohibited.Family.Value) &&
                                (Device.Classifier.Product.Value == prohibited.Product.Value) &&
                                (Device.Classifier.Version.Value == prohibited.Version.Value))
                            {
                                // Family, product and version prohibited
                                status = SlotStatus.Prohibited;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Drive equipped not an option
                        status = SlotStatus.Invalid;
                    }
                }
                else if (ThisDevice.Type == DeviceType.Option)
                {
                    // An option slot is valid only when a drive is plugged into it.
                    if (Device.Type == DeviceType.Drive)
                    {
                        status = SlotStatus.OK;
                    }
                    else
                    {
                        status = SlotStatus.Invalid;
                    }
                }
                else
                {
                    status = SlotStatus.Invalid;
                }
                return status;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no Caption property. The cast throws if the
        /// property that is stored does not implement IStringProperty.
        /// </summary>
        public string Caption
        {
            get
            {
                if (!PropertiesDictionary.TryGetValue("Caption", out IProperty property))
                {
                    return "";
                }
                return ((IStringProperty)property).Value;
            }
        }

        public string ToolTip
        {
            get
            {
                if (!PropertiesDictionary.TryGetValue("ToolTip", out IProperty property))
                {
                    return string.Empty;
                }
                return ((IStringProperty)property).Value;
            }
        }

        public SlotType SlotType
        {
            get { return (SlotType)DatabaseSlot.SlotType; }
        }


        /// <summary>
        /// The plug and unplug helpers assign this directly, which avoids the Device setter's
        /// events and type dispatch.
        /// </summary>
        private IDevice SlotDevice { get; set; }

        /// <summary>
        /// A slot can only be placed under a SlotCollection and can only hold devices as children.
        /// </summary>
        protected override bool OnAcceptsParent(IDataObject parent)
        {
            return parent is SlotCollection;
        }

        protected override bool OnAcceptsChild(IDataObject child)
        {
            return child is IDevice;
        }


        /// The DataObject which contains this component
        public IDevice ParentDevice
        {
            get { return ThisDevice; }
        }

        private DatabaseSlot DatabaseSlot { get; }

        /// <summary>
        /// Returns null for an unknown name and for property types that the constructor skipped.
        /// </summary>
        public IProperty Property(string name)
        {
            if (PropertiesDictionary.TryGetValue(name, out IProperty property))
            {
                return property;
            }
            return null;
        }

        public IEnumerable<IProperty> Properties
        {
            get { return PropertiesDictionary.Values; }
        }

        /// <summary>
        /// Unsubscribes both property kinds that can listen to the device. Removing a handler that
        /// was never added, such as one for a property with no conditions, has no effect on a C#
        /// event.
        /// </summary>
        public void Dispose()
        {
            foreach (var property in PropertiesDictionary.Values)
            {
                var translatableStringProperty = property as TranslatableStringProperty;
                if (translatableStringProperty != null)
                {
                    ThisDevice.ConfigurationPropertyChanged -= translatableStringProperty.RaisePropertyChanged;
                    continue;
                }

                var fileProperty = property as FileProperty;
                if (fileProperty != null)
                {
                    ThisDevice.ConfigurationPropertyChanged -= fileProperty.RaisePropertyChanged;
                }
            }
        }
    }
}
