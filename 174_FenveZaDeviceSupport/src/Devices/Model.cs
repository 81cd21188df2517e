using System.Collections.Generic;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Parameters;
using NLog;
using System;
using System.Globalization;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Devices
{
    /// <summary>
    /// An enum type within a language file.
    /// </summary>
    /// 
    /// <remarks>
    /// The language service returns a collection of Translation objects when EnumTypes are requested.
    /// An EnumType consists of a unique index (the Id), a parameter number that must be linked to, 
    /// and a collection of Models. A Model is similar to an enum value in a C# enum.
    /// </remarks>
    public class Model : FenveZa.Devices.IModel
    {
        /// <summary>
        /// Unused by the members shown here.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly Device _device = null;
        /// <summary>
        /// Used only when no device is attached; with a device, the device's power-module count
        /// wins.
        /// </summary>
        private int _multiplier = 1;

        private const int MultiplePowerModuleMinimumFrameSize = 9;

        /// <summary>
        /// Initializes a new instance of the <see cref="Model"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="device">The device.</param>
        internal Model(DatabaseValueProperties model, Device device = null)
        {
            // Zero means no drive-specific Kc, so FullScaleCurrentKc falls back to its scaled base
            // value.
            DriveKcValue = 0;
            _device = device;
            PropertiesDictionary = new Dictionary<string, IProperty>();
            if (model != null)
            {
                Value = model.Value;
                foreach (DatabaseProperty property in model.Properties)
                {
                    // Only numeric, boolean and string properties are kept; other types are
                    // dropped.
                    switch (property.Type)
                    {
                        case PropertyType.Decimal:
                        case PropertyType.Integer:
                        case PropertyType.Bool:
                        case PropertyType.Float:
                            // Numeric types become ConstantValueProperty so that Property() can
                            // rescale them by the power-module multiplier.
                            IProperty prop = ConstantValueProperty.GetProperty(property, device, null);
                            PropertiesDictionary[prop.Name] = prop;
                            break;
                        case PropertyType.String:
                            IProperty sprop = StringProperty.GetProperty(property);
                            PropertiesDictionary[sprop.Name] = sprop;
                            break;
                    }
                }
            }
        }

        internal Model(long modelId, Device device = null)
        {
            // This constructor creates a model with no properties, so Name is "" and the ratings
            // are absent until properties exist.
            DriveKcValue = 0;
            _device = device;
            PropertiesDictionary = new Dictionary<string, IProperty>();
            Value = modelId;
        }

        /// <summary>
        /// Gets or sets the properties dictionary.
        /// </summary>
        /// <value>
        /// The properties dictionary.
        /// </value>
        private IDictionary<string, IProperty> PropertiesDictionary { get; set; }

        /// <summary>
        /// A non-zero value replaces FullScaleCurrentKc as it stands, with no multiplier applied.
        /// </summary>
        internal decimal DriveKcValue { get; set; }

        #region Overrides of Enum
        
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal
        /// to this instance.
        /// </summary>
        /// <param name="obj">
        /// The <see cref="System.Object"/> to compare with this instance.
        /// </param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="System.Object"/> is equal
        /// to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var result = false;
            // Equality depends only on Value, so any IEnum with the same code is equal to this
            // model, whatever its type.
            if (obj is IEnum && (((IEnum)obj).Value == Value))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Serves as a hash function of a particular type. 
        /// This implementation necessarily overrides <see cref="Object.GetHashCode"/> 
        /// to simply return <see cref="Value"/> as an integer
        /// to ensure that the resulting value's equality logic
        /// matches that of the default implementation of <see cref="Equals(object)"/>, 
        /// which compares the <see cref="Value"/> property for equality.
        /// </summary>
        public override int GetHashCode()
        {
            // The long is truncated to int. Codes that differ only in their upper bits share a
            // hash, which stays consistent with Equals.
            return (int)Value;
        }
        
        #endregion
        
        #region Implementation of IPropertyAccessor

        /// <summary>
        /// Gets the properties.
        /// </summary>
        public IEnumerable<IProperty> Properties { get { return PropertiesDictionary.Values; } }

        /// <summary>
        /// Returns the property associated with the given name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IProperty Property(string name)
        {
            IProperty result = null;

            // An unknown name returns null instead of throwing.
            if (PropertiesDictionary.ContainsKey(name))
            {
                result = PropertiesDictionary[name];
            }

            var property = result as ConstantValueProperty;

            if (property != null)
            {
                // Rating values are recomputed from BaseValue on every read, so repeated reads
                // never compound. For example, a base of 12.5 with 3 power modules gives 37.5.
                switch (name)
                {
                    case "HDDriveRatedCurrentA":
                    case "HDMotorShaftPowerHP":
                    case "HDMotorShaftPowerkW":
                    case "HDPeakCurrentCLA":
                    case "HDPeakCurrentOLA":
                    case "NDDriveRatedCurrentA":
                    case "NDMotorShaftPowerHP":
                    case "NDMotorShaftPowerkW":
                    case "NDPeakCurrentA":
                    case "DefaultCurrentRating":
                    case "MaxHDCurrent":
                        var baseValue = property.BaseValue.AsDecimal * Multiplier;
                        property.Value = new PValue(baseValue);
                        break;
                    case "FullScaleCurrentKc":
                        // A drive-specific Kc takes priority and is not multiplied by the module
                        // count.
                        if (DriveKcValue != 0)
                        {
                            property.Value = (PValue)DriveKcValue;
                        }
                        else
                        {
                            var baseValue1 = property.BaseValue.AsDecimal * Multiplier;
                            property.Value = new PValue(baseValue1);
                        }
                        break;
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// The enumeration value (corresponds to Model.ProductCode property in the database).
        /// This code value is unique for the device on which this enumerator corresponds.
        /// </summary>
        public long Value { get; private set; }

        #region Overrides of Enum

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get { var prop = Property("Name") as IStringProperty; return prop == null ? "" : prop.Value; } }

        #endregion

        /// <summary>
        /// Gets the frame size (otherwise derived from the seventh and eighth digits of the base Value)
        /// </summary>
        public int FrameSize
        {
            get
            {
                // A stored FrameSize takes priority over the value decoded from the code.
                var prop = Property("FrameSize") as IConstantValueProperty;
                if (prop != null)
                {
                    return prop.Value.AsInt;
                }
                // Example: a Value of 1234567890 divided by 1000000 is 1234, and 1234 % 100 gives
                // 34.
                return (int)(Value / 1000000 % 100);
            }
        }

        /// <summary>
        /// Gets the power module multiplier.
        /// </summary>
        /// <value>
        /// The multiplier.
        /// </value>
        public int Multiplier {
            get
            {
                // The count is read live from the device, so changes to NumberOfPowerModules show
                // up on the next property read.
                return _device == null ? _multiplier : _device.NumberOfPowerModules;
            }
            set
            {
                // Assignments are ignored while a device is attached.
                if (_device == null)
                {
                    _multiplier = value;
                }
            }
        }

        /// <summary>
        /// Gets the base rated current x 10 to eliminate decimal points.
        /// </summary>
        public int RatedCurrentX10
        {
            get
            {
                // The last five digits are taken. For example, 1234567890 gives 67890, which is
                // read as 6789.0.
                return (int)(Value % 100000);
            }
        }

        /// <summary>
        /// Gets the voltage
        /// </summary>
        public int Voltage
        {
            get
            {
                var prop = Property("Voltage") as IConstantValueProperty;
                if (prop != null) return prop.Value.AsInt;
                // A model without a Voltage property reports 0.
                return 0;
            }
        }

        /// <summary>
        /// Gets the hd current.
        /// </summary>
        /// <value>
        /// The hd current.
        /// </value>
        [Obsolete]
        public string HDDriveRatedCurrentA
        {
            get
            {
                var prop = Property("HDDriveRatedCurrentA") as IConstantValueProperty;
                // The invariant culture keeps '.' as the decimal separator whatever the UI
                // culture. Reading through Property() applies the module multiplier.
                if (prop != null) return prop.Value.ToString(CultureInfo.InvariantCulture);
                var sprop = Property("HDDriveRatedCurrentA") as IStringProperty;
                return sprop == null ? "0.0" : sprop.Value;
            }
        }

        /// <summary>
        /// Gets the nd current.
        /// </summary>
        /// <value>
        /// The nd current.
        /// </value>
        [Obsolete]
        public string NDDriveRatedCurrentA
        {
            get
            {
                var prop = Property("NDDriveRatedCurrentA") as IConstantValueProperty;
                // Falls back to a string property, and then to "0.0" when neither form exists.
                if (prop != null) return prop.Value.ToString(CultureInfo.InvariantCulture);
                var sprop = Property("NDDriveRatedCurrentA") as IStringProperty;
                return sprop == null ? "0.0" : sprop.Value;
            }
        }

        /// <summary>
        /// Gets the full scale current kc.
        /// </summary>
        /// <value>
        /// The full scale current kc.
        /// </value>
        [Obsolete]
        public string FullScaleCurrentKc
        {
            get
            {
                var prop = Property("FullScaleCurrentKc") as IConstantValueProperty;
                // Reads through Property(), so the drive Kc override or the scaling applies here
                // as well.
                if (prop != null) return prop.Value.ToString(CultureInfo.InvariantCulture);
                var sprop = Property("FullScaleCurrentKc") as IStringProperty;
                return sprop == null ? "0.0" : sprop.Value;
            }
        }

        #region Implementation of IEquatable<IEnum>

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(IEnum other)
        {
            // Null is never equal. Otherwise only Value is compared.
            return (other == null || other.Value != Value) ? false : true;
        }

        #endregion
    }
}
