using System;
using System.ComponentModel;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Devices
{
    /// <summary>
    /// Base of the device properties: name, type and overridability come from the database
    /// property; Overridden is set by the derived class when its value differs from the base value.
    /// </summary>
    internal abstract class PropertyBase : IProperty
    {
        protected PropertyBase(DatabaseProperty property)
        {
            DatabaseProperty = property;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal DatabaseProperty DatabaseProperty { get; }

        public string Name => DatabaseProperty.Name;

        public PropertyType Type => DatabaseProperty.Type;

        public bool Overridable => DatabaseProperty.Overridable;

        public bool Overridden { get; protected set; }

        /// <summary>
        /// Properties without an overridable value have nothing to reset.
        /// </summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// Handler for the device's change events: the property's value may have changed.
        /// </summary>
        internal void RaisePropertyChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(Name);
        }

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
