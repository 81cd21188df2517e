using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// The value of a parameter. Its binding gives the menu and parameter the value is read from
    /// and written to through the device's value provider; the last value is kept here.
    /// </summary>
    public class ValueProperty : IValueProperty
    {
        private readonly object _objectLock = new object();

        private PValue _value;

        /// <summary>
        /// Until the first read or write the value is the parameter's default.
        /// </summary>
        private bool _mustInitialise;

        internal ValueProperty(FenveZa.DatabaseServices.Property property, Device device, ParameterBase parameter)
        {
            DatabaseProperty = property;
            Device = device;
            Parameter = parameter;
            UpdateBusy = false;
            _mustInitialise = true;
        }

        /// <summary>
        /// A value the client keeps itself (e.g. the requested update rate), with no binding.
        /// </summary>
        internal ValueProperty(string name, PropertyType type, string value, Device device)
        {
            DatabaseProperty = new FenveZa.DatabaseServices.Property { Name = name, Type = (int)type, Value = value, Overridable = true };
            Device = device;
            UpdateBusy = false;
            _value = new PValue(Convert.ToDecimal(value, CultureInfo.InvariantCulture), ValueStatus.Ok);
        }

        private FenveZa.DatabaseServices.Property DatabaseProperty { get; set; }

        private Device Device { get; set; }

        private ParameterBase Parameter { get; set; }

        /// <summary>
        /// True from a value request until the value has come back.
        /// </summary>
        internal bool UpdateBusy { get; private set; }

        /// <summary>
        /// The menu the value is bound to, 0 without a binding.
        /// </summary>
        internal int CommsMenuNo
        {
            get { return DatabaseProperty.Binding == null ? 0 : DatabaseProperty.Binding.Menu; }
        }

        /// <summary>
        /// The parameter the value is bound to, 0 without a binding.
        /// </summary>
        internal int CommsParamNo
        {
            get { return DatabaseProperty.Binding == null ? 0 : DatabaseProperty.Binding.Parameter; }
        }

        private bool Bound
        {
            get { return Parameter != null && DatabaseProperty.Binding != null; }
        }

        /// <summary>
        /// Reads the value from the device. A failed read returns the last value with the failure
        /// status; nothing is stored here.
        /// </summary>
        internal PValue ReadValueFromValueProvider(bool forceRead)
        {
            var value = GetValue();
            if (!Bound)
            {
                value.Status = ValueStatus.NotAccessible;
                return value;
            }
            return Device.GetValue(Parameter.MenuNumber, Parameter.ParamNumber, value, Parameter.Readable, forceRead);
        }

        /// <summary>
        /// Asks the device for the value; it arrives later through SetValue.
        /// </summary>
        internal ValueStatus ReadValueFromValueProviderRequest()
        {
            if (!Bound)
            {
                return ValueStatus.NotAccessible;
            }
            UpdateBusy = true;
            var status = Device.RequestValue(Parameter.MenuNumber, Parameter.ParamNumber, Parameter.Readable);
            if (status != ValueStatus.Ok)
            {
                UpdateBusy = false;
            }
            return status;
        }

        /// <summary>
        /// Writes the value to the device and keeps it here with the status of the write. Without a
        /// parameter the value is only kept.
        /// </summary>
        internal PValue WriteValueToValueProvider(PValue value)
        {
            if (Parameter != null)
            {
                if (DatabaseProperty.Binding == null)
                {
                    value.Status = ValueStatus.NotAccessible;
                }
                else
                {
                    value.Status = Device.SetValue(Parameter.MenuNumber, Parameter.ParamNumber, value, Parameter.Writeable);
                    if (value.StatusOk && value != GetValue())
                    {
                        Parameter.ModifiedByUser = true;
                    }
                }
            }
            else
            {
                value.Status = ValueStatus.Ok;
            }
            SetValue(value, true);
            return value;
        }

        /// <summary>
        /// Keeps a value. A failed value keeps the last number and takes only the status. A change
        /// of number or status is raised when asked, and stamps the parameter's time.
        /// </summary>
        internal void SetValue(PValue value, bool raiseEvent)
        {
            var current = GetValue();
            bool changed = (value.StatusOk && value != current) || value.Status != current.Status;
            if (value.StatusOk)
            {
                _value = value;
            }
            _value.Status = value.Status;
            UpdateBusy = false;
            Overridden = Parameter != null && _value.AsDecimal != BaseValue.AsDecimal;
            if (changed)
            {
                if (Name == "Value" && Parameter != null)
                {
                    Parameter.Time = DateTime.Now;
                }
                if (raiseEvent)
                {
                    RaisePropertyChanged(Name);
                }
            }
        }

        internal PValue GetValue()
        {
            if (_mustInitialise)
            {
                _value = BaseValue;
                _mustInitialise = false;
            }
            return _value;
        }

        private event PropertyChangedEventHandler PropertyChangedEvent;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { lock (_objectLock) { PropertyChangedEvent += value; } }
            remove { lock (_objectLock) { PropertyChangedEvent -= value; } }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChangedEvent;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string Name
        {
            get { return DatabaseProperty.Name; }
        }

        public PropertyType Type
        {
            get { return (PropertyType)DatabaseProperty.Type; }
        }

        public bool Overridable
        {
            get { return DatabaseProperty.Overridable; }
        }

        public bool Overridden { get; private set; }

        public PValue Value
        {
            get { return GetValue(); }
            set { SetValue(value, true); }
        }

        /// <summary>
        /// The parameter's default, or the client's own starting value.
        /// </summary>
        public PValue BaseValue
        {
            get { return Parameter != null ? Parameter.Default : _value; }
        }

        public void Reset()
        {
            SetValue(BaseValue, true);
        }

        /// <summary>
        /// The texts of the mnemonic the value refers to, one per value in the parameter's range
        /// that the parameter's mask does not hide. A text the mnemonic set gives as a whole is
        /// used for every entry.
        /// </summary>
        public IEnumerable<IEnum> MnemonicList(string name)
        {
            var enums = new List<IEnum>();
            var mnemonics = Mnemonics;
            if (mnemonics != null && DatabaseProperty.Binding != null)
            {
                var common = Text(mnemonics, name);
                foreach (int i in mnemonics.MnemonicList)
                {
                    if (InRange(i))
                    {
                        var text = common.Length > 0 ? common : Text(mnemonics.Mnemonic(i), name);
                        enums.Add(new Parameters.Values.Enum(i, text));
                    }
                }
            }
            return enums;
        }

        /// <summary>
        /// The text of the mnemonic for the current value, empty when the value is outside the
        /// range or masked.
        /// </summary>
        public string MnemonicValue(string name)
        {
            var mnemonics = Mnemonics;
            if (mnemonics == null)
            {
                return string.Empty;
            }
            var value = Text(mnemonics, name);
            if (value.Length == 0)
            {
                long current = GetValue().AsLong;
                if (InRange(current))
                {
                    value = Text(mnemonics.Mnemonic((int)current), name);
                }
            }
            return value;
        }

        private IMnemonics Mnemonics
        {
            get
            {
                var reference = DatabaseProperty.Reference;
                return reference != null && reference.Type == "Mnemonic" ? Device.Mnemonics(reference.Name) : null;
            }
        }

        private bool InRange(long value)
        {
            long minimum = Parameter != null ? Parameter.Minimum.AsLong : Convert.ToInt64(DatabaseProperty.Reference.Minimum, CultureInfo.InvariantCulture);
            long maximum = Parameter != null ? Parameter.Maximum.AsLong : Convert.ToInt64(DatabaseProperty.Reference.Maximum, CultureInfo.InvariantCulture);
            // A set bit of the mask hides the value of that bit's number.
            bool masked = Parameter != null && value >= 0 && value < 32 && (Parameter.Mask & (1 << (int)value)) != 0;
            return value >= minimum && value <= maximum && !masked;
        }

        private static string Text(IPropertyAccessor accessor, string name)
        {
            var property = accessor == null ? null : accessor.Property(name);
            if (property is IStringProperty)
            {
                return ((IStringProperty)property).Value;
            }
            if (property is IFileProperty)
            {
                return ((IFileProperty)property).Value;
            }
            return string.Empty;
        }

        public override string ToString()
        {
            return GetValue().ToString();
        }
    }
}
