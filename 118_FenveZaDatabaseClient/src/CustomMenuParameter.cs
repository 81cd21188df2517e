/*
 * Builds a parameter of a custom menu from a parameter read from a file. The constructor copies
 * the file parameter's name, number, size, access flags and precision into fields that the
 * overridden members return. It also registers string, constant and bound value properties that
 * describe the parameter, typed from its size and signedness. When the parameter has a unit, that
 * unit's property changes are forwarded as changes of this parameter. Caption and Keypad reads go
 * to the base class, while writes go through SetStringPropertyValue with a callback that ignores
 * empty results.
 */
using System;
using System.IO.IsolatedStorage;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Properties;
using FenveZa.DatabaseServices;

namespace FenveZa.DatabaseClient
{
    internal class CustomMenuParameter : ParameterBase
    {
        /// <summary>
        /// These fields are a snapshot taken in AddParameter; later changes to the file parameter
        /// are not reflected.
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
            AddParameter(fileParameter);
        }

        private void AddParameter(IParameter fileParameter)
        {
            // Unsubscribe and the clear leave the property dictionary holding only what is added
            // below.
            Unsubscribe();
            var device = Menu.DatabaseDevice;

            PropertiesDictionary.Clear();

            _name = fileParameter.Name;
            // _number must be set before CreateValueProperty runs, because its binding reads
            // Number and so this field.
            _number = fileParameter.Number;

            AddProperty(CreateStringProperty("Id", false, fileParameter.Number.ToString()));
            AddProperty(CreateStringProperty("Caption", true, fileParameter.Caption));
            AddProperty(CreateStringProperty("Keypad", true,
                string.IsNullOrWhiteSpace(fileParameter.Keypad) ? fileParameter.Caption : fileParameter.Keypad));
            AddProperty(CreateStringProperty("ToolTip", false, fileParameter.Caption));
            _size = fileParameter.Size;
            _signed = fileParameter.Signed;
            var propertyType = DeterminePropertyType(_size, _signed);
            // Type stores the derived kind's integer as a numeric string, and Minimum, Maximum and
            // Default are typed with that kind.
            AddProperty(CreateConstantValueProperty("Type", PropertyType.Numeric, ((int)propertyType).ToString()));
            AddProperty(CreateConstantValueProperty("Minimum", propertyType, fileParameter.Minimum.ToString()));
            AddProperty(CreateConstantValueProperty("Maximum", propertyType, fileParameter.Maximum.ToString()));
            AddProperty(CreateConstantValueProperty("Default", propertyType, fileParameter.Default.ToString()));
            var valueProperty = CreateValueProperty("Value", propertyType);
            // The new value property starts with the value read from the file.
            valueProperty.SetValue(fileParameter.Value, false);
            AddProperty(valueProperty);
            // These are fixed for custom parameters: always visible and cloneable, with an update
            // rate of "0".
            _visible = true;
            _updateRate = 0.ToString();
            _cloneable = true;
            _writeable = fileParameter.Writeable;
            _readable = fileParameter.Readable;
            _pseudoReadOnly = fileParameter.PseudoReadOnly;
            _precision = fileParameter.Precision;
            UnitId = fileParameter.UnitId;

            // A UnitId of zero or below means no unit, and an id the device cannot look up is
            // skipped.
            if (UnitId > 0)
            {
                var unit = device.LookupUnit(UnitId, false);
                if (unit != null)
                {
                    var manager = device.PluginsManager;
                    // Because of short-circuiting, Method is called only when a manager exists and
                    // reports the method; its result is cast to bool.
                    var isGeneralPurposeUnit = manager != null && manager.MethodExists("IsGeneralPurposeUnit") &&
                                               (bool)manager.Method("IsGeneralPurposeUnit", device, UnitId);
                    foreach (var property in unit.Properties)
                    {
                        // Every change to a unit property is re-raised as a change of this
                        // parameter.
                        property.PropertyChanged += RaisePropertyChanged;
                        // For general purpose units, device-level UnitPropertyChanged events are
                        // also routed to each string property's own handler; other property kinds
                        // are not hooked.
                        if (isGeneralPurposeUnit)
                        {
                            if (property is TranslatableStringProperty)
                                device.UnitPropertyChanged += ((TranslatableStringProperty)property).RaisePropertyChanged;
                            else if (property is StringProperty)
                                device.UnitPropertyChanged += ((StringProperty)property).RaisePropertyChanged;
                        }
                    }
                }
            }

            // The requested update rate starts at 500 in both its property definition and its
            // current value.
            var requestedUpdateRateProperty = new ValueProperty("RequestedUpdateRate", PropertyType.Numeric, 500.ToString(), Menu.DatabaseDevice); 
            requestedUpdateRateProperty.SetValue(new Parameters.Values.PValue(500), false);
            AddProperty(requestedUpdateRateProperty);
            // Records the local time at construction.
            AddProperty(new StringProperty("Time") { Value = DateTime.Now.ToString() });
        }

        /// <summary>
        /// Each added property's change is forwarded to RaisePropertyChanged, and a duplicate name
        /// makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private void AddProperty(IProperty property)
        {
            PropertiesDictionary.Add(property.Name, property);
            property.PropertyChanged += RaisePropertyChanged;
        }

        private static IProperty CreateStringProperty(string name, bool overridable, string value)
        {
            return new StringProperty(new Property
            {
                Name = name,
                Type = (int)PropertyType.String,
                Overridable = overridable,
                Conditions = new System.Collections.Generic.List<Condition>(),
                Value = value,
            });
        }

        /// <summary>
        /// Constant properties are not overridable and carry the given text as their value.
        /// </summary>
        private IProperty CreateConstantValueProperty(string name, PropertyType propertyType, string value)
        {
            return new ConstantValueProperty(
                new Property
                {
                    Name = name,
                    Type = (int)propertyType,
                    Overridable = false,
                    Value = value,
                }, Menu.DatabaseDevice, this);
        }

        /// <summary>
        /// The property is overridable and bound to this menu and parameter number, with no initial
        /// value in its definition.
        /// </summary>
        private ValueProperty CreateValueProperty(string name, PropertyType propertyType)
        {
            return new ValueProperty(
                new Property
                {
                    Name = name,
                    Type = (int)propertyType,
                    Overridable = true,
                    Binding = new Binding { Menu = Menu.Number, Parameter = Number },
                }, Menu.DatabaseDevice, this);
        }

        /// <summary>
        /// Size 1 gives Enum, sizes up to 32 give Numeric when signed or Unsigned otherwise, and
        /// anything larger gives Real; for example, size 16 unsigned is Unsigned and size 64 is
        /// Real. Sizes of zero or below also fall in the up-to-32 branch.
        /// </summary>
        private static PropertyType DeterminePropertyType(int size, bool signed)
        {
            var propertyType = PropertyType.Real;
            if (size == 1)
            {
                propertyType = PropertyType.Enum;
            }
            else if (size <= 32)
            {
                propertyType = signed ? PropertyType.Numeric : PropertyType.Unsigned;
            }
            return propertyType;
        }

        public override string Name { get { return _name; } }
        public override int Number { get { return _number; } }
        public override string UpdateRate { get { return _updateRate; } }
        public override bool Cloneable { get { return _cloneable; } }
        public override bool Visible { get { return _visible; } }
        public override int Size { get { return _size; } }
        public override bool Writeable { get { return _writeable; } }
        public override bool Readable { get { return _readable; } }
        public override bool PseudoReadOnly { get { return _pseudoReadOnly; } }
        public override bool Signed { get { return _signed; } }
        public override int Precision { get { return _precision; } }

        public override string Caption
        {
            get
            {                
                return base.Caption;
            }
            set
            {
                // The callback assigns the result to the parameter it receives only when the
                // result is non-empty, so a null or empty result leaves it unchanged.
                SetStringPropertyValue("Caption", value, 
                    (parameter, result) => 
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
                // Same rule as Caption: a null or empty result is not applied.
                SetStringPropertyValue("Keypad", value, 
                    (parameter, result) =>                     
                    {
                        if (!string.IsNullOrEmpty(result))
                        {
                            parameter.Keypad = result;
                        } 
                    });
            }
        }
    }
}
