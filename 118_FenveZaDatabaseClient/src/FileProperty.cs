/*
 * Resolves the path of one database file property for a device. A read returns the user override
 * when one is set; otherwise it returns the path picked by the device's conditions, or else the
 * base database path, each passed through Device.FullPath. Writes are accepted only on overridable
 * properties and mark the property overridden, and Reset drops that mark. Change notices go
 * through a private event whose subscriptions are lock-guarded, and the internal (sender, e)
 * overload lets the property be subscribed directly to an EventHandler-shaped event.
 */
using System;
using System.ComponentModel;
using FenveZa.Properties;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// The path of a file of the database (help, image, metadata). Conditions may pick another file
    /// for the device's configuration; an overridable path can be replaced by the user.
    /// </summary>
    public class FileProperty : IFileProperty
    {
        /// <summary>
        /// Guards only adding and removing handlers on PropertyChangedEvent; raising the event does
        /// not take this lock.
        /// </summary>
        private readonly object _objectLock = new object();

        /// <summary>
        /// Override path, read only while Overridden is true; Reset leaves it in place.
        /// </summary>
        private string _value;

        internal FileProperty(FenveZa.DatabaseServices.Property property, Device device)
        {
            DatabaseProperty = property;
            Device = device;
            _value = string.Empty;
            Overridden = false;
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
            // Copies the delegate so that a handler removed between the null check and the call
            // cannot leave a null invocation.
            var handler = PropertyChangedEvent;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Hooked to the device's configuration event, so a conditional path reports a change when
        /// the configuration moves.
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
            get { return PropertyType.File; }
        }

        public bool Overridable
        {
            get { return DatabaseProperty.Overridable; }
        }

        public bool Overridden { get; private set; }

        public string Value
        {
            get
            {
                // An override wins over conditions and the base value, even when it is an empty
                // string.
                if (Overridden)
                {
                    return _value;
                }
                // Conditions are evaluated again on every read, so the result follows the device's
                // current state; a null or empty list, or no matching expression, falls through to
                // BaseValue.
                if (DatabaseProperty.Conditions != null && DatabaseProperty.Conditions.Count > 0)
                {
                    var expression = Device.EvaluateConditions(DatabaseProperty.Conditions);
                    if (expression != null)
                    {
                        return Device.FullPath(expression.Value);
                    }
                }
                return BaseValue;
            }
            set
            {
                // Writes to a non-overridable property are ignored silently, and writing the value
                // already stored raises no change.
                if (Overridable && value != _value)
                {
                    _value = value;
                    Overridden = true;
                    RaisePropertyChanged(Name);
                }
            }
        }

        /// <summary>
        /// The database path, resolved against the database directory.
        /// </summary>
        public string BaseValue
        {
            get { return Device.FullPath(DatabaseProperty.Value); }
        }

        public void Reset()
        {
            // Only an actual switch away from the override raises PropertyChanged.
            if (Overridden)
            {
                Overridden = false;
                RaisePropertyChanged(Name);
            }
        }

        public override string ToString()
        {
            // Gives the effective path, so it also evaluates conditions.
            return Value;
        }
    }
}
