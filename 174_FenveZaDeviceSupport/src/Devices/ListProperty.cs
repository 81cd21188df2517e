/*
 * ListProperty holds one entry of an enumeration as a DatabaseEnum in _value, backed by a database
 * property and its owning device. The constructor picks the starting entry from the property's raw
 * value. Writes through Value either go to the bound device parameter or pass through UpdateValue,
 * which matches the number and raises a change notification. SynchroniseCopyPropertyToParameter
 * copies the held entry back to the bound parameter when values come from a file.
 */
namespace FenveZa.DeviceSupport.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.DeviceSupport.Devices.Internal.Database;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Properties;

    internal class ListProperty : PropertyBase, IListProperty
    {
        /// <summary>
        /// Initialise the instance with the given database property wrapper.
        /// </summary>
        /// <param name="property">Database property wrapper.</param>
        /// <param name="device">Device that owns the database property.</param>
        internal ListProperty(DatabaseProperty property, Device device)
            : base(property)
        {
            Device = device;
            // With a value list, the raw property value is treated as a position in that list: a
            // raw value of 2 selects the third entry.
            if (DatabaseProperty.Values.Any())
            {
                var valueIndex = Convert.ToInt32(property.Value);
                _value = DatabaseProperty.Values[valueIndex];
            }
            else
            {
                // With no value list, an entry is built straight from the raw number with an empty
                // name.
                _value = DatabaseEnum.GetEnum(Convert.ToInt32(property.Value), String.Empty);
            }
        }

        private Device Device { get; }

        /// <summary>
        /// Get device configuration binding information.
        /// </summary>
        internal DatabaseBinding Binding
        {
            get { return DatabaseProperty.Binding; }
        }

        /// <summary>
        /// Copy the property value to the bound parameter when values are provided by a file.
        /// </summary>
        internal void SynchroniseCopyPropertyToParameter()
        {
            // Copying happens only when a binding exists and the device gets its values from a
            // file; otherwise nothing is written.
            if(Binding != null && Device.IsFileValueProvider)
            {
                Device.SetValue(Binding.Menu, Binding.Parameter, new PValue(_value), true);
            }
        }

        /// <summary>
        /// Update the property value.
        /// </summary>
        /// <param name="value"></param>
        internal void UpdateValue(PValue value)
        {
            // hasValue records whether the number matched an entry, and update whether _value
            // changed; a status other than Ok skips all of this and raises nothing.
            bool hasValue = false;
            bool update = false;
            if (value.Status == ValueStatus.Ok)
            {
                if (DatabaseProperty.Values.Any())
                {
                    foreach (var dbValue in DatabaseProperty.Values)
                    {
                        // Here entries are matched by their Value field, not by position: an
                        // incoming 5 selects the entry whose Value is 5.
                        if (value.AsLong == dbValue.Value)
                        {
                            if (_value.Value != dbValue.Value)
                            {
                                _value = dbValue;
                                update = true;
                            }

                            hasValue = true;
                            break;
                        }
                    }
                }
                else
                {
                    if (_value.Value != value.AsInt)
                    {
                        _value = DatabaseEnum.GetEnum(value.AsLong, String.Empty);
                        update = true;
                    }

                    hasValue = true;
                }

                // A number that matches no listed entry leaves _value unchanged but still raises
                // the notification, as does a real change.
                if (update || !hasValue)
                {
                    RaisePropertyChanged(Name);
                }
            }
        }

        #region Overrides of Object
        public override string ToString()
        {
            return Value.Name;
        }
        #endregion

        #region FenveZa.Device.ListProperty Members

        /// <summary>
        /// Get or set property value.
        /// </summary>
        public IEnum Value
        {
            get { return _value; }

            set
            {
                if (Binding != null)
                {
                    // With a comms provider the value is only sent to the device parameter; _value
                    // is not changed in this branch.
                    if (Device.IsCommsValueProvider)
                    {
                        Device.SetValue(Binding.Menu, Binding.Parameter, new PValue(value.Value), true);
                    }
                    else if (Device.IsFileValueProvider)
                    {
                        // Offline download-to-drive is allowed to update connected parameters.
                        if(Device.ConfigurationState == FenveZa.Devices.ConfigurationState.DriveConfiguringOffline)
                        {
                            // While configuring offline, the bound parameter is set directly as
                            // well as the local value below.
                            Device.Parameter(Binding.Menu, Binding.Parameter).Value = new PValue(value.Value);
                        }

                        UpdateValue(new PValue(value.Value));
                    }
                    else
                    {
                        UpdateValue(new PValue(value.Value));
                    }
                }
                else
                {
                    // Without a binding the property only keeps its own value.
                    UpdateValue(new PValue(value.Value));
                }
            }
        }

        /// <summary>
        /// Get set of supported value.
        /// </summary>
        public IEnumerable<IEnum> List
        {
            get { return DatabaseProperty.Values; }
        }

        /// <summary>
        /// Reset property to default value.
        /// </summary>
        public override void Reset()
        {
        }

        #endregion

        #region Implementation

        private DatabaseEnum _value;

        #endregion
    }
}
