/*
 * Represents a product read from the device database. Load takes the product name and numeric
 * value from an XML element. BuildContent reads one data file's property dictionary and works out
 * the device type, device name and image path. It then creates one DatabaseClassifier per entry of
 * the "Version" property and stores each in VersionsCache, keyed by version value. When several
 * files supply the same version value, the classifier from the file with the later project
 * modification time is kept. Equality compares only Value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    ////////////////////////////////////////////////////////////////////////
    ///  <summary>
    ///  The class which represents a product (Devices.IProduct)
    ///  as derived from the database.  
    ///  </summary>
    ////////////////////////////////////////////////////////////////////////
    internal class DatabaseProduct : IProduct, IEquatable<IProduct>
    {
        #region Fields (1)

        /// <summary>
        /// The family is passed to every classifier created in BuildContent and appears in its log
        /// messages.
        /// </summary>
        private readonly DatabaseFamily _family;

        /// <summary>
        /// Maps a version value to its classifier. Updates in BuildContent are locked on this
        /// dictionary because several database files may add versions to the same product. Only the
        /// family constructor creates it; the parameterless constructor leaves it null, so Versions
        /// and BuildContent need the family constructor.
        /// </summary>
        internal IDictionary<int, DatabaseClassifier> VersionsCache { get; }

        #endregion Fields

        #region Constructors (2)

        ////////////////////////////////////////////////////////////////////
        ///  <summary>
        ///  Ctor.  
        ///  </summary> 
        ////////////////////////////////////////////////////////////////////
        internal DatabaseProduct() 
        { }

        ////////////////////////////////////////////////////////////////////
        ///  <summary>
        ///  Ctor
        ///  </summary> 
        ////////////////////////////////////////////////////////////////////
        internal DatabaseProduct(DatabaseFamily family)
        {
            Name = string.Empty;
            // These are defaults until Load sets the real name and value.
            Value = -1;
            _family = family;
            VersionsCache = new Dictionary<int, DatabaseClassifier>();
        }

        #endregion Constructors

        #region Properties (3)

        ////////////////////////////////////////////////////////////////////
        ///  <summary>
        ///  Gets the Versions subobjects. 
        ///  </summary>
        ////////////////////////////////////////////////////////////////////
        internal IEnumerable<DatabaseClassifier> Versions
        {
            get
            {
                // Returns the dictionary's live value collection, so it reflects later additions
                // and replacements.
                return VersionsCache.Values;
            }
        }

        ////////////////////////////////////////////////////////////////////
        ///  <summary>
        ///  Name of the product.  
        ///  </summary>
        ////////////////////////////////////////////////////////////////////
        public string Name { get; internal set; }

        ////////////////////////////////////////////////////////////////////
        ///  <summary>
        ///  The product value. 
        ///  </summary>
        ////////////////////////////////////////////////////////////////////
        public int Value { get; internal set; }

        #endregion Properties

        #region Logging

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #endregion

        #region Methods (4)

        // Public Methods (2) 

        public bool Equals(IProduct other)
        {
            // Two products with the same Value are equal even if their names differ.
            return other != null && Value == other.Value;
        }

        ////////////////////////////////////////////////////////////////////
        ///  <summary>
        ///  Return a string representation of the product.  
        ///  </summary> 
        ////////////////////////////////////////////////////////////////////
        public override string ToString()
        {
            return Name;
        }

        // Internal Methods (2) 

        ////////////////////////////////////////////////////////////////////
        ///  <summary>
        ///  Builds the product content.  
        ///  </summary>
        ////////////////////////////////////////////////////////////////////
        internal void BuildContent(IDictionary<string, DatabaseDataFileProperty> properties, string filename, DateTime projectModTime,
            int xmlVersion, int firmwareVersion)
        {
            // Stays -1 when the properties contain no "DeviceType" entry.
            DeviceType deviceType = (DeviceType)(-1);
            string image = string.Empty;
            string deviceName = string.Empty;

            foreach (var p in properties)
            {
                var key = p.Key;
                var value = p.Value.Value;
                // Entries whose key or value string is null are ignored.
                if (key == null || value == null)
                {
                    continue;
                }

                if (key == "Image")
                {
                    if (value.Length > 0)
                    {
                        DatabaseDataFileProperty directoryProperty;
                        // The image folder comes from the "Directory" property if present, else
                        // from the data file name. For example, filename "C:\db\M700.xml", no
                        // Directory property and Image ".\img\p.png" give filedir "C:\db", dir
                        // "M700" and image "C:\db\M700\img\p.png".
                        string dir = properties.TryGetValue("Directory", out directoryProperty) ? directoryProperty.Value : Path.GetFileNameWithoutExtension(filename);

                        // determine the directory containing the Ax files
                        string filedir = Path.GetDirectoryName(filename);
                        string imagePath = value;
                        // Removes every ".\" in the path, not only a leading one.
                        imagePath = imagePath.Replace(@".\", "");
                        // If the file name has no directory part, image stays empty.
                        if (!string.IsNullOrEmpty(filedir) && !string.IsNullOrEmpty(dir))
                        { 
                            image = Path.Combine(filedir, dir, imagePath);
                        }
                    }
                    continue;
                }

                if (key == "DeviceType")
                {
                    // Convert.ToInt32 throws a FormatException for non-numeric text, which ends
                    // BuildContent before any classifier is added.
                    deviceType = (DeviceType)Convert.ToInt32(value);
                    continue;
                }

                if (key == "DeviceName")
                {
                    deviceName = value;
                    continue;
                }
            }

            // If we found the version properties, then create a classifier.
            foreach (var p in properties)
            {
                // Dictionary keys are unique, so the break after the "Version" entry only stops
                // the scan early.
                if (p.Key != "Version")
                {
                    continue;
                }

                // Each item of the Version property becomes a version. The item key is the version
                // name and its value, parsed as an integer, is the version value used as the cache
                // key.
                foreach (var s in p.Value.Items)
                {
                    DatabaseVersion dbVersion = new DatabaseVersion(this)
                    {
                        // version attributes are encoded in the key names
                        Name = s.Key,
                        Value = Convert.ToInt32(s.Value)
                    };

                    // All versions from one file share the device type, device name and image
                    // found above. The file name, modification time, schema and firmware are then
                    // stamped on the version so duplicate version values can be resolved.
                    DatabaseClassifier cf = new DatabaseClassifier(_family, this, dbVersion,
                        deviceType, deviceName, image, firmwareVersion);
                    ((DatabaseVersion)cf.Version).Filename = filename;
                    ((DatabaseVersion)cf.Version).Time = projectModTime;
                    ((DatabaseVersion)cf.Version).Schema = xmlVersion;
                    ((DatabaseVersion)cf.Version).FirmwareVersion = firmwareVersion;

                    // several databases may desire to share the same version. We will always replace an
                    // existing version with a later file.
                    lock (VersionsCache)
                    {
                        // On a clash the new classifier replaces the cached one only if its file
                        // time is strictly later. With an existing time of 10:00 and a new time of
                        // 09:00, or equal times, the existing entry stays and only a warning is
                        // logged.
                        if (VersionsCache.TryGetValue(cf.Version.Value, out DatabaseClassifier other))
                        {
                            if (((DatabaseVersion) cf.Version).Time > ((DatabaseVersion) other.Version).Time)
                            {
                                Log.Warn($"File \"{((DatabaseVersion) cf.Version).Filename}\" replaces file \"{((DatabaseVersion) other.Version).Filename}\" for classifier {_family}::{this}::{cf}");
                                VersionsCache.Remove(other.Version.Value);
                                VersionsCache.Add(cf.Version.Value, cf);
                            }
                            else
                            {
                                Log.Warn($"File \"{((DatabaseVersion) other.Version).Filename}\" replaces file \"{((DatabaseVersion) cf.Version).Filename}\" for classifier {_family}::{this}::{cf}");
                            }
                        }
                        else
                        {
                            VersionsCache.Add(cf.Version.Value, cf);
                        }
                    }
                }
                break;
            }
        }

        ////////////////////////////////////////////////////////////////////
        ///  <summary>
        ///  Load the product.  
        ///  </summary>
        ///
        ///  <exception cref="DeviceServicesException">
        ///  Thrown when missing data.
        ///  </exception>
        ////////////////////////////////////////////////////////////////////
        internal void Load(XElement item)
        {
            if (item != null)
            {
                // A missing Name or Value attribute throws DeviceServicesException. A null element
                // leaves the product unchanged.
                XAttribute value = (item.Attribute("Name") ?? throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading));
                Name = value.Value;
                value = (item.Attribute("Value") ?? throw new DeviceServicesException("Value attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading));
                // A non-numeric Value attribute makes Convert.ToInt32 throw, after Name has
                // already been set.
                Value = Convert.ToInt32(value.Value);
            }
        }

        #endregion Methods
    }
}
