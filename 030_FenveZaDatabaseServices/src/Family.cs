/*
 * Represents one product family. Load fills its name and number from an XML element. BuildContent
 * turns the "Product" entry of a parsed data file into Classifier objects cached by product
 * number, then has each product build its own content. Later BuildContent calls reuse the cached
 * classifiers, so content from several files accumulates on the same products. Equality compares
 * only the family number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using FenveZa.Devices;

namespace FenveZa.DatabaseServices
{
    /// <summary>
    /// Implementation of IFamily.
    /// <see cref="FenveZa.Devices.IFamily"/>
    /// </summary>
    [DataContract]
    public class Family : IFamily, IEquatable<IFamily>
    {
        // fields
        internal IDictionary<int, Classifier> ProductsCache;
        [DataMember(Name = "Name")]
        private string _name;
        [DataMember(Name = "Value")]
        private int _value;

        // constructors
        internal Family()
        {
            ProductsCache = new Dictionary<int, Classifier>();
            // Name and Value start as "" and -1 until Load runs, and a null element passed to Load
            // leaves them that way.
            Name = "";
            Value = -1;
        }

        // internal methods
        internal void Load(System.Xml.Linq.XElement item)
        {
            if (item != null)
            {
                // Both Name and Value are required, and Value must parse as an Int32, or Convert
                // throws FormatException or OverflowException.
                var nameAttribute = item.Attribute("Name");
                if (nameAttribute == null)
                {
                    throw new DeviceServicesException("Name attribute missing", System.Diagnostics.TraceEventType.Error, DeviceServicesException.EventId.Loading);
                }
                Name = nameAttribute.Value;

                nameAttribute = item.Attribute("Value");
                if (nameAttribute == null)
                {
                    throw new DeviceServicesException("Value attribute missing", System.Diagnostics.TraceEventType.Error, DeviceServicesException.EventId.Loading);
                }
                Value = Convert.ToInt32(nameAttribute.Value);
            }
        }

        /// <summary>
        /// Returns the cache's value collection, which is a view rather than a copy, so classifiers
        /// added by later BuildContent calls also appear through it.
        /// </summary>
        internal IEnumerable<Classifier> Products
        {
            get
            {
                return ProductsCache.Values;
            }
        }

        /// <summary>
        /// Build the product classifiers of this family from the "Product" property and let each product build its own content.
        /// </summary>
        /// <param name="properties">
        /// The collection of properties parsed from the XML files.
        /// </param>
        internal void BuildContent(IDictionary<string, DataFileProperty> properties, string filename, DateTime projectModTime, int xmlVersion, int firmwareVersion)
        {
            // The dictionary can hold only one "Product" key, so the loop handles that entry and
            // stops; without that entry, no products are built.
            foreach (var _property in properties)
            {
                if (_property.Key == "Product")
                {
                    DataFileProperty productProperty = _property.Value;
                    foreach (var item in productProperty.Items)
                    {
                        // Each Items entry maps a product name to its number as text; a key with
                        // value "12" gives a Product whose Value is 12, and non-numeric text
                        // throws from Convert.ToInt32.
                        Product product = new Product(this)
                        {
                            Name = item.Key,
                            Value = Convert.ToInt32(item.Value)
                        };
                        Classifier classifier = new Classifier(this, product, null, FenveZa.Devices.DeviceType.Unknown, "", "", 0);
                        Classifier cachedObject;
                        // When a classifier for this product number already exists, the new one is
                        // dropped and the cached one receives this file's content; the cached
                        // product keeps the name it was first created with.
                        if (!ProductsCache.TryGetValue(classifier.Product.Value, out cachedObject))
                        {
                            ProductsCache.Add(classifier.Product.Value, classifier);
                        }
                        else
                        {
                            classifier = cachedObject;
                        }

                        ((Product)classifier.Product).BuildContent(properties, filename, projectModTime, xmlVersion, firmwareVersion);
                    }
                    break;
                }
            }
        }

        // Properties
        /// <summary>
        /// Gets the Family's name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        /// <summary>
        /// Gets the Family's value.
        /// </summary>
        public int Value
        {
            get { return _value; }
            internal set { _value = value; }
        }

        #region IEquatable

        /// <summary>
        /// Only Value is compared, so two families with different names but the same number are
        /// equal.
        /// </summary>
        public bool Equals(IFamily other)
        {
            if (other == null || Value != other.Value)
            {
                return false;
            }
            return true;
        }

        #endregion

        // Methods
        public override int GetHashCode()
        {
            // Hashes the name and number joined as text; Name "Drives" with Value 3 hashes the
            // string "Drives3".
            return (Name + Value).GetHashCode();
        }
        public override string ToString()
        {
            return Name;
        }

    }
}
