/*
 * Wraps one slot record from the database service for a parent device, and keeps track of which
 * device is plugged into it. A drive's slot can hold an option device, and an option's slot can
 * hold a drive. The constructor turns the record's properties into wrappers and forwards their
 * change events as the slot's own PropertyChanged. The Device setter does the plugging and
 * unplugging through the private PlugIn/UnPlug helpers, which link both devices to each other and,
 * when the drive reports a usable value provider, open the per-slot provider on the option.
 * Status, Available and GetOverlayMenu then compare the plugged device against the record's
 * Required and Prohibited classifiers and the shared cache of option devices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Menus;
using FenveZa.Properties;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A representation of a Slot on a VVF.
    /// </summary>
    public class Slot : ISlot
    {
        /// <summary>
        /// record the slot's parent device
        /// </summary>
        private readonly Device _device;

        /// <summary>
        /// Add a logger object.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Create a Slot on a known VVF.
        /// </summary>
        /// <param name="slot">slot from Database</param>
        /// <param name="device">parent device</param>
        /// <param name="cache">Database client cache of slot devices</param>
        internal Slot(DatabaseCache cache, DatabaseServices.Slot slot, Device device)
        {
            // The cache supplies the option devices that Available filters, and the database
            // record supplies Number, SlotType, Required and Prohibited, so both must be set
            // before any of those getters run.
            CommonDatabaseCache = cache;
            DatabaseSlot = slot;
            _device = device;
            // The dictionary is created even when slot is null, so Property, Properties, Caption
            // and ToolTip still work on a slot with no record and simply find nothing.
            PropertiesDictionary = new Dictionary<string, IProperty>();

            // A null record gives a slot with no properties; the getters that read DatabaseSlot
            // directly (Number, Required, Prohibited, SlotType) still need a record.
            if (slot != null)
            {
                // Property records are walked in database order, and each accepted record is keyed
                // by its Name.
                foreach (DatabaseServices.Property databaseProperty in slot.Properties)
                {
                // validate property
                if (databaseProperty.Type != 7)
                {              
                    // Records of type 7 are skipped above. Types 10, 6 and 8 each get their own
                    // wrapper, and a record of any other type is dropped silently, so it never
                    // shows up in Properties or Property().
                    if (databaseProperty.Type == 10)
                    {
                        // The string wrapper is built from the record alone and needs no parent
                        // device.
                        IProperty property = new StringProperty(databaseProperty);
                        // Dictionary.Add throws ArgumentException on a repeated key, so two
                        // accepted records with the same Name in one slot make the constructor
                        // fail.
                        PropertiesDictionary.Add(property.Name, property);
                        // Each wrapper's change event is chained to this slot, so listeners on the
                        // slot hear about changes to any of its properties; Dispose removes this
                        // same handler again.
                        property.PropertyChanged +=
                            RaisePropertyChanged;
                    }
                    else if (databaseProperty.Type == 6)
                    {
                        // Translatable strings take the parent device because they read their
                        // text, and evaluate their conditions, through it.
                        IProperty property = new TranslatableStringProperty(databaseProperty, _device);
                        PropertiesDictionary.Add(property.Name, property);
                        property.PropertyChanged +=
                            RaisePropertyChanged;

                        // Only conditional strings are hooked to the device's configuration event.
                        // Their Value is worked out from the current device configuration, so a
                        // configuration change has to make them raise PropertyChanged again, and
                        // that then reaches this slot through the handler added above.
                        if (databaseProperty.Conditions.Count > 0)
                        {
                            // The cast cannot fail here because the object was just built as a
                            // TranslatableStringProperty; its two-argument RaisePropertyChanged
                            // ignores the event arguments and raises under its own Name.
                            _device.ConfigurationPropertyChanged +=
                                (property as TranslatableStringProperty).RaisePropertyChanged;
                        }
                    }
                    else if (databaseProperty.Type == 8)
                    {
                        // File properties receive the device too, and they follow the same
                        // conditional hookup as translatable strings.
                        IProperty property = new FileProperty(databaseProperty, device);
                        PropertiesDictionary.Add(property.Name, property);
                        property.PropertyChanged +=
                            RaisePropertyChanged;
                        // As for translatable strings, only records with conditions listen for
                        // configuration changes.
                        if (databaseProperty.Conditions.Count > 0) 
                        {
                            // Dispose unhooks this handler again from the same _device field.
                            _device.ConfigurationPropertyChanged +=
                                (property as FileProperty).RaisePropertyChanged;
                        }
                    }
                }
                }
            }
        }
    
        /// <summary>
        /// The device to which this slot belongs
        /// </summary>
        internal Device ThisDevice
        {
            // This returns the drive or option that owns the slot, which is not the device plugged
            // into it; that one is Device/SlotDevice.
            get { return _device; }
        }

        /// <summary>
        /// object used to populate options table
        /// </summary>
        private DatabaseCache CommonDatabaseCache { get; set; }

        /// <summary>
        /// Database slot record
        /// </summary>
        private DatabaseServices.Slot DatabaseSlot { get; set; }

        /// <summary>
        /// slot device instance from a server
        /// </summary>
        private IDevice SlotDevice { get; set; }

        /// <summary>
        /// Private dictionary instance to hold the properties.
        /// </summary>
        private IDictionary<string, IProperty> PropertiesDictionary { get; set; }

        /// <summary>
        /// Pass up changed events.
        /// </summary>
        private void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copying the delegate to a local first means a subscriber that unsubscribes on
            // another thread between the null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChangedEvent;
            if (handler != null)
            {
                // The sender is replaced with this slot, but the original event arguments are
                // passed on unchanged, so listeners see the inner property's name, or "Slot" when
                // the Device setter raises it.
                handler(this, e);
            }
        }

        /// <summary>
        /// this object can be used to control access to variables for multi-threaded programs.
        /// </summary>
        private readonly object _objectLock = new object();

        /// <summary>
        /// The property changed event lock.
        /// </summary>
        private event PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// Raised when a property of the slot has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // The add and remove accessors take _objectLock, so subscriptions from several threads
            // do not lose each other's handlers; raising the event reads the backing field without
            // the lock.
            add { lock (_objectLock) { PropertyChangedEvent += value; } }
            remove { lock (_objectLock) { PropertyChangedEvent -= value; } }
        }

        /// <summary>
        /// Get all menus associated with the slot.
        /// </summary>
        /// <returns>A collection of Menu</returns>
        public List<IMenu> GetMenus()
        {
            // A new list is built on every call, so callers may change it without affecting the
            // device's menus.
            List<IMenu> menus = new List<IMenu>();
            foreach (IMenu menu in ThisDevice.Menus)
            {
                // Menus are matched only by slot number among the owning device's menus; an empty
                // list means the device has no menu tagged with this slot.
                if (menu.SlotNumber == Number)
                {
                    menus.Add(menu);
                }
            }
            return menus;
        }

        /// <summary>
        /// The parameter menu number of the overlay menu associated with the
        /// specified MenuSubType and index.
        /// </summary>
        /// <param name="type"> The MenuSubType of the overlay menu to return</param>
        /// <param name="index"> The index of the overlay menu to return</param>
        /// <returns>The overlay menu</returns>
        internal Menu GetOverlayMenu(FenveZa.Menus.MenuSubType type, int index)
        {
            // Returns null when no menu matches or when the guard below fails.
            Menu overlayMenu = null;
            // Device here is the plugged-in device, not the owner. Overlay menus are only looked
            // up when an option is plugged in and Status reports Ok, so a prohibited or mismatched
            // option gives null.
            if (Device != null && Device.Type == DeviceType.Option && Status == SlotStatus.Ok)
            {
                // The counter i counts only menus of the requested type, so index picks the n-th
                // matching menu. For example, with overlay menus of types A, B, A and a request
                // for type A with index 1, the loop skips B and returns the third menu.
                int i = 0;
                foreach (IMenu menu in (Device as Device).OverlayMenus)
                {
                    // Entries that are not the concrete Menu class are passed over and do not move
                    // the counter.
                    if (menu is Menu && menu.Type == type)
                    {
                        // Index is zero based; a negative or too large index runs the loop to its
                        // end and returns null.
                        if (i == index)
                        {
                            overlayMenu = menu as Menu;
                            break;
                        }
                        i++;
                    }
                }
            }
            return overlayMenu;
        }

        /// <summary>
        /// Get the menu number of the setup menu for this slot
        /// </summary>
        /// <returns>The menu number of the setup menu, otherwise 0.</returns>
        internal int SetupMenuNumber
        {
            get
            {
                // Zero means "no setup menu", so callers must treat 0 as absent rather than as a
                // menu number.
                int setupMenu = 0;
                foreach (IMenu menu in ThisDevice.Menus)
                {
                    // Only the first menu matching both this slot number and the OptionSetup
                    // subtype counts; any later ones are ignored.
                    if (menu.SlotNumber == Number && menu.Type == MenuSubType.OptionSetup)
                    {
                        setupMenu = menu.Number;
                        break;
                    }
                }
                return setupMenu;
            }
        }

        /// <summary>
        /// Slot number (IEC 61131-3 style, i.e. 1 based).
        /// </summary>
        public int Number 
        {
            // This reads the record without a null check, so it throws on a slot built with a null
            // record.
            get { return DatabaseSlot.Number; }
        }

        /// <summary>
        /// Required Devices.
        /// </summary>
        public IEnumerable<FenveZa.Devices.IClassifier> Required
        {
            // Exposed straight from the record; Available and Status apply wildcard rules to these
            // entries in which a negative Product or Version matches anything.
            get { return DatabaseSlot.Required; }
        }

        /// <summary>
        /// Prohibited devices.
        /// </summary>
        public IEnumerable<FenveZa.Devices.IClassifier> Prohibited
        {
            get { return DatabaseSlot.Prohibited; }
        }

        /// <summary>
        /// A set of available Devices for this slot.
        /// </summary>
        public IEnumerable<IClassifier> Available
        {
            get 
            {
                // Slots on anything other than a drive always return this list empty, because only
                // drives hold options.
                List<IClassifier> availables = new List<IClassifier>();
                // The filter has three branches in priority order. A non-empty Required list is a
                // whitelist, and then Prohibited is not consulted at all. Otherwise a non-empty
                // Prohibited list is a blacklist over all cached options. Otherwise every cached
                // option is offered.
                if (ThisDevice.Type == DeviceType.Drive)
                {
                    // Each required classifier adds its matches separately, so an option matched
                    // by two required entries is added twice.
                    if (DatabaseSlot.Required.Count > 0)
                    {
                        // For example, a required entry with family F and product -1 adds every
                        // cached option of family F; family F with product 3 and version -1 adds
                        // options of F/3 in any version; F/3/2 adds only that exact version.
                        foreach (DatabaseServices.Classifier required in DatabaseSlot.Required)
                        {
                            // always add Required slot items
                            foreach (IClassifier option in CommonDatabaseCache.OptionsDevices)
                            {
                                // Family must always match; Product and Version are only compared
                                // when the required entry does not leave them open with a negative
                                // value.
                                if (required.Family.Equals(option.Family))
                                {
                                    // Family Match
                                    if (required.Product.Value < 0)
                                    {
                                        // Wildcard: Product & Version
                                        availables.Add(option);
                                        // This moves on to the next option; the product and
                                        // version checks below are not needed once the wildcard
                                        // has matched.
                                        continue;
                                    }

                                    // Here the required Classifier's Equals is called on the
                                    // option's Product and Version, while the prohibited branch
                                    // compares the .Value numbers directly.
                                    if (required.Product.Equals(option.Product))
                                    {
                                        // Product Match
                                        if (required.Version.Value < 0)
                                        {
                                            // Wildcard: Version
                                            availables.Add(option);
                                        }
                                        else
                                        {
                                            // Compare version
                                            if (required.Version.Equals(option.Version.Value))
                                            {
                                                // Version Match
                                                availables.Add(option);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                    else if (DatabaseSlot.Prohibited.Count > 0)
                    {
                        // all options without a prohibited state
                        availables.AddRange (CommonDatabaseCache.OptionsDevices);
                        // remove any prohibited
                        foreach (IClassifier prohibited in Prohibited)
                        {
                            // Walking backwards lets RemoveAt drop the current item without
                            // skipping the next one, because only indexes above i shift.
                            for (int i = availables.Count - 1; i >= 0; --i)
                            {
                                IClassifier available = availables[i];
                                // The same wildcard rules as the required branch apply, but
                                // matching entries are removed instead of added.
                                if (prohibited.Family.Value == available.Family.Value)
                                {
                                    // Family Match
                                    if (prohibited.Product.Value < 0)
                                    {
                                        // Wildcard: Product & Version
                                        availables.RemoveAt(i);
                                        // After the removal this goes straight to the next lower
                                        // index, so a removed entry is never compared against the
                                        // product and version checks.
                                        continue;
                                    }

                                    // A non-negative prohibited product narrows the match to one
                                    // product; a negative version then removes every version of
                                    // it.
                                    if (prohibited.Product.Value == available.Product.Value)
                                    {
                                        // Product Match
                                        if (prohibited.Version.Value < 0)
                                        {
                                            // Wildcard: Version
                                            availables.RemoveAt(i);
                                        }
                                        else
                                        {
                                            // Compare version
                                            if (prohibited.Version.Value == available.Version.Value)
                                            {
                                                // Version Match
                                                availables.RemoveAt(i);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        // all options
                        availables.AddRange (CommonDatabaseCache.OptionsDevices);
                    }
                }
                // The result is a fresh list, and entries can repeat when several required
                // classifiers match the same option.
                return availables;
            }
        }

        /// <summary>
        /// Remove the device
        /// </summary>
        /// <returns>true on device change</returns>
        private bool UnPlugOption()
        {
            // False means nothing was plugged in, so the Device setter skips its post-processing
            // and raises no "Slot" change.
            bool handled = false;
            if (SlotDevice != null)
            {
                // The option's slot 1 is the one that points back at its drive; that back link is
                // cleared through that slot's own Device setter.
                ISlot drive = SlotDevice.Slot(1);
                if (drive != null)
                {
                    // Assigning null here runs the Device setter of the option's slot, which
                    // handles the option side of the unplug.
                    drive.Device = null;
                }

                (SlotDevice as Device).InvalidateMenuIdentifiers();
                (SlotDevice as Device).ParentDrive = null;
                (SlotDevice as Device).SlotNumber = 0;
                // The option's parent drive and slot number are cleared before this slot forgets
                // it, so the option is left standing on its own.
                SlotDevice = null;

                handled = true;
            }
            
            return handled;
        }

        /// <summary>
        /// Configure the device to be plugged into this slot
        /// </summary>
        /// <param name="slotDevice">a device to be plugged into the slot</param>
        /// <returns>true on device change</returns>
        private bool PlugInOption(IDevice slotDevice)
        {
            // The option is linked to this drive before it is checked, and the block at the end
            // undoes that link if the check fails.
            bool handled = false;
            // options connect to parent drive
            SlotDevice = slotDevice;
            (SlotDevice as Device).DeviceRelationship = 
                DatabaseClient.Device.Relationship.Child;
            (SlotDevice as Device).InvalidateMenuIdentifiers();
            (SlotDevice as Device).ParentDrive = ThisDevice;
            (SlotDevice as Device).SlotNumber = Number;

            // When the drive reports a usable value provider, the option has to open the per-slot
            // provider and identify itself before it is accepted; otherwise it is linked without
            // any check.
            if (ThisDevice.ValueProviderOk)
            {
                bool defconfig = false;
                try
                {
                    // The provider is fetched by this slot's number, so every slot of a drive has
                    // its own provider.
                    IValueProvider valueProvider = ThisDevice.GetSlotValueProvider(Number);
                    // A missing provider or a false State is turned into an exception, so it goes
                    // down the same logged failure path as errors thrown while opening.
                    if (valueProvider == null || valueProvider.State == false)
                    {
                        throw new DatabaseClientException(
                            "Slot value provider state failed.",
                            TraceEventType.Error,
                            DatabaseClientException.EventId.Slot);
                    }
                    // Identified is read after the open call, so it reflects whether the provider
                    // could identify the option.
                    SlotDevice.OpenValueProvider(valueProvider);
                    // Any exception leaves defconfig false, which closes the provider and rejects
                    // the option below.
                    defconfig = (SlotDevice as Device).Identified; 
                }
                catch (Exception e)
                {
                    Log.Warn(e.Message);
                }

                // Only an identified option gets its back link to this drive; the back link
                // failing to exist (no slot 1) also leaves handled false.
                if (defconfig)
                {
                    // default configuration
                    ISlot drive = SlotDevice.Slot(1);
                    if (drive != null)
                    {
                        // This assignment runs the Device setter of the option's slot 1, which
                        // links the drive on the option side.
                        drive.Device = ThisDevice;
                        handled = true;
                    }
                }
                else
                {
                    // disconnect
                    SlotDevice.CloseValueProvider();
                }
            }
            else
            {
                // non limited
                ISlot drive = SlotDevice.Slot(1);
                // Without a value provider the option is accepted as long as it has a slot 1 to
                // point back at this drive.
                if (drive != null)
                {
                    drive.Device = ThisDevice;
                    handled = true;
                }
            }

            // A rejected option is put back to a stand-alone state: Parent relationship, no parent
            // drive, slot number 0 and not held by this slot. Its menu identifiers stay
            // invalidated.
            if ((handled == false && SlotDevice != null))
            {
                (SlotDevice as Device).DeviceRelationship = DatabaseClient.Device.Relationship.Parent;
                (SlotDevice as Device).ParentDrive = null;
                (SlotDevice as Device).SlotNumber = 0;
                // With SlotDevice cleared, the Device getter and Status report this slot as empty
                // again.
                SlotDevice = null;
            }
            return handled;
        }

        /// <summary>
        /// Clear the device option
        /// </summary>
        /// <returns>true on device change</returns>
        private bool UnPlugDrive()
        {
            // Used on an option's slot; false when no drive is recorded, so nothing is raised.
            bool handled = false;
            if (SlotDevice != null)
            {
                SlotDevice = null;
                // The owning option closes its own value provider, because that provider came from
                // the drive being removed.
                ThisDevice.CloseValueProvider();
                // The owning option goes back to being a stand-alone parent device.
                ThisDevice.DeviceRelationship = DatabaseClient.Device.Relationship.Parent;
                handled = true;
            }
            
            return handled;
        }

        /// <summary>
        /// Setup the parent device option
        /// </summary>
        /// <returns>true on device change</returns>
        private bool PlugInDrive(IDevice value)
        {
            // Linking an option to its drive does no checking of its own and always reports a
            // change; the drive side runs its checks in PlugInOption.
            SlotDevice = value;
            // The relationship set here is the one that UnPlugDrive sets back to Parent.
            ThisDevice.DeviceRelationship = DatabaseClient.Device.Relationship.Child;
            return true;
        }

        /// <summary>
        /// Update the value provider and membership if necessary.
        /// This is called when parent value providers allow the slot
        /// to go online (provider state is true).
        /// </summary>
        /// <returns>true if handled otherwise false</returns>
        internal bool UpdateDeviceValueProvider()
        {
            // True means the plugged device ended up with a working slot provider, or already had
            // it.
            bool handled = false;
            // is there anything to do?
            if (SlotDevice == null)
            {
                // An empty slot has nothing to connect.
                return false;
            }

            // if slot has a value provider check state
            if (ThisDevice.ValueProviderOk)
            {
                try
                {
                    // The provider is fetched again each time because the drive may have replaced
                    // it since the option was plugged in.
                    IValueProvider valueProvider = ThisDevice.GetSlotValueProvider(Number);
                    // Reference equality on the provider skips reopening when the option already
                    // holds this exact instance.
                    if (valueProvider == SlotDevice.ValueProvider)
                    {
                        // already setup, no need to do anything
                        handled = true;
                    }
                    else
                    {
                        // A null provider fails this check by throwing, and like any exception
                        // here it is caught below, so it still ends in the disconnect path.
                        if (valueProvider.State == false)
                        {
                            throw new DatabaseClientException(
                                "Slot value provider state failed.",
                                TraceEventType.Error,
                                DatabaseClientException.EventId.Slot);
                        }
                        // Opening the provider lets the option identify itself; handled stays
                        // false unless Identified becomes true.
                        SlotDevice.OpenValueProvider(valueProvider);
                        // Identified becomes the result, so an option that fails to identify is
                        // unplugged below.
                        handled = (SlotDevice as Device).Identified; 
                    }
                }
                catch (Exception e)
                {
                    Log.Warn(e.Message);
                }

                // On failure the option is closed and fully unlinked, as in PlugInOption's
                // rollback, but its back link in slot 1 is cleared as well.
                if (handled == false)
                {
                    // disconnect if failed
                    SlotDevice.CloseValueProvider();
                    // Clearing slot 1 of the option runs that slot's own Device setter and removes
                    // the back link to this drive.
                    ISlot drive = SlotDevice.Slot(1);
                    if (drive != null)
                    {
                        drive.Device = null;
                    }
                    (SlotDevice as Device).DeviceRelationship = DatabaseClient.Device.Relationship.Parent;
                    (SlotDevice as Device).ParentDrive = null;
                    (SlotDevice as Device).SlotNumber = 0;
                    // The slot becomes empty, so the next Status call reports Empty or
                    // MissingRequired.
                    SlotDevice = null;
                }
            }
            else
            {
                // When the drive has no usable provider, the plugged device's provider is closed
                // but the device stays plugged in and the method returns false.
                SlotDevice.CloseValueProvider();
            }

            return handled;
        }

        /// <summary>
        /// The device on this slot.
        /// </summary>
        public IDevice Device
        {
            get { return SlotDevice; }
            set
            {
                // Any slot change before configuration is finished moves the owning device into
                // the SlotChange control state; once the configuration state is x3ConfigDone the
                // state is left as it is.
                if (ThisDevice.ConfigurationState != ConfigurationState.x3ConfigDone)
                {
                    // This happens before the plug logic, so the state is set even when the
                    // assignment turns out to change nothing.
                    ThisDevice.State = DatabaseClient.Device.ControlState.SlotChange;
                }
                bool handled = false;
                // Drive slots hold options and option slots hold drives; owners of any other type
                // ignore the assignment and raise nothing.
                if (ThisDevice.Type == DeviceType.Drive)
                {
                    // a drive
                    if (value == null)
                    {
                        // uninstall
                        handled = UnPlugOption();
                    }
                    else if (value != SlotDevice)
                    {
                        // replace
                        handled = UnPlugOption();
                        // A replacement reports a change when either the old option was removed or
                        // the new one was accepted, so a rejected new option after an unplug still
                        // counts as a change.
                        if (PlugInOption(value))
                        {
                            handled = true;
                        }
                    }


                    // option processing is complete so perform post processing
                    if (handled == true)
                    {
                        // re-validate the user selections becauses an option has been installed/update to the drive
                        ListProperty drive_category = (ThisDevice.Property("Category") as ListProperty);
                        // The drive's Category list property is asked to re-announce itself so
                        // that selections which depend on the fitted options are checked again; a
                        // drive without a Category ListProperty skips this.
                        if (drive_category != null)
                        {
                            // The null event arguments are passed straight to the list property's
                            // RaisePropertyChanged.
                            drive_category.RaisePropertyChanged(this, null);
                        }

                        // notify slot change complete
                        Device slotDevice = SlotDevice as Device;
                        // After a plain unplug SlotDevice is null, so SlotChangeComplete is only
                        // called on a device that is still plugged in.
                        if (slotDevice != null)
                        {
                            // This is called after the Category refresh, so the plugged device is
                            // told last, once the drive's own properties have been re-announced.
                            slotDevice.SlotChangeComplete();
                        }
                    }
                }
                else if (ThisDevice.Type == DeviceType.Option)
                {
                    // an option
                    if (value == null)
                    {
                        // uninstall
                        handled = UnPlugDrive();
                    }
                    else if (value != SlotDevice)
                    {
                        // install/update
                        handled = PlugInDrive(value);
                    }
                }


                // notify of property change
                if (handled == true)
                {
                    // The "Slot" name lets listeners tell this change apart from forwarded
                    // property changes, which keep their own property names.
                    RaisePropertyChanged(this, new PropertyChangedEventArgs("Slot"));
                }
            }
        }

        /// <summary>
        /// A slot status.
        /// </summary>
        public SlotStatus Status
        {
            get 
            { 
                // Ok is the default that the branches below may replace; a drive slot holding an
                // option with empty Required and Prohibited lists stays Ok.
                SlotStatus status = SlotStatus.Ok;
                // empty slot, unless the slot requires a device
                if (Device == null)
                {
                    // An empty slot is only a problem when the record lists at least one required
                    // classifier.
                    status = DatabaseSlot.Required.Count == 0 ? SlotStatus.Empty : SlotStatus.MissingRequired;
                }
                
                // drives
                else if (ThisDevice.Type == DeviceType.Drive)
                {
                    // check for option type
                    if (Device.Type == DeviceType.Option)
                    {
                        // option, check required/prohibited
                        foreach (DatabaseServices.Classifier required in Required)
                        {
                            // Each required entry first marks the slot MissingRequired, so the
                            // status stays that way unless one of the entries matches. For
                            // example, with the option classified as 2/5/1, entry 2/-1/-1 matches
                            // on family alone, 2/5/-1 on family and product, and 2/5/3 does not
                            // match.
                            status = SlotStatus.MissingRequired;
                            // Family must match in all three tests; a negative Product only counts
                            // as a wildcard when Version is also negative.
                            if (
                                Device.Classifier.Family.Value == required.Family.Value &&
                                required.Product.Value < 0 &&
                                required.Version.Value < 0
                                )
                            {
                                status = SlotStatus.Ok;
                                break;
                            }
                            // compare product
                            if (
                                Device.Classifier.Family.Value == required.Family.Value &&
                                Device.Classifier.Product.Value == required.Product.Value &&
                                required.Version.Value < 0
                                )
                            {
                                status = SlotStatus.Ok;
                                break;
                            }
                            // compare version
                            if (
                                Device.Classifier.Family.Value == required.Family.Value &&
                                Device.Classifier.Product.Value == required.Product.Value &&
                                Device.Classifier.Version.Value == required.Version.Value
                                )
                            {
                                status = SlotStatus.Ok;
                                break;
                            }
                        }
                        // Prohibited is checked after Required and overrides it, so an option that
                        // is both required and prohibited is reported as Prohibited.
                        foreach (DatabaseServices.Classifier prohibited in Prohibited)
                        {
                            // These are the same three wildcard tests as for Required, and the
                            // first hit ends the loop.
                            if (
                                Device.Classifier.Family.Value == prohibited.Family.Value &&
                                prohibited.Product.Value < 0 &&
                                prohibited.Version.Value < 0
                                )
                            {
                                status = SlotStatus.Prohibited;
                                break;
                            }
                            // compare product
                            if (
                                Device.Classifier.Family.Value == prohibited.Family.Value &&
                                Device.Classifier.Product.Value == prohibited.Product.Value &&
                                prohibited.Version.Value < 0
                                )
                            {
                                status = SlotStatus.Prohibited;
                                break;
                            }
                            // compare version
                            if (
                                Device.Classifier.Family.Value == prohibited.Family.Value &&
                                Device.Classifier.Product.Value == prohibited.Product.Value &&
                                Device.Classifier.Version.Value == prohibited.Version.Value
                                )
                            {
                                status = SlotStatus.Prohibited;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // plugged into a drive, check for disabled slot
                        status = SlotStatus.Disabled;
                    }
                }
                
                // options
                else if (ThisDevice.Type == DeviceType.Option)
                {
                    // An option slot is Ok only when a drive is plugged into it; any other kind of
                    // device marks it Disabled.
                    if (Device.Type == DeviceType.Drive)
                    {
                        status = SlotStatus.Ok;
                    }
                    else
                    {
                        status = SlotStatus.Disabled;
                    }
                }
                else
                {
                    // Owners that are neither drive nor option report Disabled whenever something
                    // is plugged in.
                    status = SlotStatus.Disabled;
                }
                return status;
            }
        }

        /// <summary>
        /// A friendly name for use by menus
        /// </summary>
        public string Caption
        {
            get 
            {
                IProperty property;
                // A slot whose record has no "Caption" property gives an empty string rather than
                // null.
                if (!PropertiesDictionary.TryGetValue("Caption", out property))
                {
                    return "";
                }
                // The stored property is cast to IStringProperty, which both StringProperty and
                // TranslatableStringProperty implement, so a translatable caption is returned in
                // its evaluated form.
                return (property as IStringProperty).Value;
            }
        }

        /// <summary>
        /// Help text
        /// </summary>
        public string ToolTip
        {
            get 
            {
                IProperty property;
                if (!PropertiesDictionary.TryGetValue("ToolTip", out property))
                {
                    return "";
                }
                return (property as IStringProperty).Value;
            }
        }

        /// <summary>
        /// Type of slot
        /// </summary>
        public SlotType SlotType
        {
            // The record's numeric slot type is cast straight to the SlotType enum, so a number
            // with no matching member still gets through as an unnamed enum value.
            get { return (SlotType)DatabaseSlot.SlotType; }
        }

        /// <summary>
        /// Parent Device
        /// </summary>
        public IDevice ParentDevice
        {
            get { return ThisDevice; }
        }

        /// <summary>
        /// Get a slot property.
        /// </summary>
        /// <param name="name">Name of property to get</param>
        /// <returns>IProperty representing the property or if 
        /// not exist returns null</returns>
        public IProperty Property(string name)
        {
            IProperty property = null;
            // Name lookup is exact and follows the dictionary's default string comparison; a
            // missing name gives null.
            if (PropertiesDictionary.ContainsKey(name))
            {
                property = PropertiesDictionary[name];
            }
            return property;
        }

        /// <summary>
        /// Get a list of properties for this slot.
        /// </summary>
        /// <returns>IProperty's representing the properties.</returns>
        public IEnumerable<IProperty> Properties
        {
            // This returns the live Values collection of the dictionary, not a copy.
            get { return (PropertiesDictionary.Values); }
        }

        // IDisposable
        /// <summary>
        /// Dispose of the slot.
        /// </summary>
        public void Dispose()
        {
            // Each wrapper is unhooked from this slot, and conditional wrappers from the owning
            // device's configuration event, undoing what the constructor set up.
            foreach (IProperty property in PropertiesDictionary.Values)
            {
                if (property is StringProperty)
                {
                    property.PropertyChanged -=
                    RaisePropertyChanged;
                }
                else if (property is TranslatableStringProperty)
                {
                    property.PropertyChanged -=
                        RaisePropertyChanged;
                    // Removing is done for every translatable or file property, including ones
                    // without conditions that were never added; removing a handler that is not
                    // subscribed leaves a C# event unchanged.
                    _device.ConfigurationPropertyChanged -=
                                (property as TranslatableStringProperty).RaisePropertyChanged;
                }
                else if (property is FileProperty)
                {
                    property.PropertyChanged -=
                        RaisePropertyChanged;
                    _device.ConfigurationPropertyChanged -=
                                (property as FileProperty).RaisePropertyChanged;
                }
            }
        }
    }
}
