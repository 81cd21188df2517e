/*
 * Indexes device database files by family, product and version, and serves per-device data that is
 * parsed lazily from those files. On first use of the type and on refresh, BuildContent streams
 * each file's header into a fresh family index. It installs that index in FamiliesCache in one
 * step and then empties every other cache. Lookups resolve a caller's classifier through
 * GetCheckedClassifier, falling back to the nearest stored version when the exact one is absent.
 * Each lookup key comes from the resolved classifier, and each section is loaded once from the
 * parsed file held in FileCache and stored under a lock on its own dictionary. Lookups wrapped in
 * try blocks return null or zero on failure and log only exceptions other than
 * DeviceServicesException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    /// <summary>
    /// Every member is static. The static constructor builds the family index on first use of any
    /// member, so the first caller waits while every database file's header is read.
    /// </summary>
    internal class Database
    {
        #region Caches
        /// <summary>
        /// Holds the parsed root element of each database file, keyed by file name.
        /// GetXdbFromFileCache fills it and ClearCache empties it, after which the next lookup
        /// reads the file from the provider again.
        /// </summary>
        internal static readonly IDictionary<string, XElement> FileCache = new ConcurrentDictionary<string, XElement>();
        /// <summary>
        /// This cache and the per-device caches below are keyed by ClassifierKey of the resolved
        /// classifier. A request for a missing version that falls back to an existing one therefore
        /// shares that version's entry.
        /// </summary>
        private static readonly IDictionary<string, DatabaseDevice> DeviceCache = new ConcurrentDictionary<string, DatabaseDevice>();
        private static readonly IDictionary<string, IList<DatabaseMenuNumber>> MenuMappingCache = new ConcurrentDictionary<string, IList<DatabaseMenuNumber>>();
        private static readonly IDictionary<string, IList<DatabaseSlot>> SlotCache = new ConcurrentDictionary<string, IList<DatabaseSlot>>();
        private static readonly IDictionary<string, IList<DatabaseValueProperties>> UnitCache = new ConcurrentDictionary<string, IList<DatabaseValueProperties>>();
        /// <summary>
        /// Keys here are the classifier key plus "/" and the LCID, so each language of each device
        /// is loaded separately.
        /// </summary>
        private static readonly IDictionary<string, DatabaseLanguage> LanguageCache = new ConcurrentDictionary<string, DatabaseLanguage>();
        private static readonly IDictionary<string, IDictionary<string, DatabaseMnemonics>> MnemonicsCache = new ConcurrentDictionary<string, IDictionary<string, DatabaseMnemonics>>();
        private static readonly IDictionary<string, IDictionary<string, DatabaseGroup>> GroupsCache = new ConcurrentDictionary<string, IDictionary<string, DatabaseGroup>>();
        /// <summary>
        /// Mode, region and model caches hold one dictionary per device, keyed by numeric id,
        /// loaded whole on the first request for any id.
        /// </summary>
        private static readonly IDictionary<string, IDictionary<long, DatabaseValueProperties>> ModeCache = new ConcurrentDictionary<string, IDictionary<long, DatabaseValueProperties>>();
        private static readonly IDictionary<string, IDictionary<long, DatabaseValueProperties>> RegionCache = new ConcurrentDictionary<string, IDictionary<long, DatabaseValueProperties>>();
        private static readonly IDictionary<string, IDictionary<long, DatabaseValueProperties>> ModelCache = new ConcurrentDictionary<string, IDictionary<long, DatabaseValueProperties>>();
        private static readonly IDictionary<string, IDictionary<string, DatabaseMenu>> MenuCache = new ConcurrentDictionary<string, IDictionary<string, DatabaseMenu>>();
        /// <summary>
        /// Keys here are the classifier key plus "/" and the menu name, so each menu's parameters
        /// are loaded separately. GetParameter and ParameterSearch share these entries.
        /// </summary>
        private static readonly IDictionary<string, IDictionary<string, DatabaseParameter>> ParameterCache = new ConcurrentDictionary<string, IDictionary<string, DatabaseParameter>>();
        private static readonly IDictionary<string, IDictionary<string, uint>> MenuParamMappingsCache = new ConcurrentDictionary<string, IDictionary<string, uint>>();

        /// <summary>
        /// These property caches are filled by code outside this class. Database only clears them
        /// in ClearCache and reports their sizes in GetCacheCounts.
        /// </summary>
        internal static IDictionary<string, DatabaseProperty> PropertyCache = new ConcurrentDictionary<string, DatabaseProperty>(); 
        internal static IDictionary<string, FileProperty> FilePropertyCache = new ConcurrentDictionary<string, FileProperty>();
        internal static IDictionary<string, DatabaseEnum> DatabaseEnumCache = new ConcurrentDictionary<string, DatabaseEnum>();
        internal static IDictionary<string, StringProperty> StringPropertyCache = new ConcurrentDictionary<string, StringProperty>();
        internal static IDictionary<string, TranslatableStringProperty> TranslatableStringPropertyCache = new ConcurrentDictionary<string, TranslatableStringProperty>();
        internal static IDictionary<string, ConstantValueProperty> ConstantValuePropertyCache = new ConcurrentDictionary<string, ConstantValueProperty>();
        internal static IDictionary<string, DatabaseValueProperties> DatabaseValuePropertiesCache = new ConcurrentDictionary<string, DatabaseValueProperties>();
        #endregion Caches

        /// <summary>
        /// Reads FamiliesCache at each access, so it always reflects whichever index BuildContent
        /// installed last.
        /// </summary>
        internal static IEnumerable<DatabaseClassifier> Families => FamiliesCache.Values;

        // FallbackLanguage is the language used if the device does not have a definition for 
        // the desired language
        private static IEnum FallbackLanguage { get; } = DatabaseEnum.GetEnum(
            DeviceSupportProvider.DefaultLanguageLCID,
            CultureInfo.GetCultureInfo(DeviceSupportProvider.DefaultLanguageLCID).EnglishName);

        // FamiliesCache
        protected static IDictionary<int, DatabaseClassifier> FamiliesCache = new Dictionary<int, DatabaseClassifier>();

        /// <summary>
        /// ValidateSchema accepts only the numbers in this array. With just 1 listed, files
        /// declaring any other Schema are skipped during indexing.
        /// </summary>
        public static readonly int[] Schemas = { 1 };

        /// <summary>
        /// Receives errors from the catch blocks below, the rebuild timing and debug messages for
        /// names or ids that were not found.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Stays null until OptionsDevices first builds the list, and ClearCache sets it back to
        /// null.
        /// </summary>
        private static List<IClassifier> _optionsDevices;

        /// <summary>
        /// Static field initializers run before this body, so FamiliesCache and every cache exist
        /// when BuildContent fills and clears them.
        /// </summary>
        static Database()
        {
            BuildContent();
        }

        /// <summary>
        /// Returns the parsed file for a database version, reading it from the provider only when
        /// FileCache has no entry. The check, load and store all run under the FileCache lock, so
        /// concurrent requests for one file parse it once. Callers already hold their own cache
        /// lock here, so the lock order is always cache first, then FileCache.
        /// </summary>
        internal static XElement GetXdbFromFileCache(DatabaseVersion version)
        {
            var filename = version.Filename;
            XElement xdb;
            lock (FileCache)
            {
                if (!FileCache.TryGetValue(filename, out xdb))
                {
                    // A missing file becomes a DeviceServicesException, which the lookup methods
                    // swallow without logging and turn into a null or zero result.
                    if (!DeviceSupportProvider.XdbExists(filename))
                        throw new DeviceServicesException("File \"" + filename + "\" does not exist", TraceEventType.Error, DeviceServicesException.EventId.FileCache);

                    using (var stream = DeviceSupportProvider.OpenXdb(filename))
                    {
                        xdb = new XElement(XElement.Load(stream));
                        FileCache.Add(filename, xdb);
                    }
                }
            }

            // Runs on cache hits as well as on loads, outside the lock.
            DatabaseCacheMonitor.Visit();

            return xdb;
        }

        /// <summary>
        /// Example: family 3, product 12 and version 20100 give "3/12/20100/" followed by the
        /// string form of the device type. Callers pass the resolved classifier, so fallback
        /// requests map to the stored version's key.
        /// </summary>
        private static string ClassifierKey(IClassifier classifier) => classifier.Family.Value + @"/" + classifier.Product.Value + @"/" + classifier.Version.Value + @"/" + classifier.DeviceType;

        /// <summary>
        /// Scans Schemas linearly and stops at the first equal entry; false when none matches.
        /// </summary>
        private static bool ValidateSchema(int schema)
        {
            var valid = false;
            foreach (var item in Schemas)
            {
                if (schema != item) continue;
                valid = true;
                break;
            }
            return valid;
        }

        /// <summary>
        /// Picks the nearest stored version, preferring the smallest one at or above the request.
        /// Example with versions {100, 200, 300}: a request for 150 gives 200, because 200 differs
        /// by 50 while 300 differs by 150. A request for 350 finds nothing at or above it, so the
        /// second pass gives 300. Returns 0 when the collection is empty, and callers treat 0 as
        /// "no version".
        /// </summary>
        internal static int GetClosestVersion(int classifierVersion, ICollection<int> versions)
        {
            var result = 0;
            var diff = int.MaxValue;
            // A zero or negative request means "latest". Mapping it to int.MaxValue leaves the
            // first pass with nothing at or above it, so the second pass returns the highest
            // stored version.
            if (classifierVersion <= 0)
                classifierVersion = int.MaxValue;
            foreach (var v in versions)
            {
                // First pass: skip versions below the request and keep the one with the smallest
                // distance above it. The strict comparison keeps the first of equally near
                // candidates.
                if (v < classifierVersion) continue;
                if ((v - classifierVersion) >= diff) continue;
                result = v;
                diff = v - classifierVersion;
            }
            // The second pass runs only when the first found nothing. diff is still int.MaxValue
            // at that point, so the largest version below the request wins.
            if (result == 0)
            {
                foreach (var v in versions)
                {
                    if (v >= classifierVersion) continue;
                    if (classifierVersion - v >= diff) continue;
                    result = v;
                    diff = classifierVersion - v;
                }
            }
            return result;
        }

        /// <summary>
        /// Lenient lookup that returns null, instead of throwing, when the family, product or any
        /// version is missing. Unlike GetCheckedClassifier it does not compare device types.
        /// </summary>
        internal static IClassifier GetClassifier(IClassifier classifier)
        {
            IClassifier result = null;
            if (FamiliesCache.TryGetValue(classifier.Family.Value, out var family))
            {
                if (((DatabaseFamily)family.Family).ProductsCache.TryGetValue(classifier.Product.Value, out var product))
                {
                    DatabaseClassifier databaseVersion;

                    // grab the version number if it exists
                    if (((DatabaseProduct)product.Product).VersionsCache.TryGetValue(classifier.Version.Value, out databaseVersion))
                    {
                        result = databaseVersion;
                    }
                    else
                    {
                        // grab the next latest version if it exists
                        var version = GetClosestVersion(classifier.Version.Value, ((DatabaseProduct)product.Product).VersionsCache.Keys);
                        // The exact version was not stored, so any positive result from
                        // GetClosestVersion is an existing key of VersionsCache.
                        if (version > 0)
                        {
                            databaseVersion = ((DatabaseProduct)product.Product).VersionsCache[version];
                            result = databaseVersion;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Strict lookup that throws DeviceServicesException at the first missing family, product
        /// or version, or on a device type mismatch. Every per-device lookup reaches this through
        /// GetCheckClassifierAndKey, so those lookups return null when it throws.
        /// </summary>
        internal static DatabaseClassifier GetCheckedClassifier(IClassifier classifier)
        {
            if (!FamiliesCache.TryGetValue(classifier.Family.Value, out var family))
                throw new DeviceServicesException("Family value \"" + classifier.Family.Value + "\" does not exist", TraceEventType.Error, DeviceServicesException.EventId.DeviceRequest);

            if (!((DatabaseFamily)family.Family).ProductsCache.TryGetValue(classifier.Product.Value, out var product))
                throw new DeviceServicesException("Product value \"" + classifier.Product.Value + "\" does not exist", TraceEventType.Error, DeviceServicesException.EventId.DeviceRequest);

            if (!((DatabaseProduct)product.Product).VersionsCache.TryGetValue(classifier.Version.Value, out var version))
            {
                // Example: stored versions {100, 200} and a request for 150 resolve to 200. A
                // request for 0 resolves to 200 as the latest.
                var ver = GetClosestVersion(classifier.Version.Value, ((DatabaseProduct)product.Product).VersionsCache.Keys);
                if (ver == 0)
                    throw new DeviceServicesException("Version value \"" + classifier.Version.Value + "\" does not exist, also failed to get latest version.", TraceEventType.Error, DeviceServicesException.EventId.DeviceRequest);

                version = ((DatabaseProduct)product.Product).VersionsCache[ver];
            }
            // Checked after any fallback, so a neighbouring version of a different device type is
            // rejected too, not just an exact match.
            if (classifier.DeviceType != version.DeviceType)
                throw new DeviceServicesException("Device type is incorrect", TraceEventType.Error, DeviceServicesException.EventId.DeviceRequest);
            return version;
        }

        /// <summary>
        /// Rebuilds the family/product/version index from every database file. The derived caches
        /// are cleared once the new index is in place so that no entry built from the previous
        /// index survives. Each file is
        /// read forward-only with XmlReader, so the reads must follow the document order: Device,
        /// then Project beneath it, then the Properties sibling, then its Property children.
        /// Reordering them would make the later reads find nothing.
        /// </summary>
        private static void BuildContent()
        {
            // Checks the current index exists before the rebuild replaces it.
            Trace.Assert(FamiliesCache != null, "Families dictionary not initialised");

            // The new index is built in this local dictionary and installed only at the end.
            // Readers during a rebuild keep seeing the complete previous index.
            var families = new Dictionary<int, DatabaseClassifier>();
            try
            {
                var sw = Stopwatch.StartNew();

                // Each file has its own try block, so a file that fails is skipped and the rest
                // are still indexed.
                foreach (var xdb in DeviceSupportProvider.Xdbs)
                {
                    try
                    {
                        using (var stream = xdb.Open())
                        using (var xmlReader = XmlReader.Create(stream))
                        {
                            // A file with no Device element contributes nothing and raises no
                            // error.
                            if (!xmlReader.ReadToFollowing("Device"))
                                continue;
                            var schemaStr = xmlReader.GetAttribute("Schema");
                            if (schemaStr == null)
                                throw new DeviceServicesException("Schema attribute missing", TraceEventType.Error, DeviceServicesException.EventId.ContentBuilding);
                            // A non-numeric Schema makes Convert.ToInt32 throw FormatException,
                            // which the general catch logs before the file is skipped. A valid but
                            // unlisted schema is skipped silently.
                            if (!ValidateSchema(Convert.ToInt32(schemaStr)))
                                continue;

                            // Stays 0 when the Device element has no Version attribute. A
                            // non-numeric value throws and the file is skipped with a logged
                            // error.
                            var buildVersion = 0;
                            var buildStr = xmlReader.GetAttribute("Version");
                            if (buildStr != null)
                                buildVersion = Convert.ToInt32(buildStr);

                            if (!xmlReader.ReadToDescendant("Project"))
                                throw new DeviceServicesException("Project element missing", TraceEventType.Error, DeviceServicesException.EventId.ContentBuilding);

                            var timeString = xmlReader.GetAttribute("Modified");
                            if (timeString == null)
                                throw new DeviceServicesException("Modified attribute missing", TraceEventType.Error, DeviceServicesException.EventId.ContentBuilding);
                            // The en-US culture makes the date's field order independent of the
                            // machine's culture.
                            var modified = Convert.ToDateTime(timeString, new CultureInfo("en-US"));

                            var firmwareString = xmlReader.GetAttribute("FirmwareVersion");
                            Version version = null;
                            var firmwareVersion = 0;// default 0 to make the Version newest
                            // Packs the version into one comparable integer. Example: "v1.2.3" is
                            // trimmed to 1.2.3, whose Revision is -1, giving 1*1000000 + 2*10000 +
                            // 3*100 + 0 = 1020300. Missing or unparsable strings keep 0.
                            if (!string.IsNullOrEmpty(firmwareString) && Version.TryParse(firmwareString.TrimStart('v', 'V'), out version))
                                firmwareVersion = version.Major * 1000000 + version.Minor * 10000 + (version.Build == -1 ? 0 : version.Build) * 100 + (version.Revision == -1 ? 0 : version.Revision);

                            if (!xmlReader.ReadToNextSibling("Properties"))
                                throw new DeviceServicesException("Properties element missing", TraceEventType.Error, DeviceServicesException.EventId.ContentBuilding);

                            var metaData = new Dictionary<string, DatabaseDataFileProperty>();
                            // FirmwareVersion is added before the Property loop. A Property of
                            // that name, like any repeated Property name, makes Dictionary.Add
                            // throw ArgumentException, and the file is logged and skipped.
                            if (version != null)
                                metaData.Add("FirmwareVersion", new DatabaseDataFileProperty("FirmwareVersion", version.ToString()));
                            var readSuccess = xmlReader.ReadToDescendant("Property");
                            while (readSuccess)
                            {
                                var name = xmlReader.GetAttribute("Name");
                                if (name != null)
                                {
                                    var prop =
                                        new DatabaseDataFileProperty(name, xmlReader.GetAttribute("Value"));
                                    // A self-closing Property has no children. Reading into it
                                    // would advance past the element and consume its siblings.
                                    if (!xmlReader.IsEmptyElement)
                                    {
                                        // Reads child nodes until the first end element and
                                        // records the Name and Value of each Item child in the
                                        // property's Items.
                                        while (xmlReader.Read() && xmlReader.NodeType != XmlNodeType.EndElement)
                                        {
                                            if (xmlReader.Name == "Item")
                                                prop.Items.Add(xmlReader.GetAttribute("Name"),
                                                    xmlReader.GetAttribute("Value"));
                                        }
                                    }
                                    metaData.Add(name, prop);
                                }
                                readSuccess = xmlReader.ReadToNextSibling("Property");
                            }
                            // A file registers only when its Family property has exactly one Item.
                            // That Item's name is the family name and its value, parsed as an int,
                            // is the family key.
                            if (metaData.TryGetValue("Family", out var familyMeta) && familyMeta.Items.Count == 1)
                            {
                                var family = new DatabaseFamily();
                                var familyProperty = familyMeta.Items.FirstOrDefault();
                                family.Name = familyProperty.Key;
                                family.Value = Convert.ToInt32(familyProperty.Value);
                                var classifier = new DatabaseClassifier(family, null, null, DeviceType.Unknown, "", "",
                                    0);

                                lock (families)
                                {
                                    // Files sharing a family value reuse the first file's
                                    // classifier. Each file's metadata then goes to that family's
                                    // own BuildContent, so products and versions from all such
                                    // files accumulate under one family.
                                    if (!families.TryGetValue(classifier.Family.Value, out var dbClassifierFamily))
                                    {
                                        families.Add(classifier.Family.Value, classifier);
                                    }
                                    else
                                        classifier = dbClassifierFamily;
                                }
                                ((DatabaseFamily)classifier.Family).BuildContent(metaData, xdb.FileName, modified, buildVersion,
                                    firmwareVersion);
                            }
                        }
                    }
                    catch (DeviceServicesException)
                    {
                        // ignored
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Database build content failed.");
                    }
                }
                // Logged only when the loop completes. An exception escaping the loop skips the
                // timing.
                Log.Info(@"Database cache generation took {0}ms", sw.ElapsedMilliseconds);
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database build content failed.");
            }

            // The local index is installed even after the outer catch fired, so a failure there
            // leaves whichever families were read by then. ClearCache follows so that no section
            // loaded under the old index is served afterwards.
            FamiliesCache = families;
            ClearCache();
        }

        /// <summary>
        /// The returned sequence is a view of the family index current at the call; a later
        /// rebuild replaces the index instead of changing it.
        /// </summary>
        internal static IEnumerable<DatabaseClassifier> GetFamilies()
        {
            return Families;
        }

        /// <summary>
        /// Returns the products of the classifier's family, or null when the family is unknown or
        /// the lookup fails.
        /// </summary>
        internal static IEnumerable<DatabaseClassifier> GetProducts(IClassifier classifier)
        {
            try
            {
                if (!FamiliesCache.TryGetValue(classifier.Family.Value, out var family))
                    throw new DeviceServicesException("Family value \"" + classifier.Family.Value + "\" does not exist", TraceEventType.Error, DeviceServicesException.EventId.TypeContent);
                return ((DatabaseFamily)family.Family).Products;
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get products failed.");
            }
            return null;
        }

        /// <summary>
        /// Returns the versions of the classifier's product, or null when the family or product is
        /// unknown or the lookup fails.
        /// </summary>
        internal static IEnumerable<DatabaseClassifier> GetVersions(IClassifier classifier)
        {
            try
            {
                if (!FamiliesCache.TryGetValue(classifier.Family.Value, out var family))
                    throw new DeviceServicesException("Family value \"" + classifier.Family.Value + "\" does not exist", TraceEventType.Error, DeviceServicesException.EventId.VersionContent);

                if (!((DatabaseFamily)family.Family).ProductsCache.TryGetValue(classifier.Product.Value, out var product))
                    throw new DeviceServicesException("Product value \"" + classifier.Product.Value + "\" does not exist", TraceEventType.Error, DeviceServicesException.EventId.VersionContent);

                return ((DatabaseProduct)product.Product).Versions;
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get versions failed.");
            }
            return null;
        }

        /// <summary>
        /// Walks every version of every product of every family and keeps those whose device type
        /// is Option. The list is built once and reused until ClearCache resets the field.
        /// </summary>
        internal static IEnumerable<IClassifier> OptionsDevices
        {
            get
            {
                // Working on a local copy means the getter never returns null, even if ClearCache
                // resets the field during the walk.
                var optionsDevices = _optionsDevices;
                if (optionsDevices == null)
                {
                    optionsDevices = new List<IClassifier>();
                    foreach (var family in GetFamilies())
                    {
                        foreach (var product in GetProducts(family))
                        {
                            foreach (var version in GetVersions(product))
                            {
                                if (version.DeviceType == DeviceType.Option)
                                    optionsDevices.Add(version);
                            }
                        }
                    }
                    _optionsDevices = optionsDevices;
                }
                return optionsDevices;
            }
        }

        /// <summary>
        /// Returns one shared DatabaseDevice per resolved classifier, created on first request.
        /// Returns null when the classifier cannot be resolved.
        /// </summary>
        internal static DatabaseDevice GetDevice(IClassifier classifier)
        {
            DatabaseDevice result = null;
            try
            {
                var (checkClassifier, 
                    deviceKey) = GetCheckClassifierAndKey(classifier);
                // Locking DeviceCache around the check and the add keeps concurrent callers from
                // creating two devices for one key.
                lock (DeviceCache)
                {
                    if (!DeviceCache.TryGetValue(deviceKey, out result))
                    {
                        result = new DatabaseDevice(checkClassifier, (DatabaseVersion)checkClassifier.Version);
                        DeviceCache.Add(deviceKey, result);
                    }
                }
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get device failed.");
            }
            return result;
        }

        /// <summary>
        /// Loads the menu number mappings from the device's parsed file on first request and reuses
        /// that list afterwards. The slot and unit lookups below follow the same pattern.
        /// </summary>
        internal static IEnumerable<DatabaseMenuNumber> GetDeviceMenuMappings(IClassifier classifier)
        {
            IList<DatabaseMenuNumber> result = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                lock (MenuMappingCache)
                {
                    if (!MenuMappingCache.TryGetValue(deviceKey, out result))
                    {
                        // The whole load runs under the MenuMappingCache lock, so other threads
                        // wait rather than load the same mappings twice.
                        result = DatabaseDevice.LoadMenuMappings(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version));
                        MenuMappingCache.Add(deviceKey, result);
                    }
                }
                DatabaseCacheMonitor.Visit();
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get device menu mappings failed.");
            }
            return result;
        }

        internal static IEnumerable<DatabaseSlot> GetDeviceSlots(IClassifier classifier)
        {
            IList<DatabaseSlot> result = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                lock (SlotCache)
                {
                    if (!SlotCache.TryGetValue(deviceKey, out result))
                    {
                        result = DatabaseDevice.LoadSlots(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version));
                        SlotCache.Add(deviceKey, result);
                    }
                }
                DatabaseCacheMonitor.Visit();
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get device slots failed.");
            }
            return result;
        }

        /// <summary>
        /// Loads every mnemonic of the device in one pass on first request, then answers by name.
        /// An unknown name returns null and writes a debug message rather than an error.
        /// </summary>
        internal static DatabaseMnemonics GetDeviceMnemonic(IClassifier classifier, string name)
        {
            DatabaseMnemonics result = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                IDictionary<string, DatabaseMnemonics> mnemonics;
                lock (MnemonicsCache)
                {
                    if (!MnemonicsCache.TryGetValue(deviceKey, out mnemonics))
                    {
                        mnemonics = DatabaseDevice.LoadMnemonics(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version));
                        MnemonicsCache.Add(deviceKey, mnemonics);
                    }
                }
                DatabaseCacheMonitor.Visit();

                // A null dictionary from the loader is handled like a missing name.
                if (mnemonics == null || !mnemonics.TryGetValue(name, out result))
                    Log.Debug($"Database.GetDeviceMnemonic could not locate the requested mnemonic {name} for {classifier}");
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get device mnemonic failed.");
            }
            return result;
        }

        /// <summary>
        /// Same pattern as GetDeviceMnemonic, for named groups.
        /// </summary>
        internal static DatabaseGroup GetDeviceGroup(IClassifier classifier, string name)
        {
            DatabaseGroup result = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                IDictionary<string, DatabaseGroup> groups;
                lock (GroupsCache)
                {
                    if (!GroupsCache.TryGetValue(deviceKey, out groups))
                    {
                        groups = DatabaseDevice.LoadGroups(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version));
                        GroupsCache.Add(deviceKey, groups);
                    }
                }
                DatabaseCacheMonitor.Visit();

                if (groups == null || !groups.TryGetValue(name, out result))
                    Log.Debug($"Database.GetDeviceGroup could not locate the requested group {name} for {classifier}");
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get device group failed.");
            }
            return result;
        }

        /// <summary>
        /// Unlike the other loaders, LoadUnits also receives the resolved classifier.
        /// </summary>
        internal static IEnumerable<DatabaseValueProperties> GetDeviceUnits(IClassifier classifier)
        {
            IList<DatabaseValueProperties> result = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                lock (UnitCache)
                {
                    if (!UnitCache.TryGetValue(deviceKey, out result))
                    {
                        result = DatabaseDevice.LoadUnits(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version), checkClassifier);
                        UnitCache.Add(deviceKey, result);
                    }
                }
                DatabaseCacheMonitor.Visit();
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get device units failed.");
            }
            return result;
        }

        /// <summary>
        /// Modes, regions and models are looked up by numeric id in a per-device dictionary that is
        /// loaded whole on the first request.
        /// </summary>
        internal static DatabaseValueProperties GetDeviceMode(IClassifier classifier, long id)
        {
            DatabaseValueProperties result = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                IDictionary<long, DatabaseValueProperties> modes;
                lock (ModeCache)
                {
                    if (!ModeCache.TryGetValue(deviceKey, out modes))
                    {
                        modes = DatabaseDevice.LoadModes(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version));
                        ModeCache.Add(deviceKey, modes);
                    }
                }
                DatabaseCacheMonitor.Visit();

                // An unknown id returns null with a debug message.
                if (modes == null || !modes.TryGetValue(id, out result))
                    Log.Debug($"Database.GetDeviceMode could not locate the requested mode {id} for {classifier}");
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get mode failed.");
            }
            return result;
        }

        internal static DatabaseValueProperties GetDeviceRegion(IClassifier classifier, long id)
        {
            DatabaseValueProperties result = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                IDictionary<long, DatabaseValueProperties> regions;
                lock (RegionCache)
                {
                    if (!RegionCache.TryGetValue(deviceKey, out regions))
                    {
                        regions = DatabaseDevice.LoadRegions(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version));
                        RegionCache.Add(deviceKey, regions);
                    }
                }
                DatabaseCacheMonitor.Visit();

                if (regions == null || !regions.TryGetValue(id, out result))
                    Log.Debug($"Database.GetDeviceRegion could not locate the requested region {id} for {classifier}");
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get device region failed.");
            }
            return result;
        }

        internal static DatabaseValueProperties GetDeviceModel(IClassifier classifier, long id)
        {
            DatabaseValueProperties result = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                IDictionary<long, DatabaseValueProperties> models;
                lock (ModelCache)
                {
                    if (!ModelCache.TryGetValue(deviceKey, out models))
                    {
                        models = DatabaseDevice.LoadModels(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version));
                        ModelCache.Add(deviceKey, models);
                    }
                }
                DatabaseCacheMonitor.Visit();

                if (models == null || !models.TryGetValue(id, out result))
                    Log.Debug($"Database.GetDeviceModel could not locate the requested model {id} for {classifier}");
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get device model failed.");
            }
            return result;
        }

        /// <summary>
        /// Builds a DatabaseLanguage per device and LCID. Example: the key
        /// "3/12/20100/&lt;type&gt;/1033" holds the LCID 1033 texts of that device.
        /// </summary>
        internal static DatabaseLanguage GetLanguageText(IClassifier classifier, int lcid)
        {
            DatabaseLanguage result = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                // The schema falls back to 1 when the resolved version is not a DatabaseVersion.
                var schema = (checkClassifier.Version as DatabaseVersion)?.Schema ?? 1;
                var lcidKey = deviceKey + @"/" + lcid;

                lock (LanguageCache)
                {
                    if (!LanguageCache.TryGetValue(lcidKey, out result))
                    {
                        var xml = GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version);
                        result = new DatabaseLanguage(lcid, xml, schema);
                        LanguageCache.Add(lcidKey, result);
                    }
                }
                DatabaseCacheMonitor.Visit();
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get language texts failed.");
            }
            return result;
        }

        /// <summary>
        /// Requests the LCID of FallbackLanguage, which comes from
        /// DeviceSupportProvider.DefaultLanguageLCID, through the same cached path as any other
        /// language.
        /// </summary>
        internal static DatabaseLanguage GetFallbackLanguage(IClassifier classifier) => GetLanguageText(classifier, (int)FallbackLanguage.Value);

        internal static DatabaseMenu GetMenu(IClassifier classifier, string menuName)
        {
            DatabaseMenu result = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                IDictionary<string, DatabaseMenu> menu;
                lock (MenuCache)
                {
                    if (!MenuCache.TryGetValue(deviceKey, out menu))
                    {
                        menu = DatabaseDevice.LoadMenus(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version));
                        MenuCache.Add(deviceKey, menu);
                    }
                }
                DatabaseCacheMonitor.Visit();

                if (menu == null || !menu.TryGetValue(menuName, out result))
                    Log.Debug($"Database.GetMenu could not locate the requested menu {menuName} for {classifier}");
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get menu failed.");
            }
            return result;
        }

        /// <summary>
        /// Parameters are cached per device and per menu. The menu name is appended to the key, for
        /// example "3/12/20100/&lt;type&gt;/Main", and LoadParameters receives it to select that
        /// menu's parameters.
        /// </summary>
        internal static DatabaseParameter GetParameter(IClassifier classifier, string menuName, string parameterName)
        {
            DatabaseParameter result = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                deviceKey += "/" + menuName;

                IDictionary<string, DatabaseParameter> parameter;
                lock (ParameterCache)
                {
                    if (!ParameterCache.TryGetValue(deviceKey, out parameter))
                    {
                        parameter = DatabaseDevice.LoadParameters(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version), menuName);
                        ParameterCache.Add(deviceKey, parameter);
                    }
                }
                DatabaseCacheMonitor.Visit();

                // An unknown parameter name returns null with a debug message.
                if (parameter == null || !parameter.TryGetValue(parameterName, out result))
                    Log.Debug($"Database.GetParameter could not locate the requested parameter {parameterName} for {classifier}");
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get parameter failed for " + parameterName + ".");
            }
            return result;
        }

        /// <summary>
        /// Ensures the menu's parameters and the requested language are cached, then runs a
        /// DatabaseSearch over them. Returns null when resolution or loading fails.
        /// </summary>
        internal static IEnumerable<DatabaseParameterReference> ParameterSearch(IClassifier classifier, string menuName, string searchString, int lcid)
        {
            DatabaseSearch ps = null;
            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                var schema = (checkClassifier.Version as DatabaseVersion)?.Schema ?? 1;
                deviceKey += @"/" + menuName;
                IDictionary<string, DatabaseParameter> parameter;
                lock (ParameterCache)
                {
                    if (!ParameterCache.TryGetValue(deviceKey, out parameter))
                    {
                        parameter = DatabaseDevice.LoadParameters(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version), menuName);
                        ParameterCache.Add(deviceKey, parameter);
                    }
                }
                DatabaseCacheMonitor.Visit();
                // Rebuilds the key in the same form GetLanguageText uses, so both methods share
                // language entries.
                deviceKey = ClassifierKey(checkClassifier) + @"/" + lcid;
                lock (LanguageCache)
                {
                    if (!LanguageCache.ContainsKey(deviceKey))
                    {
                        var xml = GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version);
                        LanguageCache.Add(deviceKey, new DatabaseLanguage(lcid, xml, schema));
                    }
                }
                DatabaseCacheMonitor.Visit();
                // LanguageCache is read after its lock is released. The entry was added above
                // unless it already existed.
                ps = new DatabaseSearch(menuName, parameter, LanguageCache[deviceKey]);
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database parameter search failed.");
            }
            // A failed lookup leaves ps null, so the caller receives null rather than an empty
            // sequence.
            return ps?.GetParameters(searchString);
        }

        /// <summary>
        /// Appends to the caller's list the menu's parameters that match the search string,
        /// resolving each name through the menu in search order.
        /// </summary>
        internal static void SearchParameters(IClassifier classifier, IDevice device, IMenu menu, string searchString, ref List<IParameter> list)
        {
            // An empty search string leaves the list unchanged. The string must not be null,
            // because its Length is read outside the try block.
            if (searchString.Length > 0)
            {
                var lcid = (int)device.Language.Value;
                try
                {
                    var dbParameters = ParameterSearch(classifier, menu.Name, searchString,
                        lcid)?.ToArray();
                    // Turns a failed search into an exception so the catch below clears the list.
                    if (dbParameters == null)
                    {
                        throw new DeviceProviderException("Search for " + searchString + " fails",
                            TraceEventType.Error, DeviceProviderException.EventId.Classifier);
                    }
                    foreach (var item in dbParameters)
                        list.Add(menu.Parameter(item.ParameterName));
                }
                catch (DeviceProviderException)
                {
                    // Clears the whole list, including entries present before the call, so the
                    // caller gets no partial result.
                    list.Clear();
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Failed parameter search: ");
                    list.Clear();
                }
            }
        }

        /// <summary>
        /// A rebuild also ends in ClearCache, so every cached section is reloaded on next use.
        /// </summary>
        internal static void RefreshContent()
        {
            BuildContent();
        }

        /// <summary>
        /// Empties every cache except FamiliesCache and resets the options list. The per-cache
        /// locks are not taken, and any exception is logged instead of thrown.
        /// </summary>
        internal static void ClearCache()
        {
            Log.Info("Clearing database cache.");
            try
            {
                _optionsDevices = null;
                FileCache.Clear();
                DeviceCache.Clear();
                LanguageCache.Clear();
                MenuMappingCache.Clear();
                SlotCache.Clear();
                UnitCache.Clear();
                MnemonicsCache.Clear();
                GroupsCache.Clear();
                ModeCache.Clear();
                RegionCache.Clear();
                ModelCache.Clear();
                MenuCache.Clear();
                MenuParamMappingsCache.Clear();
                ParameterCache.Clear();
                LanguageCache.Clear();
                PropertyCache.Clear();
                DatabaseEnumCache.Clear();
                StringPropertyCache.Clear();
                TranslatableStringPropertyCache.Clear();
                ConstantValuePropertyCache.Clear();
                FilePropertyCache.Clear();
                DatabaseValuePropertiesCache.Clear();
            }
            catch (Exception e)
            {
                Log.Error(e, "Issues clearing the cache");
            }
        }

        /// <summary>
        /// Returns a snapshot of each cache's size as text. The options list reports "None" until
        /// it is built.
        /// </summary>
        internal static IDictionary<string, string> GetCacheCounts() => new Dictionary<string, string>
        {
            {"Database.FileCache", FileCache.Count.ToString()},
            {"Database.DeviceCache", DeviceCache.Count.ToString()},
            {"Database.MenuMappingCache", MenuMappingCache.Count.ToString()},
            {"Database.UnitCache", UnitCache.Count.ToString()},
            {"Database.SlotCache", SlotCache.Count.ToString()},
            {"Database.MnemonicsCache", MnemonicsCache.Count.ToString()},
            {"Database.MenuCache", MenuCache.Count.ToString()},
            {"Database.ParameterCache", ParameterCache.Count.ToString()},
            {"Database.MenuParamMappingsCache", MenuParamMappingsCache.Count.ToString()},
            {"Database.ModeCache", ModeCache.Count.ToString()},
            {"Database.RegionCache", RegionCache.Count.ToString()},
            {"Database.ModelCache", ModelCache.Count.ToString()},
            {"Database.LanguageCache", LanguageCache.Count.ToString()},
            {"Database.OptionsDevices", _optionsDevices?.Count.ToString() ?? "None"},
            {"Property.DatabaseProperty", PropertyCache.Count.ToString()},
            { "Property.StringProperty", StringPropertyCache.Count.ToString()},
            { "Property.TranslatableStringProperty", TranslatableStringPropertyCache.Count.ToString()},
            { "Property.ConstantValueProperty", ConstantValuePropertyCache.Count.ToString()},
            { "Property.FileProperty", FilePropertyCache.Count.ToString()},
            { "Property.DatabaseEnum", DatabaseEnumCache.Count.ToString()},
            { "Property.DatabaseValueProperties", DatabaseValuePropertiesCache.Count.ToString()}
        };

        /// <summary>
        /// Maps a parameter name to a uint through the device's menu/parameter mapping table,
        /// loaded once per device with the version's schema. Returns 0 when the name is not mapped
        /// or the lookup fails.
        /// </summary>
        internal static uint GetMenuParam(IClassifier classifier, string iecParameterName)
        {
            var result = 0U;

            try
            {
                var (checkClassifier, deviceKey) = GetCheckClassifierAndKey(classifier);
                var schema = (checkClassifier.Version as DatabaseVersion)?.Schema ?? 1;

                IDictionary<string, uint> menuParamMappings;
                lock (MenuParamMappingsCache)
                {
                    if (!MenuParamMappingsCache.TryGetValue(deviceKey, out menuParamMappings))
                    {
                        menuParamMappings = DatabaseDevice.LoadMenuParamMappings(GetXdbFromFileCache((DatabaseVersion)checkClassifier.Version), schema);
                        MenuParamMappingsCache.Add(deviceKey, menuParamMappings);
                    }
                }
                DatabaseCacheMonitor.Visit();

                // TryGetValue sets result to 0 on a miss, so 0 is the "not found" value.
                menuParamMappings.TryGetValue(iecParameterName, out result);
            }
            catch (DeviceServicesException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database get menu/parameter lookup failed.");
            }

            return result;
        }

        /// <summary>
        /// Resolves the classifier strictly and derives the cache key from the resolved classifier.
        /// Any DeviceServicesException from GetCheckedClassifier passes straight to the caller.
        /// </summary>
        private static (
            DatabaseClassifier, 
            string) GetCheckClassifierAndKey(IClassifier classifier)
        {
            var checkClassifier = GetCheckedClassifier(classifier);
            var deviceKey = ClassifierKey(checkClassifier);
            return (checkClassifier, deviceKey);
         }
    }
}
