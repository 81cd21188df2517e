using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using FenveZa.Parameters;

namespace FenveZa.DatabaseServices
{
    /// <summary>
    /// Data structure for storing pairs of text and associated values that are 
    /// passed back for use as parameters in drives.
    /// </summary>
    [DataContract]
    public class Enum : IEnum, IEquatable<IEnum>
    {
        // fields
        [DataMember(Name = "Name")]
        private string _name;
        [DataMember(Name = "Value")]
        private long _value;

        // constructors
        internal Enum()
        {
        }

        // internal methods
        internal void Load(XElement element)
        {
            // Both attributes are required; a missing one causes a NullReferenceException rather
            // than a DeviceServicesException.
            Name = element.Attribute("Name").Value;
            // Parsed as an unsigned 32-bit value, so a negative number throws even though the
            // stored field is a long.
            Value = Convert.ToUInt32(element.Attribute("Value").Value);
        }

        // properties
        /// <summary>
        /// Enum NVEnum name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        /// <summary>
        /// Enum value.
        /// </summary>
        public long Value
        {
            get { return _value; }
            internal set { _value = value; }
        }

        #region IEquatable

        /// <summary>
        /// Equality compares Value only; two enums with different names but the same value count as
        /// equal.
        /// </summary>
        public bool Equals(IEnum other)
        {
            if (other == null || Value != other.Value)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
