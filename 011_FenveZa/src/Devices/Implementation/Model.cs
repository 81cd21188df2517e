using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace FenveZa.Devices.Implementation
{
    ///<summary>
    /// Implementation of the <see cref="IModel"/> interface.
    ///</summary>
    public class Model : IModel
    {
        /// <summary>
        /// Gets STRINGS.Model.Voltage.
        /// </summary>
        public int Voltage
        {
            get
            {
                int v = 0;
                // Voltage reads as 0 when no "Voltage" entry exists or the stored entry is not a
                // ModelProperty.
                if (Property("Voltage") is IConstantValueProperty voltageProperty)
                {
                    v = voltageProperty.Value.AsInt;
                }

                return v;
            }

            set
            {
                // The value is stored as invariant-culture text and parsed back through the string
                // constructor; for example, 400 becomes "400", an Integer property. Add throws if
                // Voltage has already been set on this instance.
                var modelProperty = new ModelProperty("Voltage", value.ToString(CultureInfo.InvariantCulture));
                this.PropertiesDictionary.Add(modelProperty.Name, modelProperty);
            }
        }

        /// <summary>
        /// Gets the default frame size for the model.
        /// </summary>
        public int FrameSize => (int)((this.Value / 1000000) % 100);

        /// <summary>
        /// Gets or sets a multiplier that is used to calculate Model specific ratings (voltage & current, power etc.).
        /// </summary>
        [XmlAttribute]
        public int Multiplier { get; set; }

        /// <summary>
        /// Gets the default current rating (x10) for the model.
        /// </summary>
        public int RatedCurrentX10 => (int)(this.Value % 100000);

        /// <summary>
        /// Gets STRINGS.MODEL.HD Drive Rated Current.
        /// </summary>
        [Obsolete]
        public string HDDriveRatedCurrentA
        {
            get
            {
                // The value read here has already been scaled by Multiplier through Property. The
                // setter below stores the unscaled base value.
                if (Property("HDDriveRatedCurrentA") is IConstantValueProperty ratingProperty)
                {
                    return ratingProperty.Value.ToString(CultureInfo.InvariantCulture);
                }

                return "0.0";
            }

            set
            {
                // Add throws ArgumentException when this property is set a second time.
                var modelProperty = new ModelProperty("HDDriveRatedCurrentA", value);
                this.PropertiesDictionary.Add(modelProperty.Name, modelProperty);
            }
        }

        /// <summary>
        /// Gets STRINGS.MODEL.ND Drive Rated Current.
        /// </summary>
        [Obsolete]
        public string NDDriveRatedCurrentA
        {
            get
            {
                if (Property("NDDriveRatedCurrentA") is IConstantValueProperty ratingProperty)
                {
                    return ratingProperty.Value.ToString(CultureInfo.InvariantCulture);
                }

                return "0.0";
            }

            set
            {
                // Add throws ArgumentException when this property is set a second time.
                var modelProperty = new ModelProperty("NDDriveRatedCurrentA", value);
                this.PropertiesDictionary.Add(modelProperty.Name, modelProperty);
            }
        }

        /// <summary>
        /// Gets STRINGS.MODEL.Full Scale Current Kc.
        /// </summary>
        [Obsolete]
        public string FullScaleCurrentKc
        {
            get
            {
                if (Property("FullScaleCurrentKc") is IConstantValueProperty ratingProperty)
                {
                    return ratingProperty.Value.ToString(CultureInfo.InvariantCulture);
                }

                return "0.0";
            }

            set
            {
                // Add throws ArgumentException when this property is set a second time.
                var modelProperty = new ModelProperty("FullScaleCurrentKc", value);
                this.PropertiesDictionary.Add(modelProperty.Name, modelProperty);
            }
        }

        /// <summary>
        /// Gets a dictionary of the model properties.
        /// </summary>
        public IDictionary<string, IProperty> PropertiesDictionary { get; private set; }

        /// <summary>
        /// Gets a <see cref="ModelProperty"/> for the model.
        /// </summary>
        /// <param name="name"> The name of the <see cref="ModelProperty"/>. </param>
        /// <returns> The <see cref="ModelProperty"/>. </returns>
        public IProperty Property(string name)
        {
            // Returns null when the name is absent or the stored entry is not a ModelProperty.
            var model = this.PropertiesDictionary.ContainsKey(name) ? this.PropertiesDictionary[name] as ModelProperty : null;

            if (model != null)
            {
                switch (name)
                {
                    // multiply the base value with the "multiplier" of the model
                    // and return the result as new value
                    #region calculated
                    case "HDDriveRatedCurrentA":
                    case "NDDriveRatedCurrentA":
                    case "DefaultCurrentRating":
                    case "HDMotorShaftPowerHP":
                    case "HDMotorShaftPowerkW":
                    case "NDMotorShaftPowerHP":
                    case "NDMotorShaftPowerkW":
                    case "HDPeakCurrentCLA":
                    case "HDPeakCurrentOLA":
                    case "NDPeakCurrentA":
                    case "FullScaleCurrentKc":
                    case "MaxHDCurrent":
                        // Value is rebuilt from BaseValue on every lookup, so repeated reads never
                        // compound. For example, BaseValue 12.5 with Multiplier 2 gives 25.0 each
                        // time. Any Value assigned directly to one of these names is replaced on
                        // the next lookup.
                        var currentRating = model.BaseValue.AsDecimal * this.Multiplier;
                        model.Value = new PValue(currentRating);
                        break;
                        #endregion
                }
            }

            return model;
        }

        /// <summary>
        /// Gets the model properties.
        /// </summary>
        public IEnumerable<IProperty> Properties => this.PropertiesDictionary.Values;

        ///<summary>
        /// Initializes a new instance of the <see cref="Model"/> class
        ///</summary>
        public Model()
        {
            // A Multiplier of 1 makes scaled ratings equal to their base values. XML
            // deserialization also comes through here, so Multiplier stays 1 unless the attribute
            // is present.
            this.Multiplier = 1;
            this.PropertiesDictionary = new Dictionary<string, IProperty>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Model"/> class
        /// </summary>
        /// <param name="name"> The name. </param>
        /// <param name="value"> The value. </param>
        /// <param name="multiplier"> The multiplier. </param>
        public Model(string name, long value, int multiplier)
        {
            this.Name = name;
            this.Value = value;
            this.Multiplier = multiplier;
            this.PropertiesDictionary = new Dictionary<string, IProperty>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Model"/> class
        /// </summary>
        /// <param name="other"> The other. </param>
        public Model(IModel other)
        {
            // The dictionary must exist before the loop below adds to it.
            this.PropertiesDictionary = new Dictionary<string, IProperty>();
            this.Name = other.Name;
            this.Value = other.Value;
            this.Multiplier = other.Multiplier;

            foreach (var property in other.Properties)
            {
                // Each property of other must be an IConstantValueProperty, because the copy
                // constructor reads its members. BaseValue is copied, so scaled names are
                // recomputed with the copied Multiplier.
                var modelProperty = new ModelProperty(property as IConstantValueProperty);
                this.PropertiesDictionary.Add(property.Name, modelProperty);
            }
        }

        /// <summary>
        /// Gets the name
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Gets the value
        /// </summary>
        [XmlAttribute]
        public long Value { get; set; }

        /// <summary>
        /// Returns the string representation of the object.
        /// </summary>
        /// <returns>A <see cref="string"/> that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Checks if this object is equal to the given one
        /// </summary>
        /// <param name="other">The object to test</param>
        /// <returns>True, if obj is equal to this object</returns>
        public bool Equals(IEnum other)
        {
            // Equality goes by Value only, so Name, Multiplier and properties are ignored. The
            // hash code is the low 32 bits of Value, which keeps it consistent with this check.
            if (other == null || other.Value != Value)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">
        /// The object to compare with the current object.
        /// </param>
        public override bool Equals(object obj) => Equals(obj as IModel);

        /// <summary>
        /// Gets a hash code for this node.
        /// </summary>
        /// <returns>
        /// An unique number.
        /// </returns>
        public override int GetHashCode() => (int)this.Value;
    }
}
