/*
 * Presents a fixed string as a read-only, non-overridable string property: Value and ToString both
 * return the constructor value, and assigning Value throws NotSupportedException.
 */
using System;
using System.ComponentModel;
using FenveZa.Properties;

namespace FenveZa.DatabaseClient
{
    internal class ConstantStringProperty : IStringProperty
    {
        public ConstantStringProperty(string name, string value)
        {
            Name = name;
            BaseValue = value;
        }

        public string Name { get; private set; }

        public PropertyType Type
        {
            get { return PropertyType.String; }
        }

        /// <summary>
        /// Reports false so the property is treated as not open to overriding, and Overridden is
        /// false to match.
        /// </summary>
        public bool Overridable
        {
            get { return false; }
        }

        public bool Overridden
        {
            get { return false; }
        }

        public string Value
        {
            get { return BaseValue; }
            set { throw new NotSupportedException(); }
        }

        public string BaseValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Required by the interface; this class never raises it because the value cannot change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void Reset()
        {
            // nothing to reset
        }

        public override string ToString()
        {
            return BaseValue;
        }
    }
}
