using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.DeviceSupport.Mechanical.Motors;
using FenveZa.DeviceSupport.Mechanical.Motors.Custom;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Parameters;
using FenveZa.DeviceSupport.Mechanical.Parameters.Mappings;
using FenveZa.DeviceSupport.Mechanical.Feedback;
using FenveZa.DeviceSupport.Mechanical.Feedback.Custom;
using FenveZa.DeviceSupport.Mechanical.Brakes;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// Defines a class that can be used to construct objects that implement <see cref="IMechanicalDevice"/>
    /// </summary>
    public class MechanicalDeviceBuilder
    {
        /// <summary>
        /// Caches the first non-custom index entry for each device type, so custom builds can take
        /// their default parameter values from the standard entry of the same type.
        /// </summary>
        private class DatabaseStore
        {
            private readonly Dictionary<MechanicalDeviceType, IMechanicalDevice> _cache = new Dictionary<MechanicalDeviceType, IMechanicalDevice>();

            internal IMechanicalDevice GetDefaultEntry(MechanicalDeviceType type)
            {
                // Only successful lookups are cached; a type with no standard entry is searched
                // again on every call and still returns null.
                if (!_cache.ContainsKey(type))
                {
                    // The first matching entry in index order wins, so a second non-custom entry
                    // of the same type is never used as the default source.
                    var found = DeviceSupportProvider.MechanicalDeviceIndex.FirstOrDefault(e => e.Type == type && !e.IsCustom);
                    if (found != null)
                    {
                        _cache.Add(type, found);
                    }
                    else
                    {
                        return null;
                    }
                }

                return _cache[type];
            }
        }

        /// <summary>
        /// Gets the database store.
        /// </summary>
        /// <value>The database store.</value>
        private DatabaseStore Database { get; }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public IDictionary<string, IMechanicalDeviceItem> Items { get; set; } = new Dictionary<string, IMechanicalDeviceItem>();

        /// <summary>
        /// Gets or sets the name of the manufacturer.
        /// </summary>
        /// <value>The name of the manufacturer.</value>
        public string Manufacturer
        {
            get
            {
                // A key that is present but mapped to null also yields null. The value returned is
                // the item's stored string value.
                if (Items.TryGetValue("Manufacturer", out IMechanicalDeviceItem item))
                {
                    return item?.RawValue;
                }

                return null;
            }
            set
            {
                // Replaces any existing "Manufacturer" item outright, including one loaded from a
                // file with its own group or display name.
                MechanicalDeviceInfoStringItem newItem = MechanicalDeviceItem.CreateStringItem("Manufacturer", "Manufacturer", value);
                Items["Manufacturer"] = newItem;
            }
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        public string Model
        {
            get
            {
                if (Items.TryGetValue("Model", out IMechanicalDeviceItem item))
                {
                    return item?.RawValue;
                }

                return null;
            }
            set
            {
                // Replaces any existing "Model" item outright; the key and the item name are both
                // "Model".
                MechanicalDeviceInfoStringItem newItem = MechanicalDeviceItem.CreateStringItem("Model", "Model", value);
                Items["Model"] = newItem;
            }
        }

        /// <summary>
        /// Gets the is custom.
        /// </summary>
        /// <value>The is custom.</value>
        public bool IsCustom { get; }

        /// <summary>
        /// Gets the is new.
        /// </summary>
        /// <value>The is new.</value>
        public bool IsNew { get; }

        /// <summary>
        /// Gets the type of the entry.
        /// </summary>
        /// <value>The type of the entry.</value>
        public MechanicalDeviceType EntryType { get; }

        /// <summary>
        /// Creates a new instance of the class MechanicalDeviceBuilder
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isCustom"></param>
        public MechanicalDeviceBuilder(MechanicalDeviceType type, bool isCustom)
        {
            EntryType = type;
            IsCustom = isCustom;
            // A builder is treated as new exactly when it is custom, so IsNew and IsCustom always
            // start out equal.
            IsNew = isCustom;
            // Each builder gets its own store, so the default-entry cache is never shared between
            // builders.
            Database = new DatabaseStore();
        }

        /// <summary>
        /// Builds the mechanical device using the contents of the builder. Copes with <see cref="MechanicalDeviceType"/> <see cref="MechanicalDeviceSpecification.Custom"/>
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>IMechanicalDevice.</returns>
        public IMechanicalDevice Build(IDeviceParameterAccessor source = null)
        {
            IMechanicalDevice result = null;

            // Thermistor feedback and holding brakes have no custom variant, so IsCustom is
            // ignored for those two types.
            switch (EntryType)
            {
                case MechanicalDeviceType.AsynchronousMotors:
                    result = IsCustom ? new CustomAsynchronousMotor(this) : (IMechanicalDevice)new AsynchronousMotor(this);
                    break;
                case MechanicalDeviceType.PMServoMotors:
                    result = IsCustom ? (IMechanicalDevice)new CustomPermanentMagnetServoMotor(this) : new PermanentMagnetServoMotor(this);
                    break;
                case MechanicalDeviceType.PMProcessMotors:
                    result = IsCustom ? (IMechanicalDevice)new CustomPermanentMagnetProcessMotor(this) : new PermanentMagnetProcessMotor(this);
                    break;
                case MechanicalDeviceType.HybridProcessMotors:
                    result = IsCustom ? (IMechanicalDevice)new CustomHybridProcessMotor(this) : new HybridProcessMotor(this);
                    break;
                case MechanicalDeviceType.ElevatorMotors:
                    result = IsCustom ? (IMechanicalDevice)new CustomElevatorMotor(this) : new ElevatorMotor(this);
                    break;
                case MechanicalDeviceType.ElevatorMotorsNA:
                    result = IsCustom ? (IMechanicalDevice)new CustomElevatorNAMotor(this) : new ElevatorNAMotor(this);
                    break;
                case MechanicalDeviceType.PositionFeedback:
                    result = IsCustom ? (IMechanicalDevice)new CustomEncoderMotorFeedback(this) : new EncoderMotorFeedback(this);
                    break;
                case MechanicalDeviceType.TempFeedback:
                    result = new ThermistorMotorFeedback(this);
                    break;
                case MechanicalDeviceType.HoldingBrake:
                    result = new HoldingMotorBrake(this);
                    break;
                default:
                    // The parameter name reported is the enum type name rather than "type",
                    // because the value comes from EntryType.
                    throw new ArgumentException($"{nameof(EntryType)} value {EntryType} does not have an associated builder", nameof(MechanicalDeviceType));
            }

            // Defaults are copied onto the device after it is constructed, so they overwrite
            // whatever the constructor set from the builder's items.
            if (Database != null)
            {
                if (source != null)
                {
                    // Only custom motors take defaults. Custom encoder feedback is excluded
                    // because it is not an IMotor.
                    if (result is IMotor && IsCustom)
                    {
                        //we're building a Custom Motor from the database source entry for the Product name e.g. Elevator NA -> X-Motor - Custom
                        //so we can set defaults based on our source data.
                        var e = Database.GetDefaultEntry(EntryType);
                        if (e != null)
                        {
                            // Every parameter the standard entry reports for this source is pushed
                            // onto the new device. If no source is passed, the device keeps only
                            // its file values.
                            foreach (IParameter p in e.GetEntryParameters(source))
                            {
                                //Set the database object from the acquired parameter set
                                ParameterMapping.SetDatabaseObjectFromParameterValue(result, p);

                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
