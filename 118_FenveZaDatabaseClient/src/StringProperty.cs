using System;
using System.ComponentModel;
using FenveZa.DatabaseServices;
using FenveZa.Properties;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A plain (untranslated) string. The base value comes from the database; an overridable
    /// string can be given another value, which Reset drops again.
    /// </summary>
    public class StringProperty : IStringProperty
    {
        private readonly object _objectLock = new object();

        private string _value;

        /// <summary>
        /// Create a string from a database property.
        /// </summary>
        internal StringProperty(FenveZa.DatabaseServices.Property property)
        {
            DatabaseProperty = property;
            _value = string.Empty;
            Overridden = false;
        }

        /// <summary>
        /// Create an overridable string with an empty base value, e.g. for values the client
        /// itself keeps (unit texts, time of load).
        /// </summary>
        internal StringProperty(string name)
            : this(new FenveZa.DatabaseServices.Property { Name = name, Type = (int)PropertyType.String, Value = string.Empty, Overridable = true })
        {
        }

        private FenveZa.DatabaseServices.Property DatabaseProperty { get; set; }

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
        /// Re-raises another event (e.g. the device's unit change) as a change of this string.
        /// </summary>
        internal void RaisePropertyChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(Name);
        }

        public string Name
        {
            get { return DatabaseProperty.Name; }
        }

        public PropertyType Type
        {
            get { return PropertyType.String; }
        }

        public bool Overridable
        {
            get { return DatabaseProperty.Overridable; }
        }

        public bool Overridden { get; private set; }

        public string Value
        {
            get { return Overridden ? _value : BaseValue; }
            set
            {
                // A string that is not overridable ignores the write.
                if (Overridable)
                {
                    _value = value;
                    Overridden = value != BaseValue;
                    RaisePropertyChanged(Name);
                }
            }
        }

        public string BaseValue
        {
            get { return DatabaseProperty.Value ?? string.Empty; }
        }

        public void Reset()
        {
            if (Overridden)
            {
                Overridden = false;
                RaisePropertyChanged(Name);
            }
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
