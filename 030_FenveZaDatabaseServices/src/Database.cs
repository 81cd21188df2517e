/*
 * Serves device definition data from a directory of XML files. Construction scans the directory
 * into a static family, product and version index. Each request resolves the asked classifier to
 * an indexed version, taking the closest one when the exact version is missing. It then loads the
 * needed part of that version's file through the parsed-file cache and keeps the result in the
 * content cache. A rebuild clears the index and both caches together, so after RefreshContent
 * every later request reads the files again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using FenveZa.Devices;
using NLog;

namespace FenveZa.DatabaseServices
{
    /// <summary>
    /// The database service: builds the family/product/version index from the device definition
    /// files of one directory, then loads each requested part of a device file on demand and
    /// caches it. The index and caches are static, shared with the parser classes. Lookups report
    /// failure by returning null (or 0xFFFF from GetMenuParam).
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class Database : IDatabase
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Schema numbers this service reads; a file declaring another schema is skipped.
        /// </summary>
        public static readonly int[] Schemas = { 1 };

        /// <summary>
        /// Static, so every Database instance and the internal static lookups share it;
        /// constructing another Database points all of them at the new directory and rebuilds.
        /// </summary>
        private static string _databaseDirectory;
        /// <summary>
        /// Maps a family value to a family-level classifier whose Family object holds the product
        /// and version caches; it is also the lock that guards a rebuild.
        /// </summary>
        private static readonly IDictionary<int, Classifier> FamiliesCache = new Dictionary<int, Classifier>();
        /// <summary>
        /// Maps a file name to its parsed root; filled on demand by GetDocumentFromFileCache and
        /// emptied on rebuild.
        /// </summary>
        private static readonly IDictionary<string, XElement> FileCache = new Dictionary<string, XElement>();
        // Keyed by "family/product/version" of the resolved classifier, plus "/menu" or "/lcid".
        private static readonly IDictionary<string, object> ContentCache = new Dictionary<string, object>();

        /// <summary>
        /// Every public entry passes its client id here before doing any other work.
        /// </summary>
        private readonly ClientReference _clientReference = new ClientReference();

        public Database(string databaseDirectory)
        {
            _databaseDirectory = databaseDirectory;
            // The scan runs in the constructor, so the service starts with the index already
            // built.
            BuildContent();
        }

        #region Index

        /// <summary>
        /// Rebuilds the index from every *.xml file of the directory with a Device root, read as
        /// Device (Schema, Version) / Project (Modified, FirmwareVersion) / Properties. A file
        /// joins the index when its Family property holds exactly one Item. One bad file is logged
        /// and skipped.
        /// </summary>
        private static void BuildContent()
        {
            lock (FamiliesCache)
            {
                // All three caches are cleared before the directory is checked, so a missing
                // directory leaves an empty index rather than the previous one.
                FamiliesCache.Clear();
                // The FileCache and ContentCache locks are taken one at a time here and never
                // together, which stays consistent with GetContent taking ContentCache and then
                // FileCache.
                lock (FileCache) FileCache.Clear();
                lock (ContentCache) ContentCache.Clear();
                if (!Directory.Exists(_databaseDirectory))
                {
                    Log.Error("Database directory \"" + _databaseDirectory + "\" does not exist (" + DeviceServicesException.EventId.DirectoryError + ")");
                    return;
                }
                foreach (string filename in Directory.GetFiles(_databaseDirectory, "*.xml"))
                {
                    try
                    {
                        XElement device = XElement.Load(filename);
                        // Files with another root element are skipped without a log entry.
                        if (device.Name != "Device")
                            continue;
                        XAttribute attribute = device.Attribute("Schema");
                        if (attribute == null)
                            throw new DeviceServicesException("Schema attribute missing", TraceEventType.Error, DeviceServicesException.EventId.ContentBuilding);
                        // Convert.ToInt32 throws on a non-numeric schema; the general catch below
                        // logs that and skips the file.
                        if (!Schemas.Contains(Convert.ToInt32(attribute.Value)))
                            continue;
                        attribute = device.Attribute("Version");
                        int xmlVersion = attribute == null ? 0 : Convert.ToInt32(attribute.Value);

                        XElement project = device.Element("Project");
                        if (project == null)
                            throw new DeviceServicesException("Project element missing", TraceEventType.Error, DeviceServicesException.EventId.ContentBuilding);
                        attribute = project.Attribute("Modified");
                        if (attribute == null)
                            throw new DeviceServicesException("Modified attribute missing", TraceEventType.Error, DeviceServicesException.EventId.ContentBuilding);
                        // Parsed with the en-US culture, so the same file gives the same date on
                        // machines with other regional settings.
                        DateTime modified = Convert.ToDateTime(attribute.Value, new CultureInfo("en-US"));
                        // "v1.2.3.4" gives 1020304; no firmware version gives 0.
                        int firmwareVersion = 0;
                        System.Version firmware;
                        attribute = project.Attribute("FirmwareVersion");
                        // A leading v or V is stripped, and a string TryParse rejects leaves the
                        // value at 0. TryParse reports a missing build or revision as -1, hence
                        // the Math.Max calls, so "2.5" gives 2050000.
                        if (attribute != null && System.Version.TryParse(attribute.Value.TrimStart('v', 'V'), out firmware))
                            firmwareVersion = firmware.Major * 1000000 + firmware.Minor * 10000 + Math.Max(firmware.Build, 0) * 100 + Math.Max(firmware.Revision, 0);

                        XElement propertiesElement = device.Element("Properties");
                        if (propertiesElement == null)
                            throw new DeviceServicesException("Properties element missing", TraceEventType.Error, DeviceServicesException.EventId.ContentBuilding);
                        var properties = new Dictionary<string, DataFileProperty>();
                        // Property elements without a Name are skipped; a repeated name makes Add
                        // throw, and the general catch then drops the whole file.
                        foreach (XElement propertyElement in propertiesElement.Elements("Property"))
                        {
                            var name = (string)propertyElement.Attribute("Name");
                            if (name == null)
                                continue;
                            var property = new DataFileProperty(name, (string)propertyElement.Attribute("Value"));
                            foreach (XElement item in propertyElement.Elements("Item"))
                                property.Items.Add((string)item.Attribute("Name"), (string)item.Attribute("Value"));
                            properties.Add(name, property);
                        }

                        DataFileProperty familyProperty;
                        // A file with no Family property, or with zero or several items in it,
                        // parses without error but stays out of the index.
                        if (properties.TryGetValue("Family", out familyProperty) && familyProperty.Items.Count == 1)
                        {
                            var item = familyProperty.Items.First();
                            // The item's name becomes the family name, and its value, which must
                            // be an integer string, becomes the family key.
                            var family = new Family { Name = item.Key, Value = Convert.ToInt32(item.Value) };
                            Classifier classifier;
                            // Later files of a family add their products and versions to the first one's entry.
                            if (!FamiliesCache.TryGetValue(family.Value, out classifier))
                            {
                                classifier = new Classifier(family, null, null, DeviceType.Unknown, "", "", 0);
                                FamiliesCache.Add(family.Value, classifier);
                            }
                            ((Family)classifier.Family).BuildContent(properties, filename, modified, xmlVersion, firmwareVersion);
                        }
                    }
                    catch (DeviceServicesException)
                    {
                        // logged when raised
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Database build content failed for " + filename + ".");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the parsed root of a device file, parsing each file once until the next refresh.
        /// </summary>
        internal static XElement GetDocumentFromFileCache(string filename)
        {
            // Parsing runs inside the lock, so simultaneous first requests for one file parse it
            // only once; requests for other files wait meanwhile.
            lock (FileCache)
            {
                XElement document;
                if (!FileCache.TryGetValue(filename, out document))
                {
                    // A file removed after the scan is reported here, on its first request since
                    // the last rebuild.
                    if (!File.Exists(filename))
                        throw new DeviceServicesException("File \"" + filename + "\" does not exist", TraceEventType.Error, DeviceServicesException.EventId.FileCache);
                    document = XElement.Load(filename);
                    FileCache.Add(filename, document);
                }
                return document;
            }
        }

        /// <summary>
        /// The version at or above the requested one nearest to it, else the nearest below; a
        /// request of zero or less gives the highest. 0 when there are none.
        /// </summary>
        private static int GetClosestVersion(int classifierVersion, ICollection<int> versions)
        {
            // Treating 0 or less as int.MaxValue leaves nothing above unless int.MaxValue itself
            // is held, so the highest version wins. With versions 3, 5 and 9, a request of 4 gives
            // 5, a request of 10 gives 9, and 0 gives 9.
            if (classifierVersion <= 0)
                classifierVersion = int.MaxValue;
            var above = versions.Where(v => v >= classifierVersion).ToList();
            if (above.Count > 0)
                return above.Min();
            // With no versions this gives 0; GetClassifier's lookup of 0 in the empty collection
            // then fails and its result stays null.
            return versions.Count > 0 ? versions.Max() : 0;
        }

        /// <summary>
        /// The indexed version classifier for a family/product/version, the closest version when
        /// that one is not held, or null.
        /// </summary>
        internal static IClassifier GetClassifier(IClassifier classifier)
        {
            Classifier family, product, version = null;
            // The request must set both Family and Product; a missing Version counts as 0 and so
            // resolves to the highest version held.
            if (classifier?.Family != null && classifier.Product != null
                && FamiliesCache.TryGetValue(classifier.Family.Value, out family)
                && ((Family)family.Family).ProductsCache.TryGetValue(classifier.Product.Value, out product))
            {
                var versions = ((Product)product.Product).VersionsCache;
                int value = classifier.Version == null ? 0 : classifier.Version.Value;
                if (!versions.TryGetValue(value, out version))
                    versions.TryGetValue(GetClosestVersion(value, versions.Keys), out version);
            }
            return version;
        }

        /// <summary>
        /// Turns an unresolved classifier into an exception that GetContent's catch turns into a
        /// null result; the message names the requested classifier, not a resolved one.
        /// </summary>
        private static Classifier GetCheckedClassifier(IClassifier classifier, DeviceServicesException.EventId eventId)
        {
            var result = GetClassifier(classifier) as Classifier;
            if (result == null)
                throw new DeviceServicesException("Classifier \"" + classifier + "\" does not exist", TraceEventType.Error, eventId);
            return result;
        }

        /// <summary>
        /// Loads one part of the resolved device's file once per key and caches it. Failures are
        /// logged and give null.
        /// </summary>
        private T GetContent<T>(string clientId, IClassifier classifier, string suffix, DeviceServicesException.EventId eventId,
            Func<Classifier, XElement, T> load) where T : class
        {
            _clientReference.UpdateClientReference(clientId);
            try
            {
                Classifier checkClassifier = GetCheckedClassifier(classifier, eventId);
                // The key uses the resolved classifier, so when only versions 3, 5 and 9 exist,
                // requests for 4 and for 5 share one entry, e.g. "3/7/5/Slots".
                string key = checkClassifier.Family.Value + "/" + checkClassifier.Product.Value + "/" + checkClassifier.Version.Value + suffix;
                lock (ContentCache)
                {
                    object content;
                    if (!ContentCache.TryGetValue(key, out content))
                    {
                        // The loader runs while ContentCache is locked, so loads for all keys
                        // happen one at a time. Whatever it returns, null included, is cached and
                        // given to later calls without loading again.
                        content = load(checkClassifier, GetDocumentFromFileCache(((Version)checkClassifier.Version).Filename));
                        ContentCache.Add(key, content);
                    }
                    // A suffix must always be loaded as the same T; a key reused with another type
                    // makes this cast throw, and the general catch logs that and returns null.
                    return (T)content;
                }
            }
            catch (DeviceServicesException)
            {
                // logged when raised
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Database request failed (" + eventId + ").");
            }
            return null;
        }

        private static int Schema(Classifier classifier)
        {
            return ((Version)classifier.Version).Schema;
        }

        /// <summary>
        /// A null dictionary, as GetContent returns on failure, and a missing key both give null,
        /// so the single-item getters below pass failures on as null.
        /// </summary>
        private static TValue Find<TKey, TValue>(IDictionary<TKey, TValue> items, TKey key) where TValue : class
        {
            TValue result = null;
            items?.TryGetValue(key, out result);
            return result;
        }

        #endregion

        #region IDatabase

        public IEnumerable<Classifier> GetFamilies(string clientId)
        {
            _clientReference.UpdateClientReference(clientId);
            lock (FamiliesCache)
                return FamiliesCache.Values.ToList();
        }

        public IEnumerable<Classifier> GetProducts(string clientId, Classifier family)
        {
            _clientReference.UpdateClientReference(clientId);
            Classifier result;
            lock (FamiliesCache)
            {
                // A null family or an unknown family value falls through to the null return below.
                if (family?.Family != null && FamiliesCache.TryGetValue(family.Family.Value, out result))
                    return ((Family)result.Family).Products.ToList();
            }
            new DeviceServicesException("Family \"" + family?.Family + "\" does not exist", TraceEventType.Warning, DeviceServicesException.EventId.TypeContent);
            return null;
        }

        public IEnumerable<Classifier> GetVersions(string clientId, Classifier product)
        {
            _clientReference.UpdateClientReference(clientId);
            Classifier family, result;
            lock (FamiliesCache)
            {
                // Only Family and Product are matched; the version is not resolved here, and every
                // indexed version of the product is listed.
                if (product?.Family != null && product.Product != null
                    && FamiliesCache.TryGetValue(product.Family.Value, out family)
                    && ((Family)family.Family).ProductsCache.TryGetValue(product.Product.Value, out result))
                    return ((Product)result.Product).Versions.ToList();
            }
            new DeviceServicesException("Product \"" + product?.Product + "\" does not exist", TraceEventType.Warning, DeviceServicesException.EventId.VersionContent);
            return null;
        }

        public Device GetDevice(string clientId, Classifier version)
        {
            return GetContent(clientId, version, "", DeviceServicesException.EventId.DeviceRequest, (classifier, document) =>
            {
                var device = new Device(classifier);
                // The Device object loads from the version's file name rather than from the parsed
                // root handed to the loader.
                device.Load(((Version)classifier.Version).Filename);
                return device;
            });
        }

        public IEnumerable<MenuNumber> GetDeviceMenuMappings(string clientId, Classifier version)
        {
            return GetContent(clientId, version, "/MenuMaps", DeviceServicesException.EventId.DeviceRequest, (c, document) => Device.LoadMenuMappings(document));
        }

        public IEnumerable<Slot> GetDeviceSlots(string clientId, Classifier version)
        {
            return GetContent(clientId, version, "/Slots", DeviceServicesException.EventId.DeviceRequest, (c, document) => Device.LoadSlots(document));
        }

        public IEnumerable<ValueProperties> GetDeviceUnits(string clientId, Classifier version)
        {
            return GetContent(clientId, version, "/Units", DeviceServicesException.EventId.DeviceRequest, (c, document) => Device.LoadUnits(document));
        }

        public Mnemonics GetDeviceMnemonic(string clientId, Classifier version, string mnemonicName)
        {
            // All mnemonics of the version are loaded and cached once as a dictionary, so later
            // calls for any name are dictionary lookups.
            return Find(GetContent(clientId, version, "/Mnemonics", DeviceServicesException.EventId.DeviceRequest, (c, document) => Device.LoadMnemonics(document)), mnemonicName);
        }

        public ValueProperties GetDeviceMode(string clientId, Classifier version, long id)
        {
            return Find(GetContent(clientId, version, "/Modes", DeviceServicesException.EventId.DeviceRequest, (c, document) => Device.LoadModes(document)), id);
        }

        public ValueProperties GetDeviceRegion(string clientId, Classifier version, long id)
        {
            return Find(GetContent(clientId, version, "/Regions", DeviceServicesException.EventId.DeviceRequest, (c, document) => Device.LoadRegions(document)), id);
        }

        public ValueProperties GetDeviceModel(string clientId, Classifier version, long id)
        {
            return Find(GetContent(clientId, version, "/Models", DeviceServicesException.EventId.DeviceRequest, (c, document) => Device.LoadModels(document)), id);
        }

        public Group GetDeviceGroup(string clientId, Classifier version, string groupName)
        {
            return Find(GetContent(clientId, version, "/Groups", DeviceServicesException.EventId.DeviceRequest, (c, document) => Device.LoadGroups(document)), groupName);
        }

        public IEnumerable<Text> GetLanguageText(string clientId, Classifier version, int lcid, int index, int count)
        {
            Language language = GetLanguage(clientId, version, lcid);
            // Pages through the cached text list: Skip treats a negative index as 0, and index 20
            // with count 10 returns texts 20 to 29, or fewer near the end.
            return language?.Texts.Skip(index).Take(count).ToList();
        }

        private Language GetLanguage(string clientId, Classifier version, int lcid)
        {
            // Each LCID gets its own cache entry, e.g. "/Language/1033", and the loader receives
            // the version's schema and the database directory.
            return GetContent(clientId, version, "/Language/" + lcid, DeviceServicesException.EventId.TextRequest, (classifier, document) =>
            {
                var language = new Language(lcid);
                language.LoadTexts(document, Schema(classifier), _databaseDirectory);
                return language;
            });
        }

        public Menu GetMenu(string clientId, Classifier version, string menuName)
        {
            return Find(GetContent(clientId, version, "/Menus", DeviceServicesException.EventId.MenuRequest, (c, document) => Device.LoadMenus(document)), menuName);
        }

        public Parameter GetParameter(string clientId, Classifier version, string menuName, string parameterName)
        {
            return Find(GetParameters(clientId, version, menuName), parameterName);
        }

        private IDictionary<string, Parameter> GetParameters(string clientId, Classifier version, string menuName)
        {
            // Parameters are cached per menu name, so each menu's parameters are parsed only on
            // its first request.
            return GetContent(clientId, version, "/Menu/" + menuName, DeviceServicesException.EventId.ParameterRequest, (c, document) => Device.LoadParameters(document, menuName));
        }

        public IEnumerable<ParameterReference> ParameterSearch(string clientId, Classifier classifier, string menuName, string searchString, int lcid)
        {
            IDictionary<string, Parameter> parameters = GetParameters(clientId, classifier, menuName);
            Language language = GetLanguage(clientId, classifier, lcid);
            // If either lookup fails, the result is null rather than an empty list.
            if (parameters == null || language == null)
                return null;
            return new Search(menuName, parameters, language).GetParameters(searchString);
        }

        public void RefreshContent(string clientId)
        {
            _clientReference.UpdateClientReference(clientId);
            // Rebuilds the static index and clears both caches for every client, not only this
            // one.
            BuildContent();
        }

        public string DatabaseDirectory(string clientId)
        {
            _clientReference.UpdateClientReference(clientId);
            return _databaseDirectory;
        }

        public uint GetMenuParam(string clientId, Classifier version, string iecParameterName)
        {
            IDictionary<string, uint> mappings = GetContent(clientId, version, "/ParamMaps", DeviceServicesException.EventId.ParameterRequest,
                (classifier, document) => Device.LoadMenuParamMappings(document, Schema(classifier)));
            uint result;
            if (mappings == null || !mappings.TryGetValue(iecParameterName, out result))
                return 0xFFFF;
            return result;
        }

        #endregion
    }
}
