using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A choice from a list of values (a device setting such as Category or Voltage). When the
    /// database binds it to a parameter, the choice is kept in step with that parameter.
    /// </summary>
    public class ListProperty : IListProperty
    {
        private readonly object _objectLock = new object();

        private IEnum _value;

        internal ListProperty(FenveZa.DatabaseServices.Property property, Device device)
        {
            DatabaseProperty = property;
            Device = device;
            // The database value is the position of the initial choice in the list; without a
            // list it is the value itself.
            int index;
            int.TryParse(property.Value, out index);
            if (property.Values.Count > 0)
            {
                _value = property.Values[index >= 0 && index < property.Values.Count ? index : 0];
            }
            else
            {
                _value = new Parameters.Values.Enum(index, string.Empty);
            }
        }

        private FenveZa.DatabaseServices.Property DatabaseProperty { get; set; }

        private Device Device { get; set; }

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

        /// <summary>
        /// Re-raises a change of this list, so that listeners validate their choice again.
        /// </summary>
        internal void RaisePropertyChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(Name);
        }

        /// <summary>
        /// Takes the value of the bound parameter. A failed value is ignored; a value that is not
        /// in the list keeps the choice but still raises a change.
        /// </summary>
        internal void UpdateValue(PValue value)
        {
            if (!value.StatusOk)
            {
                return;
            }
            IEnum match = DatabaseProperty.Values.Count > 0
                ? DatabaseProperty.Values.FirstOrDefault(v => v.Value == value.AsLong)
                : new Parameters.Values.Enum(value.AsLong, string.Empty);
            if (match == null || match.Value != _value.Value)
            {
                if (match != null)
                {
                    _value = match;
                }
                RaisePropertyChanged(Name);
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

        public bool Overridden
        {
            get { return false; }
        }

        public IEnum Value
        {
            get { return _value; }
            set
            {
                var binding = DatabaseProperty.Binding;
                if (binding != null && Device.IsCommsValueProvider)
                {
                    // Online the drive parameter is written; the choice follows when its value
                    // comes back.
                    Device.SetValue(binding.Menu, binding.Parameter, new PValue(value.Value), true);
                }
                else
                {
                    if (binding != null && Device.IsFileValueProvider)
                    {
                        Device.SetValue(binding.Menu, binding.Parameter, new PValue(value.Value), true);
                    }
                    UpdateValue(new PValue(value.Value));
                }
            }
        }

        public IEnumerable<IEnum> List
        {
            get { return DatabaseProperty.Values; }
        }

        public void Reset()
        {
        }

        public override string ToString()
        {
            return _value.Name;
        }
    }
}
