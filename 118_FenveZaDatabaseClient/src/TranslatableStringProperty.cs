using System;
using System.ComponentModel;
using FenveZa.DatabaseServices;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A string whose text is looked up from the owning device by a numeric text id. The id may be
    /// chosen by database conditions, and the text may be overridden by a user value.
    /// </summary>
    public class TranslatableStringProperty : FenveZa.Properties.IStringProperty
    {
        /// <summary>
        /// The internal backing storage for the database property.
        /// </summary>
        private FenveZa.DatabaseServices.Property _databaseProperty;

        /// <summary>
        /// The internal backing storage for the current value.
        /// </summary>
        private string _value;

        /// <summary>
        /// this object can be used to control access to variables for multi-threaded programs.
        /// </summary>
        private readonly object _objectLock = new object();

        /// <summary>
        /// Raised whenever a property is updated (for binding purposes).
        /// </summary>
        private event PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// Add property changed event accessors.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { lock (_objectLock) { PropertyChangedEvent += value; } }
            remove { lock (_objectLock) { PropertyChangedEvent -= value; } }
        }

        /// <summary>
        /// Convenience method to invoke property changed for bindings.
        /// </summary>
        /// <param name="propertyName"></param>
        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedEvent;
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Implement property change interface by forwarding event parameter.
        /// </summary>
        /// <param name="sender">this</param>
        /// <param name="e">will be ignored</param>
        internal void RaisePropertyChanged(object sender, EventArgs e)
        {
            // The event args are ignored. This lets the property be hooked straight to the
            // device's configuration event and report its own name when conditions may have
            // changed.
            this.RaisePropertyChanged(this.Name);
        }

        /// <summary>
        /// Gets the underlying DatabaseProperty.
        /// </summary>
        private FenveZa.DatabaseServices.Property DatabaseProperty
        {
            get { return _databaseProperty; }
            set { _databaseProperty = value; }
        }

        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        public string Value
        {
            get
            {
                // An override wins over both the base text and the conditional text.
                if (this.Overridden == true)
                {
                    // return the current value if overridden.
                    return _value;
                }

                if (this.DatabaseProperty.Conditions.Count > 0)
                {
                    // without an override, return the evaluated value based on the device configuration.
                    FenveZa.DatabaseServices.Expression expression =
                        this.Device.EvaluateConditions(this.DatabaseProperty.Conditions);
                    // A null expression means no condition applied, so the unconditional base text
                    // is used.
                    if (expression != null)
                    {
                        return this.Device.Text(Convert.ToInt32(expression.Value));
                    }
                    else
                    {
                        return this.BaseValue;
                    }
                }
                else
                {
                    return this.BaseValue;
                }
            }
            set
            {
                if (this.Overridable == true)
                {
                    // raise the change is the string changed.
                    this.Overridden = (value != this.Device.Text(this.Id));
                    _value = value;
                    // The change is raised on every set, even when the text is unchanged.
                    this.RaisePropertyChanged(this.Name);
                }
            }
        }

        /// <summary>
        /// Gets the text value of the underlying property (i.e. uses the ID)
        /// </summary>
        public string BaseValue
        {
            // Convert.ToInt32 throws if the stored value cannot be converted to an int.
            get { return this.Device.Text(Convert.ToInt32(this.DatabaseProperty.Value)); }
        }

        /// <summary>
        /// Internal.
        /// </summary>
        internal int Id
        {
            // This gives the text id that Value would use without an override: the conditional id
            // when an expression applies, otherwise the stored one.
            get
            {
                int value = Convert.ToInt32(this.DatabaseProperty.Value);
                if (this.DatabaseProperty.Conditions.Count > 0)
                {
                    FenveZa.DatabaseServices.Expression expression =
                        this.Device.EvaluateConditions(this.DatabaseProperty.Conditions);
                    if (expression != null)
                    {
                        value = Convert.ToInt32(expression.Value);
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public string Name
        {
            get { return this.DatabaseProperty.Name; }
        }

        /// <summary>
        /// Tells if the string is overridable.
        /// </summary>
        public bool Overridable
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        public FenveZa.Properties.PropertyType Type
        {
            get { return (FenveZa.Properties.PropertyType)this.DatabaseProperty.Type; }
        }

        /// <summary>
        /// Tells if the value has been overriden.
        /// </summary>
        public bool Overridden { get; private set; }

        /// <summary>
        /// Reset the value to the base value.
        /// </summary>
        public void Reset()
        {
            if (this.Overridden == true)
            {
                // The stale override text stays in _value but is no longer read until the value is
                // set again.
                this.Overridden = false;
                this.RaisePropertyChanged(this.Name);
            }
        }
        
        /// <summary>
        /// get the display string on request.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
        /// <summary>
        /// Create an TranslatableString Property.
        /// </summary>
        /// <param name="property">The DatabaseProperty backing this property.</param>
        /// <param name="device">The Device to which this property belongs.</param>
        internal TranslatableStringProperty(FenveZa.DatabaseServices.Property property, Device device)
        {
            this.DatabaseProperty = property;
            // Device must be set before Value, BaseValue or Id are read, because every text lookup
            // goes through it.
            this.Device = device;
            _value = "";
            this.Overridden = false;
        }

        /// <summary>
        /// TranslatableStrings need a parent device to retreive their texts.
        /// </summary>
        private Device Device { get; set; }
    }
}
