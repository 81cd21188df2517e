/*
 * Wraps one database parameter record for a menu and turns its property list into live property
 * objects. Assigning DatabaseParameter rebuilds everything: each record item becomes a string,
 * translatable string, file, value or constant property whose PropertyChanged is forwarded through
 * RaisePropertyChanged, and some of them also subscribe to device events. After the loop, two
 * extra properties, RequestedUpdateRate and Time, are added, and the record's group names are
 * resolved through the device into GroupsList. Name and Number read straight from the record, so
 * they need a non-null DatabaseParameter. Dispose routes through the same setter with null.
 */
#region

using System;
using FenveZa.Common.Devices;
using FenveZa.DatabaseServices;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

#endregion

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A parameter in a database device/language.
    /// </summary>
    /// Because this object is supposed to represent a single language/parameter combination,
    /// the name and properties will be language specific. As such, to include linked
    /// language files only the actual language instance needs to be passed.
    public class Parameter : ParameterBase
    {
        private bool _disposed;
        private DatabaseServices.Parameter _databaseParameter;
        /// <summary>
        /// Used twice: as the text default and as the initial value of the RequestedUpdateRate
        /// property.
        /// </summary>
        private const int defaultUpdateRate = 500;

        internal Parameter(MenuBase menu, DatabaseServices.Parameter databaseParameter)
            : base(menu)
        {
            DatabaseParameter = databaseParameter;
        }

        internal DatabaseServices.Parameter DatabaseParameter
        {
            get
            {
                return _databaseParameter;
            }
            set
            {
                // Runs on every assignment before the null check, so a null assignment from
                // Dispose still reaches Unsubscribe. A null value then returns without replacing
                // the stored record or clearing any collection.
                Unsubscribe();
                if (value == null)
                {
                    return;
                }
                var device = Menu.DatabaseDevice;
                _databaseParameter = value;
                // Clearing the dictionary and groups and resetting UnitId makes a reassignment
                // start from an empty state rather than adding to the previous record's
                // properties.
                PropertiesDictionary.Clear();
                GroupsList.Clear();
                UnitId = 0;
                IProperty property;
                foreach (var item in _databaseParameter.Properties)
                {
                    // EnumType items never become properties here.
                    if (item.Type == (int)PropertyType.EnumType) continue;// Skip. We already have them
                    if (item.Type == (int)PropertyType.String)
                    {
                        property = new StringProperty(item);
                        PropertiesDictionary.Add(property.Name, property);
                        property.PropertyChanged += RaisePropertyChanged;
                    }
                    else if (item.Type == (int)PropertyType.TranslatableString)
                    {
                        property = new TranslatableStringProperty(item, device);
                        PropertiesDictionary.Add(property.Name, property);
                        property.PropertyChanged += RaisePropertyChanged;
                        // Only translatable strings that carry conditions also listen to the
                        // device's configuration changes, so they raise a change when the
                        // configuration moves.
                        if (item.Conditions.Count != 0)
                        {
                            device.ConfigurationPropertyChanged += ((TranslatableStringProperty)property).RaisePropertyChanged;
                        }
                    }
                    else if (item.Type == (int)PropertyType.File)
                    {
                        property = new FileProperty(item, device);
                        PropertiesDictionary.Add(property.Name, property);
                        property.PropertyChanged += RaisePropertyChanged;
                        if (item.Conditions.Count != 0)
                        {
                            device.ConfigurationPropertyChanged += ((FileProperty)property).RaisePropertyChanged;
                        }
                    }
                    else if (item.Name == "Unit")
                    {
                        // A Unit item adds no property of its own; it only records the id. An id
                        // of zero or less, or one the device cannot look up, ends handling of this
                        // item.
                        UnitId = Convert.ToInt32(item.Value);
                        if (UnitId <= 0) continue;
                        var unit = device.LookupUnit(UnitId, false);
                        if (unit == null) continue;
                        var pluginMgr = device.PluginsManager;
                        // The plugin method is only invoked when a plugin manager exists and
                        // reports the method; its result is cast to bool.
                        var isGenericUnit = pluginMgr != null && pluginMgr.MethodExists("IsGeneralPurposeUnit") &&
                                            (bool)pluginMgr.Method("IsGeneralPurposeUnit", device, UnitId, null);
                        foreach (var prop in unit.Properties)
                        {
                            // Every unit property forwards its changes. Only general-purpose units
                            // also subscribe string-typed unit properties to the device's unit
                            // events, with TranslatableStringProperty tested before
                            // StringProperty.
                            prop.PropertyChanged += RaisePropertyChanged;
                            if (!isGenericUnit) continue;
                            if (prop is TranslatableStringProperty)
                            {
                                device.UnitPropertyChanged += ((TranslatableStringProperty)prop).RaisePropertyChanged;
                            }
                            else if (prop is StringProperty)
                            {
                                device.UnitPropertyChanged += ((StringProperty)prop).RaisePropertyChanged;
                            }
                        }
                    }
                    else if (item.Name == "Value")
                    {
                        property = new ValueProperty(item, device, this);
                        PropertiesDictionary.Add(property.Name, property);
                        property.PropertyChanged += RaisePropertyChanged;
                    }
                    else
                    {
                        property = new ConstantValueProperty(item, device, this);
                        PropertiesDictionary.Add(property.Name, property);
                        property.PropertyChanged += RaisePropertyChanged;
                        // At most one branch applies, in this order: conditions give configuration
                        // events; otherwise a Variable reference gives both configuration and
                        // variable events; otherwise a Destination item whose value is true gives
                        // destination events.
                        if (item.Conditions.Count != 0)
                        {
                            device.ConfigurationPropertyChanged += ((ConstantValueProperty)property).RaisePropertyChanged;
                        }
                        else if (item.Reference != null && item.Reference.Type == "Variable")
                        {
                            device.ConfigurationPropertyChanged += ((ConstantValueProperty)property).RaisePropertyChanged;
                            device.VariablePropertyChanged += ((ConstantValueProperty)property).RaisePropertyChanged;
                        }
                        else if (item.Name == "Destination"
                            && ((ConstantValueProperty)property).Value.AsBool)
                        {
                            device.DestinationPropertyChanged += ((ConstantValueProperty)property).RaisePropertyChanged;
                        }
                    }
                }

                // Add update rate
                property = new ValueProperty("RequestedUpdateRate", PropertyType.Decimal, defaultUpdateRate.ToString(), Menu.DatabaseDevice);
                ((ValueProperty)property).SetValue(new PValue(defaultUpdateRate), false);
                PropertiesDictionary.Add(property.Name, property);
                property.PropertyChanged += RaisePropertyChanged;

                // Records the local time at the moment of assignment, formatted with the current
                // culture.
                property = new StringProperty("Time") { Value = DateTime.Now.ToString() };
                PropertiesDictionary.Add(property.Name, property);
                property.PropertyChanged += RaisePropertyChanged;

                // Step through item groups
                for (var i = 0; i < _databaseParameter.Groups.Count; i++)
                {
                    // Groups the device does not resolve by name are dropped, so GroupsList can
                    // hold fewer entries than the record lists.
                    var groupName = _databaseParameter.Groups[i].Name;
                    var group = device.Group(groupName);
                    if (group != null)
                    {
                        GroupsList.Add(group);
                    }
                }
            }
        }

        #region Implementation of IParameter

        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        public override string Name { get { return DatabaseParameter.Name; } }

        /// <summary>
        /// Gets the number of the parameter.
        /// </summary>
        public override int Number { get { return DatabaseParameter.Number; } }

        #endregion

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns here and does nothing.
            if (_disposed)
            {
                return;
            }
            try
            {
                if (disposing)
                {
                    // Going through the property setter makes disposal call Unsubscribe.
                    DatabaseParameter = null;
                }
                _disposed = true;
            }
            finally
            {
                // The finally block makes base disposal run even if the setter throws. In that
                // case _disposed stays false.
                base.Dispose(disposing);
            }
        }
    }
}
