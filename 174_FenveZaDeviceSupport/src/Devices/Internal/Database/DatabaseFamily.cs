/*
 * Holds one device family read from XML and gathers its products as classifiers keyed by product
 * number. After Load sets the name and number, BuildContent runs once per data file. It reads the
 * file's Product list and, under a lock on the dictionary, reuses or caches a classifier for each
 * product. It then has that classifier's product take in the file's properties. Equality compares
 * the number only, while the hash also uses the name.
 */
using FenveZa.Devices;
using System;
using FenveZa.Common;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Diagnostics;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    internal class DatabaseFamily : IFamily, IEquatable<IFamily>
    {
        #region Construction

        /// <summary>
        /// These defaults stay in place if Load is given null.
        /// </summary>
        internal DatabaseFamily()
        {
            ProductsCache = new Dictionary<int, DatabaseClassifier>();
            Name = string.Empty;
            Value = -1;
        }

        #endregion

        internal // encapsulation level
        IDictionary<int, DatabaseClassifier> ProductsCache { get; }
        /// <summary>
        /// Enumerates the stored classifiers, one per distinct product number.
        /// </summary>
        internal
        IEnumerable<DatabaseClassifier> Products => ProductsCache.Values;

        internal void Load(XElement item)
        {
            if (item != null)
            {
                // Both attributes are required and a missing one throws; Name is already set when
                // a non-integer Value makes Convert.ToInt32 throw.
                var xName = item.Attribute("Name") ??
                            throw new DeviceServicesException("Name attribute missing", TraceEventType.Error,
                                DeviceServicesException.EventId.Loading);
                Name = xName.Value;
                var xValue = item.Attribute("Value") ?? throw new DeviceServicesException("Value attribute missing",
                                 TraceEventType.Error, DeviceServicesException.EventId.Loading);
                Value = Convert.ToInt32(xValue.Value);
            }
        }

        /// <summary>
        /// Only the first entry keyed "Product" is used, and each of its items maps a product name
        /// to its number text; e.g. item "Alpha" with "7" becomes product Alpha with value 7. With
        /// no such entry nothing happens.
        /// </summary>
        internal void BuildContent(IDictionary<string, DatabaseDataFileProperty> properties, string filename, DateTime projectModTime, int xmlVersion, int firmwareVersion)
        {
            DatabaseProduct product;

            // since all products for a file are of the same type, return on the first
            foreach (var property in properties)
            {
                if (property.Key == "Product")
                {
                    // for each product of the type in the file
                    foreach (var version in property.Value.Items)
                    {
                        product = new DatabaseProduct(this) {Name = version.Key, Value = Convert.ToInt32(version.Value)};
                        DatabaseClassifier classifier = new DatabaseClassifier(this, product);
                        // If a classifier for that number already exists from an earlier file, it
                        // is kept and the new product is dropped, so content from later files
                        // builds up on one product.
                        lock (ProductsCache)
                        {
                            if (ProductsCache.TryGetValue(classifier.Product.Value, out var sClassifier))
                            {
                                classifier = sClassifier;
                            }
                            else
                            {
                                // This is where new Classifiers get cached.
                                ProductsCache.Add(classifier.Product.Value, classifier);
                            }
                        }
                        ((DatabaseProduct)classifier.Product).BuildContent(properties, filename, projectModTime, xmlVersion,
                            firmwareVersion);
                    }
                    // Leaves once the Product entry is handled, so later entries are never
                    // scanned.
                    return;
                }
            }
        }

        public override int GetHashCode()
        {
            // Hashes the joined text, e.g. Name "X" and Value 2 hash as "X2".
            return (Name + Value.ToString()).GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

        public bool Equals(IFamily other)
        {
            // Families with different names but the same number count as equal.
            return other != null && Value == other.Value; // assuming unique values
        }


        #region Attributes

        public string Name { get; internal set; }
        public int Value { get; internal set; }

        #endregion // Attributes
    }
}
