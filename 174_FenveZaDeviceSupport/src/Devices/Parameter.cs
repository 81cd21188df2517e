/*
 * Rebuilds a database parameter's property dictionary and group list each time DatabaseParameter
 * is assigned, starting in the constructor. Each database item becomes a property object, chosen
 * by the item's type and name. Items that depend on device state are hooked to the device's
 * configuration, variable, destination or unit change events. Every stored property forwards its
 * PropertyChanged to this parameter. A fixed RequestedUpdateRate property is added last, and
 * groups are resolved by name through the device. Dispose calls Unsubscribe once and always passes
 * on to the base dispose.
 */
using System;
using FenveZa.Common.Devices;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Devices
{
    /// <summary>
    /// A parameter of a database device in the device's language: its properties (value, limits,
    /// texts, unit) and groups come from the device database.
    /// </summary>
    internal class Parameter : ParameterBase
    {
        /// <summary>
        /// The initial RequestedUpdateRate given to every parameter.
        /// </summary>
        private const int DefaultUpdateRate = 500;

        /// <summary>
        /// Set once Dispose has run, so a second Dispose returns at once and the base dispose runs
        /// only once.
        /// </summary>
        private bool _disposed;
        private DatabaseParameter _databaseParameter;

        /// <summary>
        /// Goes through the DatabaseParameter setter, so the properties and groups are built at
        /// construction.
        /// </summary>
        internal Parameter(MenuBase menu, DatabaseParameter databaseParameter)
            : base(menu)
        {
            DatabaseParameter = databaseParameter;
        }

        internal DatabaseParameter DatabaseParameter
        {
            get
            {
                return _databaseParameter;
            }
            set
            {
                // Handlers of the previous properties are removed even for null; a null value then
                // leaves the previous parameter in place.
                Unsubscribe();
                if (value == null)
                {
                    return;
                }

                // Menu comes from the base class; the same device serves every factory call and
                // event subscription below.
                var device = Menu.DatabaseDevice;
                _databaseParameter = value;
                // The collections are cleared, so a new assignment replaces the previous
                // properties and groups instead of merging with them. UnitId is reset so that a
                // parameter without a Unit item ends with no unit.
                PropertiesDictionary.Clear();
                GroupsList.Clear();
                UnitId = 0;
                // Every branch that reaches the dictionary code below assigns property; the
                // branches that do not assign it use continue.
                IProperty property;
                foreach (var item in _databaseParameter.Properties)
                {
                    switch (item.Type)
                    {
                        case PropertyType.EnumType:
                            // Mnemonic lists are read through the device's mnemonics.
                            continue;
                        case PropertyType.String:
                            property = StringProperty.GetProperty(item);
                            break;
                        case PropertyType.TranslatableString:
                            property = TranslatableStringProperty.GetProperty(item, device);
                            // Only items with at least one condition get the configuration
                            // handler; a null Conditions makes the test false.
                            if (item.Conditions?.Count > 0)
                            {
                                device.ConfigurationPropertyChanged += ((TranslatableStringProperty)property).RaisePropertyChanged;
                            }
                            break;
                        case PropertyType.File:
                            property = FileProperty.GetProperty(item, device);
                            if (item.Conditions?.Count > 0)
                            {
                                device.ConfigurationPropertyChanged += ((FileProperty)property).RaisePropertyChanged;
                            }
                            break;
                        default:
                            if (item.Name == "Unit")
                            {
                                // The unit is kept as an id; zero or less means no unit.
                                UnitId = Convert.ToInt32(item.Value);
                                SubscribeUnit(device);
                                continue;
                            }

                            // The Value item gets its own new ValueProperty bound to this
                            // parameter, without the shared factory and without device event
                            // handlers.
                            if (item.Name == "Value")
                            {
                                property = new ValueProperty(item, device, this);
                                break;
                            }

                            // The checks run in order, and only the first match subscribes.
                            // Conditions come first. A variable reference comes next and listens
                            // to both configuration and variable changes. Last is a Destination
                            // item, which listens only when its value is true; a Destination item
                            // whose value is false gets no handler.
                            property = ConstantValueProperty.GetProperty(item, device, this);
                            if (item.Conditions?.Count > 0)
                            {
                                device.ConfigurationPropertyChanged += ((ConstantValueProperty)property).RaisePropertyChanged;
                            }
                            else if (item.Reference?.Type == "Variable")
                            {
                                device.ConfigurationPropertyChanged += ((ConstantValueProperty)property).RaisePropertyChanged;
                                device.VariablePropertyChanged += ((ConstantValueProperty)property).RaisePropertyChanged;
                            }
                            else if (item.Name == "Destination" && ((ConstantValueProperty)property).Value.AsBool)
                            {
                                device.DestinationPropertyChanged += ((ConstantValueProperty)property).RaisePropertyChanged;
                            }
                            break;
                    }

                    // When two items share a name, the first one is kept and the later one is
                    // neither stored nor hooked to this parameter.
                    if (!PropertiesDictionary.ContainsKey(property.Name))
                    {
                        PropertiesDictionary.Add(property.Name, property);
                        property.PropertyChanged += RaisePropertyChanged;
                    }
                }

                // Always added after the database items with value 500. The indexer replaces any
                // database item of the same name.
                var updateRate = new ValueProperty("RequestedUpdateRate", PropertyType.Int, DefaultUpdateRate.ToString(), device);
                updateRate.SetValue(new PValue(DefaultUpdateRate), false);
                PropertiesDictionary[updateRate.Name] = updateRate;
                updateRate.PropertyChanged += RaisePropertyChanged;

                // Groups the device does not know are skipped.
                foreach (var databaseGroup in _databaseParameter.Groups)
                {
                    var group = device.Group(databaseGroup.Name);
                    if (group != null)
                    {
                        GroupsList.Add(group);
                    }
                }
            }
        }

        /// <summary>
        /// Name and Number are read from the current database parameter each time, so they follow a
        /// reassignment.
        /// </summary>
        public override string Name => DatabaseParameter.Name;

        public override int Number => DatabaseParameter.Number;

        /// <summary>
        /// The unit texts follow the device language; general-purpose units (a plug-in decides)
        /// also follow the device's unit changes.
        /// </summary>
        private void SubscribeUnit(Device device)
        {
            // A unit id of zero or less, or an id the device cannot look up, leaves the unit
            // without any subscription.
            if (UnitId <= 0)
            {
                return;
            }

            var unit = device.LookupUnit(UnitId, false);
            if (unit == null)
            {
                return;
            }

            // The unit counts as general purpose only when the plug-in has the method and it
            // returns the bool true; a missing method, null or a non-bool result counts as false.
            var isGeneralPurposeUnit = DeviceSupportProvider.PluginProvider.MethodExists("IsGeneralPurposeUnit", device)
                && DeviceSupportProvider.PluginProvider.Method("IsGeneralPurposeUnit", device, UnitId, null) is bool result && result;
            foreach (var unitProperty in unit.Properties)
            {
                unitProperty.PropertyChanged += RaisePropertyChanged;
                // Only PropertyBase unit properties can be hooked to the device's unit changes;
                // the others still forward their own PropertyChanged.
                if (isGeneralPurposeUnit && unitProperty is PropertyBase propertyBase)
                {
                    device.UnitPropertyChanged += propertyBase.RaisePropertyChanged;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                if (disposing)
                {
                    Unsubscribe();
                }

                _disposed = true;
            }
            finally
            {
                // Runs in finally, so the base dispose happens even if Unsubscribe throws; in that
                // case _disposed stays false.
                base.Dispose(disposing);
            }
        }
    }
}
