/*
 * Builds a menu parameter from a parameter read from a file: scalar metadata is copied into
 * private fields, and the editable or displayable values become named entries in the inherited
 * properties dictionary. The constructor calls AddParameter once, which clears that dictionary and
 * refills it in a fixed order with string, constant, value, unit-driven and bookkeeping
 * properties. It also routes their change notifications to this parameter's RaisePropertyChanged.
 * The Caption and Keypad setters go through SetStringPropertyValue and copy non-empty results back
 * to the target parameter.
 */
namespace FenveZa.DeviceSupport.Devices
{
    using FenveZa.DeviceSupport.Devices.Internal.Database;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Properties;
    using System;

    internal class CustomMenuParameter : ParameterBase
    {
        /// <summary>
        /// These fields are assigned only in AddParameter, and their getters have no setters, so
        /// they stay fixed after construction.
        /// </summary>
        private string _name;
        private int _number;
        private string _updateRate;
        private bool _cloneable;
        private bool _visible;
        private int _size;
        private bool _writeable;
        private bool _readable;
        private bool _pseudoReadOnly;
        private bool _signed;
        private int _precision;

        internal CustomMenuParameter(MenuBase menu, IParameter fileParameter) : base(menu)
        {
            this.AddParameter(fileParameter);
        }

        public override string Name
        {
            get
            {
                return this._name;
            }
        }

        public override int Number
        {
            get
            {
                return this._number;
            }
        }

        public override string UpdateRate
        {
            get
            {
                return this._updateRate;
            }
        }

        public override bool Cloneable
        {
            get
            {
                return this._cloneable;
            }
        }

        public override bool Visible
        {
            get
            {
                return this._visible;
            }
        }

        public override int Size
        {
            get
            {
                return this._size;
            }
        }

        public override bool Writeable
        {
            get
            {
                return this._writeable;
            }
        }

        public override bool Readable
        {
            get
            {
                return this._readable;
            }
        }

        public override bool PseudoReadOnly
        {
            get
            {
                return this._pseudoReadOnly;
            }
        }

        public override bool Signed
        {
            get
            {
                return this._signed;
            }
        }

        public override int Precision
        {
            get
            {
                return this._precision;
            }
        }

        public override string Caption
        {
            get
            {
                return base.Caption;
            }
            set
            {
                // The callback writes back only a non-null, non-empty result, so an empty result
                // leaves the target parameter's Caption unchanged.
                this.SetStringPropertyValue("Caption", value, delegate(IParameter parameter, string result)
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        parameter.Caption = result;
                    }
                });
            }
        }

        public override string Keypad
        {
            get
            {
                return base.Keypad;
            }
            set
            {
                this.SetStringPropertyValue("Keypad", value, delegate(IParameter parameter, string result)
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        parameter.Keypad = result;
                    }
                });
            }
        }

        private void AddParameter(IParameter fileParameter)
        {
            this.Unsubscribe();

            var device = this.Menu.DatabaseDevice;
            // Clearing is required because AddProperty uses Dictionary.Add, which throws on a name
            // that is already present.
            this.PropertiesDictionary.Clear();
            this._name = fileParameter.Name;
            // Number must be set before CreateValueProperty runs, because the Value binding reads
            // this.Number.
            this._number = fileParameter.Number;
            this.AddProperty(this.CreateStringProperty("Id", false, fileParameter.Number.ToString()));
            this.AddProperty(this.CreateStringProperty("Caption", true, fileParameter.Caption));
            // A blank or whitespace Keypad falls back to the caption, e.g. Keypad "  " with
            // Caption "Speed" stores "Speed".
            this.AddProperty(this.CreateStringProperty("Keypad", true, string.IsNullOrWhiteSpace(fileParameter.Keypad) ? fileParameter.Caption : fileParameter.Keypad));
            // ToolTip repeats the caption but, unlike Caption and Keypad, is created as not
            // overridable.
            this.AddProperty(this.CreateStringProperty("ToolTip", false, fileParameter.Caption));
            this._size = fileParameter.Size;
            this._signed = fileParameter.Signed;
            // Size and Signed must be copied first because the derived type drives Minimum,
            // Maximum, Default and Value below.
            var type = DeterminePropertyType(this._size, this._signed);
            // The Type entry itself is always an Int holding the enum's integer value.
            this.AddProperty(CreateConstantValueProperty("Type", PropertyType.Int, ((int)type).ToString()));
            this.AddProperty(CreateConstantValueProperty("Minimum", type, fileParameter.Minimum.ToString()));
            this.AddProperty(CreateConstantValueProperty("Maximum", type, fileParameter.Maximum.ToString()));
            this.AddProperty(CreateConstantValueProperty("Default", type, fileParameter.Default.ToString()));
            var valueProperty = this.CreateValueProperty("Value", type);
            // Seeds Value from the file's value before the PropertyChanged subscription below, so
            // that seeding raises nothing through this parameter.
            valueProperty.SetValue(fileParameter.Value, false, false, false);
            this.AddProperty(valueProperty);
            valueProperty.PropertyChanged += this.RaisePropertyChanged;
            // These three settings are fixed for every parameter built this way, whatever the file
            // parameter holds.
            this._visible = true;
            this._updateRate = "0";
            this._cloneable = true;
            this._writeable = fileParameter.Writeable;
            this._readable = fileParameter.Readable;
            this._pseudoReadOnly = fileParameter.PseudoReadOnly;
            this._precision = fileParameter.Precision;
            this.UnitId = fileParameter.UnitId;
            // A UnitId of zero or below skips the unit lookup, so no unit properties get wired.
            if (this.UnitId > 0)
            {
                var unit = device.LookupUnit(this.UnitId, false);
                
                if (unit != null)
                {
                    // The plugin method is called only if it exists, and only a returned boolean
                    // true counts; null or any other result leaves the flag false.
                    var isGeneralPurposeUnit = DeviceSupportProvider.PluginProvider.MethodExists("IsGeneralPurposeUnit", device) && DeviceSupportProvider.PluginProvider.Method("IsGeneralPurposeUnit", device, this.UnitId, null) is bool result && result;

                    foreach (var property in unit.Properties)
                    {
                        property.PropertyChanged += this.RaisePropertyChanged;
                        if (isGeneralPurposeUnit)
                        {
                            // TranslatableStringProperty is tested before StringProperty, so a
                            // property matching the first pattern is wired through that branch
                            // only.
                            if (property is TranslatableStringProperty customStringProperty)
                            {
                                // Translate on unit description changing (i.e. after language change)
                                device.UnitPropertyChanged += customStringProperty.RaisePropertyChanged;
                            }
                            else if (property is StringProperty stringProperty)
                            {
                                // Translate on unit description changing (i.e. after language change)
                                device.UnitPropertyChanged += stringProperty.RaisePropertyChanged;
                            }
                        }
                    }
                }
            }

            // 500 is used both as the default string and as the current value.
            var requestedUpdateRateProperty = new ValueProperty("RequestedUpdateRate", PropertyType.Int, "500", this.Menu.DatabaseDevice);
            requestedUpdateRateProperty.SetValue(new PValue(500), false, false, false);
            this.AddProperty(requestedUpdateRateProperty);

            // Time starts at DateTime.MinValue, formatted with the current culture's ToString.
            this.AddProperty(new StringProperty("Time", DateTime.MinValue.ToString()));
        }

        private void AddProperty(IProperty property)
        {
            // Properties are keyed by their Name, so each name may appear only once per rebuild.
            this.PropertiesDictionary.Add(property.Name, property);
        }

        private IProperty CreateStringProperty(string name, bool overridable, string value)
        {
            // The overridable flag is what marks Caption and Keypad as editable entries.
            return StringProperty.GetProperty((DatabaseProperty.GetProperty(name, PropertyType.String, value, overridable)));
        }

        private IProperty CreateConstantValueProperty(string name, PropertyType propertyType, string value)
        {
            // Constant properties are never overridable and are tied to this menu's database
            // device and this parameter.
            return ConstantValueProperty.GetProperty((DatabaseProperty.GetProperty(name, propertyType, value, false)), this.Menu.DatabaseDevice, this);
        }

        private ValueProperty CreateValueProperty(string name, PropertyType propertyType)
        {
            // Binds Value to the pair of menu number and parameter number, which are read at the
            // moment of this call.
            return new ValueProperty(DatabaseProperty.GetProperty(name, propertyType, new DatabaseBinding(this.Menu.Number, this.Number), true), this.Menu.DatabaseDevice, this);
        }

        /// <summary>
        /// Maps bit size and sign to a value type, e.g. size 1 gives Bit, 16 signed gives Int, 16
        /// unsigned gives UInt and 64 gives Float.
        /// </summary>
        private static PropertyType DeterminePropertyType(int size, bool signed)
        {
            var type = PropertyType.Float;
            if (size == 1)
            {
                type = PropertyType.Bit;
            }
            else if (size <= 32)
            {
                type = signed ? PropertyType.Int : PropertyType.UInt;
            }
            return type;
        }
    }
}
