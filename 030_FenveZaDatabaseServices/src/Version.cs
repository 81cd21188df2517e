/*
 * Describes one version of a product: its name, its numeric value and the data file it came from.
 * It also holds the file's modification time, schema number and firmware version, which
 * Product.BuildContent fills in after construction. Only the name, value and filename are
 * serialized data members, so those three travel with the object and the rest does not.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Linq;
using FenveZa.Devices;

namespace FenveZa.DatabaseServices
{
    [DataContract]
    public class Version : IVersion
    {
        [DataMember(Name = "Name")]
        private string _name;
        [DataMember(Name = "Value")]
        private int _value;
        [DataMember(Name = "Filename")]
        private string _filename;

        /// <summary>
        /// Schema, Time and FirmwareVersion are set by Product.BuildContent; Time decides which
        /// file wins when two define the same version value.
        /// </summary>
        internal int Schema { get; set; }
        internal DateTime Time { get; set; }
        /// <summary>
        /// The owning product is set once in the constructor.
        /// </summary>
        internal Product Product { get; private set; }
        internal int FirmwareVersion { get; set; }

        /// <summary>
        /// Starts with an empty name and filename, a value of -1 and schema 0 until filled; Time
        /// keeps its default until assigned.
        /// </summary>
        internal Version(Product product)
        {
            Product = product;
            Name = "";
            Value = -1;
            Filename = "";
            Schema = 0;
        }

        internal void Load(XElement item)
        {
            // A null element leaves the defaults in place. A missing Name or Value attribute
            // throws, and non-numeric Value text makes Convert.ToInt32 throw.
            if (item != null)
            {
                var attr = item.Attribute("Name");
                if (attr == null)
                    throw new DeviceServicesException("Name attribute missing",
                        TraceEventType.Error, DeviceServicesException.EventId.Loading);
                Name = attr.Value;

                attr = item.Attribute("Value");
                if (attr == null)
                    throw new DeviceServicesException("Value attribute missing",
                        TraceEventType.Error, DeviceServicesException.EventId.Loading);
                Value = Convert.ToInt32(attr.Value);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        #region IVersion

        /// <summary>
        /// The filename is set from BuildContent's filename argument and is the file named in
        /// collision warnings.
        /// </summary>
        public string Filename
        {
            get { return _filename; }
            internal set { _filename = value; }
        }

        public string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        public int Value
        {
            get { return _value; }
            internal set { _value = value; }
        }

        /// <summary>
        /// Only Value is compared, the same number the product's version cache uses as its key; a
        /// null other is never equal.
        /// </summary>
        public bool Equals(IVersion other)
        {
            if (other == null || Value != other.Value)
                return false;
            return true;
        }

        #endregion

    }
}
