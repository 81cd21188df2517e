/*
 * Holds one product of a family and builds the cache of its versions from the properties of a data
 * file. Load sets the name and value from an XML element. BuildContent then reads the image path,
 * device type and device name from the property dictionary and creates one Classifier per version
 * item, passing those shared values to each. Versions are cached by their integer value, so when
 * two files define the same value, the file with the later project modification time is kept. Only
 * the name and value are data members for serialization.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Linq;
using FenveZa.Devices;
using NLog;
namespace FenveZa.DatabaseServices
{
    [DataContract]
    public class Product : IProduct
    {
        /// <summary>
        /// Used to warn when two data files define the same version value.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        [DataMember(Name = "Name")]
        private string _name;
        [DataMember(Name = "Value")]
        private int _value;

        /// <summary>
        /// Versions cache is a dictionary keyed by Version classifier value.
        /// Note that any old versions loaded will be overwritten in this cache.
        /// </summary>
        internal IDictionary<int, Classifier> VersionsCache;

        /// <summary>
        /// The owning family is passed into every Classifier built here and printed in collision
        /// warnings; it is not a data member.
        /// </summary>
        private readonly Family _family;

        /// <summary>
        /// Starts with an empty name and a value of -1 until Load runs; the family stays fixed for
        /// the product's lifetime.
        /// </summary>
        internal Product(Family family)
        {
            Name = "";
            Value = -1;
            _family = family;
            VersionsCache = new Dictionary<int, Classifier>();
        }

        /// <summary>
        /// Returns the dictionary's live value view, one classifier per distinct version value, so
        /// it reflects later BuildContent calls.
        /// </summary>
        internal IEnumerable<Classifier> Versions
        {
            get
            {
                return VersionsCache.Values;
            }
        }

        internal void Load(XElement item)
        {
            // A null element leaves the constructor defaults in place instead of failing.
            if (item != null)
            {
                var attr = item.Attribute("Name");
                // Both attributes are required; if Value is missing, the exception comes after
                // Name has already been overwritten.
                if (attr == null)
                    throw new DeviceServicesException("Name attribute missing",
                        TraceEventType.Error, DeviceServicesException.EventId.Loading);
                Name = attr.Value;

                attr = item.Attribute("Value");
                if (attr == null)
                    throw new DeviceServicesException("Value attribute missing",
                        TraceEventType.Error, DeviceServicesException.EventId.Loading);
                // Convert.ToInt32 throws on non-numeric or out-of-range text, for example "12a" or
                // "3000000000".
                Value = Convert.ToInt32(attr.Value);
            }
        }

        internal void BuildContent(IDictionary<string, DataFileProperty> properties,
                                   string filename,
                                   DateTime projectModTime,
                                   int xmlVersion,
                                   int firmwareVersion)
        {
            // These are the values used when the matching keys are absent: device type -1 cast to
            // the enum, no image path and an empty device name.
            var deviceType = (DeviceType)(-1);
            var imageFilePath = string.Empty;
            var deviceName = String.Empty;

            // This first pass must finish before the version pass because every classifier is
            // built with these device-wide values, whatever order the dictionary yields.
            foreach (var property in properties)
            {
                string key = property.Key;
                string value = property.Value.Value;
                // Entries with a null key or a null value are ignored.
                if (key == null || value == null)
                    continue;

                switch (key)
                {
                    case "Image":
                        // Relative path of the file is the directory, e.g. /Devices/<FileNameWithoutExtension>
                        if (value.Length == 0)
                            continue; // no image
                        // The image sits under a folder next to the data file, named by the
                        // Directory property or else by the file name without extension. Example:
                        // with filename C:\Data\Drive.xml, no Directory property and a value of
                        // .\img\a.png, the result is C:\Data\Drive\img\a.png.
                        var targetdirname = properties.ContainsKey("Directory") ? properties["Directory"].Value : Path.GetFileNameWithoutExtension(filename);
                        var sourcedirname = Path.GetDirectoryName(filename);
                        var relativepath = value;
                        // Replace removes every ".\" segment in the value, not only a leading one.
                        relativepath = relativepath.Replace(".\\", "");
                        // If the data file path has no directory part, or the target name is
                        // empty, the image path stays empty.
                        if (!(string.IsNullOrEmpty(sourcedirname) || string.IsNullOrEmpty(targetdirname)))
                            imageFilePath = Path.Combine(sourcedirname, targetdirname, relativepath);
                        break;
                    case "DeviceType":
                        // The number is cast straight to the enum, so a value outside DeviceType
                        // is kept as is.
                        deviceType = (DeviceType)Convert.ToInt32(value);
                        break;
                    case "DeviceName":
                        deviceName = value;
                        break;
                }
            }
            // In this second pass, only the Version property carries per-version items, each keyed
            // by version name with its numeric value as text.
            foreach (var property in properties)
            {
                if (property.Key == "Version")
                {
                    foreach (var item in property.Value.Items)
                    {
                        // Each item gets a fresh Version owned by this product, which is then
                        // stamped with the source file, its modification time, the schema and the
                        // firmware number.
                        var version = new Version(this);
                        version.Name = item.Key;
                        version.Value = Convert.ToInt32(item.Value);

                        var classifier = new Classifier(_family, this, version, deviceType, deviceName, imageFilePath, firmwareVersion);
                        ((Version)classifier.Version).Filename = filename;
                        ((Version)classifier.Version).Time = projectModTime;
                        ((Version)classifier.Version).Schema = xmlVersion;
                        ((Version)classifier.Version).FirmwareVersion = firmwareVersion;

                        // Warn if this item overwrites another. The file with most recent date is used.
                        Classifier collidingClassifier;
                        // The cache is keyed by numeric value, so two files defining the same
                        // value collide here even if the version names differ.
                        if (!VersionsCache.TryGetValue(classifier.Version.Value, out collidingClassifier))
                        {
                            VersionsCache.Add(classifier.Version.Value, classifier);
                        }
                        else
                        {
                            // The newer file wins. If the time is equal or older, the cached entry
                            // stays, so among files dated the same, the one seen first is kept.
                            if (((Version)classifier.Version).Time > ((Version)collidingClassifier.Version).Time)
                            {
                                Log.Warn("File \"{0}\" replaces file \"{1}\" for classifier {2}::{3}::{4}",
                                    ((Version)classifier.Version).Filename,
                                    ((Version)collidingClassifier.Version).Filename,
                                    _family,
                                    this,
                                    classifier
                                    );
                                // The old entry is removed before adding, because Add throws on a
                                // key that already exists.
                                VersionsCache.Remove(collidingClassifier.Version.Value);
                                VersionsCache.Add(classifier.Version.Value, classifier);
                            }
                            else
                            {
                                // The cached entry is kept, and the message names its file first
                                // as the one replacing the new file.
                                Log.Warn("File \"{0}\" replaces file \"{1}\" for classifier {2}::{3}::{4}",
                                   ((Version)collidingClassifier.Version).Filename,
                                   ((Version)classifier.Version).Filename,
                                   _family,
                                   this,
                                   classifier
                                   );
                            }
                        }
                    }
                    // Dictionary keys are unique, so once Version is handled no later entry can
                    // match.
                    break;
                }
            }
        }

        /// <summary>
        /// The name is what collision warnings print for the product.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #region IProduct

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
        /// Only Value is compared, so products with different names but the same value are equal; a
        /// null other is never equal.
        /// </summary>
        public bool Equals(IProduct other)
        {
            if (other == null || Value != other.Value)
                return false;
            return true;
        }

        #endregion
    }
}
