/*
 * Builds and serves a process-wide catalogue of device-support content gathered from .NET
 * assemblies, their embedded resources, and files under configured folders. BuildAsync clears all
 * state and loads assemblies, both the ones it is given and every DLL under the scan paths. It
 * indexes the embedded zip archives and named resource folders of the assemblies that pass the
 * IsTrusted check, then overlays loose files from the scan paths and user motor files from the
 * save path. Each index maps a lowercased name or forward-slash path to an IDataReader, which the
 * Open methods open when asked. A ManualResetEvent is reset for the whole build and the provider
 * getters block on it, so they never see a half-filled index.
 */
using FenveZa.DeviceSupport.Devices;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.DeviceSupport.Diagnostics;
using FenveZa.DeviceSupport.Images;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.DeviceSupport.Plugins;
using FenveZa.DeviceSupport.Prg;
using FenveZa.DeviceSupport.Resources;
using FenveZa.Mechanical;
using NLog;
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace FenveZa.DeviceSupport
{
    /// <summary>
    /// All state is static, so there is one catalogue per process and each build replaces the
    /// contents every caller sees.
    /// </summary>
    public static class DeviceSupportProvider
    {
        #region Constants

        /// <summary>
        /// Used both for DefaultLanguage and as the starting value of Language; the two are
        /// separate CultureInfo instances.
        /// </summary>
        private const string DefaultLanguageCode = "en-GB";
        /// <summary>
        /// Archive names are matched against a resource name of the form '&lt;lowercased assembly
        /// simple name&gt;.&lt;archive name&gt;'. For an assembly named Sample.Drives, the devices
        /// archive must be embedded as 'sample.drives.devices.zip', compared lowercased.
        /// </summary>
        private const string DiagnosticsArchiveFileName = "diagnostics.zip";
        private const string DictionaryExtension = ".xml";
        /// <summary>
        /// Folder names are matched as the segment right after the assembly name, as in
        /// '&lt;assembly&gt;.dictionary.en-gb.xml'. Only the start of the name is checked, plus the
        /// extension for dictionaries and images.
        /// </summary>
        private const string DictionaryFolder = "dictionary";
        /// <summary>
        /// Checked with EndsWith on the lowercased resource name. IndexImage then drops the
        /// extension from the index key.
        /// </summary>
        private static readonly List<string> ImageExtensions = new List<string>() { ".jpg", ".jpeg", ".gif", ".png" };
        private const string ImagesFolder = "images";
        private const string MarkdownExtension = ".md";
        private const string MechanicalDevicesExtension = ".xml";
        private const string MechanicalDevicesArchiveFileName = "mechanicaldevices.zip";
        private const string PrgArchiveFileName = "prg.zip";
        private const string PrgDedupeArchiveFileName = "prgdedupe.zip";
        /// <summary>
        /// Any resource under this folder is indexed as an override, whatever its extension.
        /// </summary>
        private const string PrgOverrideFolder = "prgoverride";
        private const string ResourcesFolder = "resources";
        private const string XdbArchiveFileName = "devices.zip";
        private const string XdbExtension = ".xdb";
        /// <summary>
        /// URI schemes accepted by StandardisePathFromUri; any other scheme yields null there.
        /// </summary>
        public const string ImageSchema = "image";
        public const string PrgSchema = "prg";
        public const string ResourceSchema = "resource";

        #endregion

        #region Private fields

        /// <summary>
        /// Keyed by assembly simple name; AddAssembly keeps only the highest version for each name.
        /// </summary>
        private static readonly IDictionary<string, Assembly> _assemblies = new Dictionary<string, Assembly>();
        /// <summary>
        /// Signalled means no build is running. It is created signalled, so getters do not block
        /// before the first build. BuildAsync resets it for the whole build and sets it again in a
        /// finally block.
        /// </summary>
        private static readonly ManualResetEvent _buildLock = new ManualResetEvent(initialState: true);
        /// <summary>
        /// Kept so RebuildAsync can repeat the last build; InternalClear sets it to null.
        /// </summary>
        private static BuildOptions _buildOptions;
        private static DeviceProvider _deviceProvider;
        private static DiagnosticsProvider _diagnosticsProvider;
        /// <summary>
        /// The internal index fields are read directly by other types in the assembly. With frozen
        /// collections enabled, the build and InternalClear replace these references rather than
        /// editing them, so a reader must fetch the field each time instead of holding on to a
        /// dictionary.
        /// </summary>
        internal static IDictionary<string, IDataReader> _diagnosticsIndex = new Dictionary<string, IDataReader>();
        internal static IDictionary<string, IDataReader> _dictionaryIndex = new Dictionary<string, IDataReader>();
        private static ImageProvider _imageProvider;
        internal static IDictionary<string, IDataReader> _imageIndex = new Dictionary<string, IDataReader>();
        /// <summary>
        /// Current language; it is not reset by Clear or by a build.
        /// </summary>
        private static CultureInfo _language = new CultureInfo(DefaultLanguageCode);
        /// <summary>
        /// Filled through MechanicalDeviceFileReader.Read, in this order: embedded archives,
        /// scan-path XML, then save-path XML. It stays a List even when the dictionaries are
        /// frozen.
        /// </summary>
        internal static List<IMechanicalDevice> _mechanicalDeviceIndex = new List<IMechanicalDevice>();
        private static MechanicalDeviceProvider _mechanicalDeviceProvider;
        private static PrgProvider _prgProvider;
        /// <summary>
        /// Keyed by bare lowercased file name rather than by path, so the first archive that
        /// indexes a name keeps it; see IndexPrgs.
        /// </summary>
        internal static IDictionary<string, IDataReader> _prgDedupeIndex = new Dictionary<string, IDataReader>();
        /// <summary>
        /// Keyed by the entry's full archive path, lowercased, with forward slashes. A later
        /// archive replaces an earlier one that has the same path.
        /// </summary>
        internal static IDictionary<string, IDataReader> _prgIndex = new Dictionary<string, IDataReader>();
        /// <summary>
        /// Keyed by lowercased 'name.ext'. The first override for a name wins, and
        /// OpenPrgFileInternal checks this index before both other PRG indices.
        /// </summary>
        internal static IDictionary<string, IDataReader> _prgOverrideIndex = new Dictionary<string, IDataReader>();
        /// <summary>
        /// Filled once by the static constructor, then compared byte for byte with each assembly's
        /// public key in IsTrusted.
        /// </summary>
        private static readonly byte[] _publicKey;
        private static ResourceProvider _resourceProvider;
        internal static IDictionary<string, IDataReader> _resourceIndex = new Dictionary<string, IDataReader>();
        /// <summary>
        /// Save path without its trailing separator. Its XML files are indexed as
        /// User-specification mechanical devices.
        /// </summary>
        private static string _savePath;
        /// <summary>
        /// Each path is stored without a trailing separator, so two entries that differ only by
        /// that separator collapse into one.
        /// </summary>
        private static readonly List<string> _scanPaths = new List<string>();
        /// <summary>
        /// Keyed by bare lowercased .xdb file name. Scan paths are indexed after embedded archives,
        /// so a scan-path file replaces an embedded one with the same name.
        /// </summary>
        internal static IDictionary<string, IDataReader> _xdbIndex = new Dictionary<string, IDataReader>();

        #endregion

        #region Constructor

        /// <summary>
        /// Runs before any member is used. If the signing key resource is missing, the exception
        /// fails the type initializer, so every later use of the class throws
        /// TypeInitializationException.
        /// </summary>
        static DeviceSupportProvider()
        {
            using (var stream = typeof(DeviceSupportProvider).Assembly.GetManifestResourceStream($"{typeof(DeviceSupportProvider).Namespace}.signing_publickey.snk"))
            {
                if (stream == null)
                {
                    throw new MissingManifestResourceException("Signing Public Key not found");
                }
                _publicKey = new byte[stream.Length];
                stream.Read(_publicKey, 0, (int)stream.Length);
            }
            #region Properties defaults

            DefaultLanguage = new CultureInfo(DefaultLanguageCode);

            #endregion

            Log = LogManager.GetCurrentClassLogger();
        }

        #endregion

        #region Private properties 

        private static NLog.Logger Log { get; }

        #endregion

        #region Public properties

        /// <summary>
        /// Raised on the build's thread-pool thread after the build lock is released, with a null
        /// sender. Its arguments carry IsBuilt and any exception caught by the build, so it also
        /// fires after a failed build.
        /// </summary>
        public static event EventHandler<BuildCompletedEventArgs>? BuildCompleted;

        #endregion

        #region Internal properties

        /// <summary>
        /// InternalClear does not reset this, so if creating a container fails the one from an
        /// earlier build stays in place.
        /// </summary>
        internal static CompositionHost? Container { get; private set; }

        internal static List<IMechanicalDevice> MechanicalDeviceIndex => _mechanicalDeviceIndex;

        internal static PluginProvider PluginProvider { get; } = new PluginProvider();

        /// <summary>
        /// Returns a new list of the current readers and, unlike the public getters, does not wait
        /// for a running build.
        /// </summary>
        internal static List<IDataReader> Xdbs => _xdbIndex.Values.ToList();

        #endregion

        #region Public properties

        /// <summary>
        /// Waits for any build, then makes one CultureInfo per dictionary key; keys 'de' and
        /// 'en-gb', for example, give German and English (United Kingdom).
        /// </summary>
        public static List<CultureInfo> AvailableLanguages
        {
            get
            {
                _buildLock.WaitOne();
                return _dictionaryIndex.Keys.Select(k => new CultureInfo(k)).ToList();
            }
        }

        /// <summary>
        /// Copied from BuildOptions.EnableXdbCaching at every build; Clear leaves it unchanged.
        /// </summary>
        public static bool CachingEnabled { get; private set; }

        public static CultureInfo DefaultLanguage { get; }

        public static int DefaultLanguageLCID => DefaultLanguage.LCID;

        /// <summary>
        /// Like the other provider getters, it blocks while a build runs and returns null until
        /// some build has reached the step that creates the provider.
        /// </summary>
        public static DeviceProvider DeviceProvider
        {
            get
            {
                _buildLock.WaitOne();
                return _deviceProvider;
            }
        }

        public static DiagnosticsProvider DiagnosticsProvider
        {
            get
            {
                _buildLock.WaitOne();
                return _diagnosticsProvider;
            }
        }

        /// <summary>
        /// Decides whether InternalClear replaces the index dictionaries or empties them in place,
        /// because frozen dictionaries cannot be modified.
        /// </summary>
        public static bool FrozenCollectionsEnabled { get; private set; }

        public static ImageProvider ImageProvider
        {
            get
            {
                _buildLock.WaitOne();
                return _imageProvider;
            }
        }

        /// <summary>
        /// Set false at the start of every build and by Clear. Set true only when a build gets
        /// through every step without an exception escaping its main try block.
        /// </summary>
        public static bool IsBuilt { get; private set; }

        public static CultureInfo Language
        {
            get { return _language; }
            set
            {
                // LanguageLCID reads and writes through this property, so it shares the null
                // check.
                _language = value ?? throw new ArgumentNullException(nameof(Language));
            }
        }

        public static int LanguageLCID
        {
            get { return Language.LCID; }
            // Builds a CultureInfo from the LCID, so an unknown identifier throws
            // CultureNotFoundException and Language keeps its old value.
            set { Language = new CultureInfo(value); }
        }

        /// <summary>
        /// Lists every assembly collected for the build, including those skipped by the IsTrusted
        /// check. The list is empty unless the last build succeeded.
        /// </summary>
        public static IReadOnlyList<AssemblyName> LoadedAssemblies
        {
            get
            {
                _buildLock.WaitOne();
                if (IsBuilt)
                {
                    return _assemblies.Values.Select(a => a.GetName()).ToList().AsReadOnly();
                }
                else
                {
                    return new List<AssemblyName>().AsReadOnly();
                }
            }
        }

        /// <summary>
        /// The names are the lowercased bare .xdb file names used as index keys.
        /// </summary>
        public static IReadOnlyList<string> LoadedXdbs
        {
            get
            {
                _buildLock.WaitOne();
                if (IsBuilt)
                {
                    return _xdbIndex.Keys.ToList().AsReadOnly();
                }
                else
                {
                    return new List<string>().AsReadOnly();
                }
            }
        }

        public static MechanicalDeviceProvider MechanicalDeviceProvider
        {
            get
            {
                _buildLock.WaitOne();
                return _mechanicalDeviceProvider;
            }
        }

        public static PrgProvider PrgProvider
        {
            get
            {
                _buildLock.WaitOne();
                return _prgProvider;
            }
        }

        public static ResourceProvider ResourceProvider
        {
            get
            {
                _buildLock.WaitOne();
                return _resourceProvider;
            }
        }

        /// <summary>
        /// Does not wait for a build, so it can show the value from a build that is still running.
        /// </summary>
        public static string? SavePath
        {
            get { return _savePath; }
        }

        /// <summary>
        /// After a successful build this returns a read-only view of the live list, not a copy, so
        /// a later Clear or build changes what an earlier caller sees.
        /// </summary>
        public static IReadOnlyList<string> ScanPaths
        {
            get
            {
                _buildLock.WaitOne();
                if (IsBuilt)
                {
                    return _scanPaths.AsReadOnly();
                }
                else
                {
                    return new List<string>().AsReadOnly();
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// When two assemblies share a simple name, the higher Version replaces the stored one, and
        /// on equal versions the first one stays. Adding Lib 1.2 then Lib 1.5 keeps 1.5, and adding
        /// Lib 1.5 then Lib 1.2 also keeps 1.5.
        /// </summary>
        private static void AddAssembly(Assembly assembly)
        {
            var name = assembly.GetName();
            var key = name.Name;
            if (_assemblies.ContainsKey(key!))
            {
                var existingAssembly = _assemblies[key!].GetName();
                if (name.Version > existingAssembly.Version)
                {
                    _assemblies[key!] = assembly;
                }
            }
            else
            {
                _assemblies.Add(key!, assembly);
            }
        }

        /// <summary>
        /// Overwrites any earlier reader, so a scan-path dictionary replaces an embedded one for
        /// the same language code.
        /// </summary>
        private static void AddDictionary(string languageCode, IDataReader loader)
        {
            _dictionaryIndex[languageCode] = loader;
        }

        /// <summary>
        /// Overwrites any reader already stored under the key. IndexResource checks the key first
        /// but the scan-path loop does not, so loose files replace embedded resources at the same
        /// path.
        /// </summary>
        private static void AddResource(string fileName, IDataReader loader)
        {
            _resourceIndex[fileName] = loader;
        }

        /// <summary>
        /// Normalising first lets 'C:\data\' and 'C:\data' count as one path. The Contains check is
        /// case-sensitive.
        /// </summary>
        private static void AddScanPath(string path)
        {
            path = RemovePathTrailingSeparator(path);
            if (!_scanPaths.Contains(path))
            {
                _scanPaths.Add(path);
            }
        }

        private static void AddXdb(string fileName, IDataReader loader)
        {
            _xdbIndex[fileName] = loader;
        }

        /// <summary>
        /// Returns the second-to-last dot-separated part, lowercased: 'x.dictionary.en-GB.xml'
        /// gives 'en-gb', and the file name 'de.xml' gives 'de'. The split parts are handed back so
        /// the caller can build the file name without splitting again. A name with no dot throws
        /// IndexOutOfRangeException, which both callers catch and log.
        /// </summary>
        private static string GetDictionaryLanguageCode(string resourceName, out string[] filenameParts)
        {
            filenameParts = resourceName.Split(new[] { '.' });
            return filenameParts[^2].ToLower();
        }

        /// <summary>
        /// Joins the last two parts, lowercased; the parts of 'asm.images.icons.Logo.PNG' give
        /// 'logo.png'.
        /// </summary>
        private static string GetFileName(string[] filenameParts)
        {
            return filenameParts[^2].ToLower() + "." + filenameParts[^1].ToLower();
        }

        /// <summary>
        /// Opens the embedded zip and adds one reader per entry whose lowercased name ends in .xdb,
        /// keyed by that bare name. Folders inside the archive are ignored, and of two entries with
        /// the same name the later one stays. The reader is given the assembly, resource name and
        /// entry path. A failing entry is logged and skipped; a failing archive is logged and ends
        /// indexing for that resource only.
        /// </summary>
        private static void IndexDevices(Assembly assembly, string resourcePath, string resourceName)
        {
            try
            {
                // Read the stream straight from the embedded resource.
                using (var stream = assembly.GetManifestResourceStream(resourcePath)!)
                {
                    using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
                    {
                        foreach (var entry in archive.Entries)
                        {
                            try
                            {
                                var filename = entry.Name.ToLower();
                                if (Path.GetExtension(filename) == XdbExtension)
                                {
                                    var loader = new EmbeddedZipFileDataReader(filename, assembly, resourceName, entry.FullName);
                                    AddXdb(filename, loader);
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, $"Error indexing devices - there was an error with {entry} in {resourcePath} in {assembly.FullName}");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Error indexing devices - there was an error with {resourcePath} in {assembly.FullName}");
            }
        }

        /// <summary>
        /// Unlike devices, diagnostics entries are keyed by their full path inside the archive,
        /// lowercased with forward slashes; 'Panes\Main.xml' becomes 'panes/main.xml'. Any
        /// extension except .md is accepted, and a later archive overwrites an earlier one at the
        /// same path.
        /// </summary>
        private static void IndexDiagnostics(Assembly assembly, string resourcePath, string resourceName)
        {
            try
            {
                // Read the stream straight from the resource file.
                using (var stream = assembly.GetManifestResourceStream(resourcePath)!)
                {
                    using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
                    {
                        foreach (var entry in archive.Entries)
                        {
                            try
                            {
                                var filename = entry.Name.ToLower();
                                // Directory entries in a zip archive have an empty Name, so this
                                // test skips folders.
                                if (!string.IsNullOrWhiteSpace(filename))
                                {
                                    // Skip markdown files
                                    if (filename.EndsWith(MarkdownExtension))
                                    {
                                        continue;
                                    }
                                    var loader = new EmbeddedZipFileDataReader(filename, assembly, resourceName, entry.FullName);
                                    var path = StandardisePath(entry.FullName);
                                    _diagnosticsIndex[path!] = loader;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, $"Error indexing diagnostics - there was an error with {entry} in {resourcePath} in {assembly.FullName}");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Error indexing diagnostics - there was an error with {resourcePath} in {assembly.FullName}");
            }
        }

        /// <summary>
        /// Accepts only codes of two characters, or of five characters with a dash at index 2. 'fr'
        /// and 'en-gb' pass, while 'english' or 'eng' are ignored without a log entry. A later
        /// dictionary for the same code replaces the earlier one.
        /// </summary>
        private static void IndexDictionary(Assembly assembly, string resourceName)
        {
            try
            {
                var language = GetDictionaryLanguageCode(resourceName, out var filenameParts);
                var filename = GetFileName(filenameParts);

                if (language.Length == 2 || (language.Length == 5 && language[2] == '-'))
                {
                    var loader = new EmbeddedFileDataReader(filename, assembly, resourceName);
                    AddDictionary(language, loader);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Error indexing dictionaries - there was an error with {resourceName} in {assembly.FullName}");
            }
        }

        /// <summary>
        /// The key is the last folder segment plus the base name, without the extension:
        /// 'asm.images.icons.logo.png' gives 'icons/logo', and 'asm.images.logo.png' gives
        /// 'images/logo'. Deeper folders are dropped, so 'asm.images.a.icons.logo.png' gives the
        /// same key and the first image indexed wins. ImageExists and OpenImage use the caller's
        /// string unchanged, so callers must pass this lowercased form without an extension.
        /// </summary>
        private static void IndexImage(Assembly assembly, string resourceName)
        {
            try
            {
                var filenameParts = resourceName.Split(new[] { '.' });
                var filename = GetFileName(filenameParts);
                var key = StandardisePathCombine(filenameParts[^3], filenameParts[^2]);

                if (!_imageIndex.ContainsKey(key!))
                {
                    _imageIndex.Add(key!, new EmbeddedFileDataReader(filename, assembly, resourceName));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Error indexing images - there was an error with {resourceName} in {assembly.FullName}");
            }
        }

        /// <summary>
        /// Feeds every entry of the embedded archive to IndexMechanicalDevicesFromStream, one at a
        /// time and whatever its name. An entry that fails to parse is logged, and the remaining
        /// entries are still read.
        /// </summary>
        private static void IndexMechanicalDevices(Assembly assembly, string resourcePath, MechanicalDeviceType databaseEntryToRead, MechanicalDeviceSpecification entrySpec)
        {
            try
            {
                // Read the stream straight from the resource file.
                using (var stream = assembly.GetManifestResourceStream(resourcePath)!)
                {
                    using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
                    {
                        foreach (var entry in archive.Entries)
                        {
                            try
                            {
                                using (var entryStream = entry.Open())
                                {
                                    IndexMechanicalDevicesFromStream(entryStream, databaseEntryToRead, entrySpec);
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, $"Error indexing motor databases - there was an error with {entry} in {resourcePath} in {assembly.FullName}");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Error indexing devices - there was an error with {resourcePath} in {assembly.FullName}");
            }
        }

        /// <summary>
        /// Accepts a stream only if the root element is Entries (in any case) and carries an
        /// EntryType attribute that parses, case-insensitively, as a MechanicalDeviceType. A
        /// missing or non-numeric SchemeVersion is accepted. The other rejections return quietly,
        /// while an XML parse error propagates to the caller, which logs it.
        /// </summary>
        private static void IndexMechanicalDevicesFromStream(Stream fileStream, MechanicalDeviceType databaseEntryToRead, MechanicalDeviceSpecification entrySpec)
        {
            // Create an XElement from the file.
            var item = XElement.Load(fileStream);

            // Check this is the correct root node.
            if (!string.Equals(item.Name.LocalName, "Entries", StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            var entryType = item.Attribute("EntryType");
            if (entryType == null)
            {
                return;
            }

            var schemeVersion = item.Attribute("SchemeVersion");
            if (schemeVersion != null)
            {
                if (int.TryParse(schemeVersion.Value, out var scheme))
                {
                    // parsed good
                    if (scheme > 4)
                    {
                        // Versions 4 and below are read; a higher numeric version is logged and
                        // the whole file is skipped.
                        Log.Error($"Scheme {scheme} is not supported. Please update to a later version tool.");
                        return;
                    }
                }
            }

            if (!Enum.TryParse<MechanicalDeviceType>(entryType.Value, ignoreCase: true, out var entryTypeToRead))
            {
                return;
            }

            // Every caller passes all bits set, so any parsed type passes this check. Read gets
            // the matching child elements, the specification (CT for shipped data, User for the
            // save path) and the shared device list.
            if (databaseEntryToRead.HasFlag(entryTypeToRead))
            {
                // Get all of the elements.
                MechanicalDeviceFileReader.Read(item.Elements(MechanicalDeviceItem.RootNodeIdentifier), entrySpec, _mechanicalDeviceIndex, entryTypeToRead);
            }
        }

        /// <summary>
        /// With dedupe false, each entry is keyed by its full lowercased archive path in _prgIndex,
        /// and a later archive replaces an earlier one. With dedupe true, entries are keyed by bare
        /// file name in _prgDedupeIndex. Folder entries and .md files are skipped in both modes.
        /// Errors here are caught per archive rather than per entry, so one bad entry ends indexing
        /// of the rest of that archive.
        /// </summary>
        private static void IndexPrgs(Assembly assembly, string resourcePath, string resourceName, bool dedupe)
        {
            try
            {
                // Read the stream straight from the resource file.
                using (var stream = assembly.GetManifestResourceStream(resourcePath)!)
                {
                    using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
                    {
                        foreach (var entry in archive.Entries)
                        {
                            var filename = entry.Name.ToLower();
                            if (!string.IsNullOrWhiteSpace(filename))
                            {
                                // Skip markdown files
                                if (filename.EndsWith(MarkdownExtension))
                                {
                                    continue;
                                }
                                var loader = new EmbeddedZipFileDataReader(filename, assembly, resourceName, entry.FullName);
                                var path = StandardisePath(entry.FullName);
                                if (dedupe)
                                {
                                    // When the file name is already present, the stored reader
                                    // stays whatever the length and hash comparison gives, and the
                                    // new reader is dropped; only a new name is added.
                                    if (_prgDedupeIndex.TryGetValue(filename, out var existingLoader))
                                    {
                                        var newLoader = loader;

                                        if (existingLoader.GetLength() != newLoader.GetLength() ||
                                            existingLoader.GetHash() == newLoader.GetHash())
                                        {
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        _prgDedupeIndex.Add(filename, loader);
                                    }
                                }
                                else
                                {
                                    _prgIndex[path!] = loader;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Error indexing PRGs - there was an error with {resourcePath} in {assembly.FullName}");
            }
        }

        /// <summary>
        /// The key is the lowercased 'name.ext'; 'asm.prgoverride.Drive.PRG', for example, gives
        /// 'drive.prg'. The first override indexed under a name wins.
        /// </summary>
        private static void IndexPrgOverrides(Assembly assembly, string resourceName)
        {
            try
            {
                var filenameParts = resourceName.Split(new[] { '.' });
                var filename = filenameParts[^2].ToLower() + "." + filenameParts[^1].ToLower();

                if (!_prgOverrideIndex.ContainsKey(filename))
                {
                    _prgOverrideIndex.Add(filename, new EmbeddedFileDataReader(filename, assembly, resourceName));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Error indexing PRG overridess - there was an error with {resourceName} in {assembly.FullName}");
            }
        }

        /// <summary>
        /// The first four dot-separated parts are always removed. With
        /// 'a.b.c.resources.sub.icon.png', the last two parts are rejoined as 'icon.png', giving
        /// [a,b,c,resources,sub,icon.png]. Dropping the first four leaves [sub,icon.png], so the
        /// key is 'sub/icon.png'. The first resource indexed under a key wins.
        /// </summary>
        private static void IndexResource(Assembly assembly, string resourceName)
        {
            try
            {
                var filenameParts = resourceName.Split(new[] { '.' });
                var filename = GetFileName(filenameParts);
                var parts = filenameParts.ToList();
                parts.RemoveRange(parts.Count - 2, 2);
                parts.Add(filenameParts[^2] + "." + filenameParts[^1]);
                parts.RemoveRange(0, 4);
                var path = StandardisePathCombine(parts.ToArray());

                if (!_resourceIndex.ContainsKey(path!))
                {
                    IDataReader loader;
                    // Need to extract this module because .NET Load can only take from the current directory or those in the probing path
                    if (filenameParts[^1].ToLower() == "dll")
                    {
                        // For a DLL the extraction path keeps every segment; the example above
                        // with a .dll extension would give 'a/b/c/resources/sub/icon.dll'.
                        var filenameParts2 = filenameParts.ToList();
                        filenameParts2.RemoveRange(filenameParts2.Count - 2, 2);
                        filenameParts2.Add(filenameParts[^2] + "." + filenameParts[^1]);
                        var path2 = StandardisePathCombine(filenameParts2.ToArray());
                        loader = new ExtractedEmbeddedFileDataReader(filename, assembly, resourceName, path2);
                    }
                    else
                    {
                        loader = new EmbeddedFileDataReader(filename, assembly, resourceName);
                    }
                    AddResource(path!, loader);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Error indexing Resources - there was an error with {resourceName} in {assembly.FullName}");
            }
        }

        /// <summary>
        /// The wait is skipped when BuildAsync calls this, because BuildAsync has already reset the
        /// lock and would otherwise block on itself forever. Frozen dictionaries are read-only, so
        /// they are replaced with new Dictionaries; plain ones are emptied in place. Providers,
        /// Container, Language, CachingEnabled and FrozenCollectionsEnabled keep their values.
        /// </summary>
        private static void InternalClear(bool clearForBuild)
        {
            if (!clearForBuild)
            {
                _buildLock.WaitOne();
            }
            IsBuilt = false;
            _assemblies.Clear();
            _mechanicalDeviceIndex.Clear();
            _savePath = null;
            _scanPaths.Clear();
            if (FrozenCollectionsEnabled)
            {
                // Reset frozen collections to new editable collections
                _diagnosticsIndex = new Dictionary<string, IDataReader>();
                _dictionaryIndex = new Dictionary<string, IDataReader>();
                _imageIndex = new Dictionary<string, IDataReader>();
                _prgDedupeIndex = new Dictionary<string, IDataReader>();
                _prgIndex = new Dictionary<string, IDataReader>();
                _prgOverrideIndex = new Dictionary<string, IDataReader>();
                _resourceIndex = new Dictionary<string, IDataReader>();
                _xdbIndex = new Dictionary<string, IDataReader>();
            }
            else
            {
                _diagnosticsIndex.Clear();
                _dictionaryIndex.Clear();
                _imageIndex.Clear();
                _prgDedupeIndex.Clear();
                _prgIndex.Clear();
                _prgOverrideIndex.Clear();
                _resourceIndex.Clear();
                _xdbIndex.Clear();
            }
            _buildOptions = null!;

            Database.ClearCache();
        }

        /// <summary>
        /// Looks up in priority order: overrides by bare file name, then deduplicated PRGs by bare
        /// file name, then regular PRGs by the full path as given. 'sets/drive.prg', for example,
        /// first tries 'drive.prg' in the two name indices, then 'sets/drive.prg'. All keys are
        /// lowercase with forward slashes and nothing is lowercased here, so callers must pass that
        /// form. Blank input returns null.
        /// </summary>
        private static IDataReader? OpenPrgFileInternal(string filename)
        {
            if (!string.IsNullOrWhiteSpace(filename))
            {
                var justFilename = Path.GetFileName(filename);
                if (_prgOverrideIndex.TryGetValue(justFilename, out var loader))
                {
                    return loader;
                }
                if (_prgDedupeIndex.TryGetValue(justFilename, out loader))
                {
                    return loader;
                }
                if (_prgIndex.TryGetValue(filename, out loader))
                {
                    return loader;
                }
            }
            return null;
        }

        /// <summary>
        /// Appending a dummy segment and then taking its parent removes any trailing separator:
        /// both 'C:\data\' and 'C:\data' give 'C:\data'.
        /// </summary>
        private static string RemovePathTrailingSeparator(string path)
        {
            path = Path.Combine(path, "temp");
            return Path.GetDirectoryName(path)!;
        }

        /// <summary>
        /// Names with three or more dot-separated parts come back exactly as given, with no
        /// lowercasing or character replacement. Otherwise the part before the dot is split on '/',
        /// and each segment has the listed characters turned into '_'. The segments are then
        /// rejoined and standardised, and the extension is put back.
        /// </summary>
        private static string? VerifyResourceName(string resourceName)
        {
            var parts = resourceName.Split(new[] { '.' });
            if (parts.Length > 2)
            {
                return resourceName;
            }

            var newParts = parts[0].Split(new[] { '/' });
            // Trace for 'My Folder/sub-dir/file-name.png': the segments become 'My_Folder',
            // 'sub_dir' and 'file-name', so the result is 'my_folder/sub_dir/file-name.png'.
            for (var i = 0; i < newParts.Length; i++)
            {
                newParts[i] = newParts[i].Replace(' ', '_');
                // Only dashes need to be removed other than the final step
                newParts[i] = newParts[i].Replace('\u00A0', '_');
                newParts[i] = newParts[i].Replace('.', '_');
                newParts[i] = newParts[i].Replace(',', '_');
                newParts[i] = newParts[i].Replace(';', '_');
                newParts[i] = newParts[i].Replace('|', '_');
                newParts[i] = newParts[i].Replace('~', '_');
                newParts[i] = newParts[i].Replace('@', '_');
                newParts[i] = newParts[i].Replace('#', '_');
                newParts[i] = newParts[i].Replace('%', '_');
                newParts[i] = newParts[i].Replace('^', '_');
                newParts[i] = newParts[i].Replace('&', '_');
                newParts[i] = newParts[i].Replace('*', '_');
                newParts[i] = newParts[i].Replace('+', '_');
                newParts[i] = newParts[i].Replace('/', '_');
                newParts[i] = newParts[i].Replace('\\', '_');
                newParts[i] = newParts[i].Replace('<', '_');
                newParts[i] = newParts[i].Replace('>', '_');
                newParts[i] = newParts[i].Replace('?', '_');
                newParts[i] = newParts[i].Replace('[', '_');
                newParts[i] = newParts[i].Replace(']', '_');
                newParts[i] = newParts[i].Replace('(', '_');
                newParts[i] = newParts[i].Replace(')', '_');
                newParts[i] = newParts[i].Replace('{', '_');
                newParts[i] = newParts[i].Replace('}', '_');
                newParts[i] = newParts[i].Replace('\"', '_');
                newParts[i] = newParts[i].Replace('\'', '_');
                newParts[i] = newParts[i].Replace(':', '_');
                newParts[i] = newParts[i].Replace('!', '_');
                if (i < newParts.Length - 1)
                {
                    // People keep putting dashes back in
                    newParts[i] = newParts[i].Replace('-', '_');
                }
            }
            // Rejoined with the platform separator and then standardised, so the path is lowercase
            // with forward slashes. The extension appended below keeps its original case.
            var verifiedResourcePath = StandardisePathCombine(newParts);
            // With a single part there is no extension to restore.
            if (parts.Length == 2)
            {
                verifiedResourcePath = verifiedResourcePath + "." + parts[1];
            }
            return verifiedResourcePath;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Dictionary exists.
        /// </summary>
        internal static bool DictionaryExists(string language)
        {
            // Lowercasing lets 'EN-GB' match the stored 'en-gb'. Like the other lookups in this
            // region, it does not wait for a running build.
            if (string.IsNullOrWhiteSpace(language))
            {
                return false;
            }
            return _dictionaryIndex.ContainsKey(language.ToLower());
        }

        /// <summary>
        /// Only case is normalised. Backslashes are not converted, so the name must already use
        /// forward slashes to match the stored paths.
        /// </summary>
        internal static bool DiagnosticsFileExists(string? filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                return false;
            }
            return _diagnosticsIndex.ContainsKey(filename.ToLower());
        }

        /// <summary>
        /// Matches the pattern case-insensitively anywhere in each resource key, so 'icons/' finds
        /// every key containing that text. An invalid pattern makes the Regex constructor throw
        /// ArgumentException.
        /// </summary>
        internal static List<string> FindResources(string searchPattern)
        {
            var regex = new System.Text.RegularExpressions.Regex(searchPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return _resourceIndex.Where(r => regex.IsMatch(r.Key)).Select(r => r.Key).ToList();
        }

        /// <summary>
        /// The folder name is built from nameof, so it reads 'FenveZa.DeviceSupport' under the
        /// user's temp path. It is created on first use.
        /// </summary>
        internal static DirectoryInfo GetTempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), nameof(FenveZa) + "." + nameof(DeviceSupport));
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return new DirectoryInfo(folder);
        }

        /// <summary>
        /// Compares the name unchanged with keys such as 'icons/logo', which are lowercase and have
        /// no extension.
        /// </summary>
        internal static bool ImageExists(string? filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                return false;
            }
            return _imageIndex.ContainsKey(filename);
        }

        /// <summary>
        /// A missing dictionary gives null rather than an exception.
        /// </summary>
        internal static Stream? OpenDictionary(string language)
        {
            if (DictionaryExists(language))
            {
                return _dictionaryIndex[language.ToLower()].Open();
            }
            return null;
        }

        internal static Stream? OpenDiagnosticsFile(string? filename)
        {
            if (DiagnosticsFileExists(filename))
            {
                return _diagnosticsIndex[filename!.ToLower()].Open();
            }
            return null;
        }

        internal static Stream? OpenImage(string? filename)
        {
            if (ImageExists(filename))
            {
                return _imageIndex[filename!].Open();
            }
            return null;
        }

        /// <summary>
        /// Shares its lookup order with PrgFileExists, so the two always agree on which reader a
        /// name resolves to.
        /// </summary>
        internal static Stream? OpenPrgFile(string filename)
        {
            return (OpenPrgFileInternal(filename))?.Open();
        }

        /// <summary>
        /// ResourceExists normalises the name, and the name is normalised again here because the
        /// lookup needs the stored form; 'My Folder/file.txt' is looked up as 'my_folder/file.txt'.
        /// </summary>
        internal static Stream? OpenResource(string filename)
        {
            if (ResourceExists(filename))
            {
                filename = VerifyResourceName(filename);
                return _resourceIndex[filename!].Open();
            }
            return null;
        }

        /// <summary>
        /// XDB keys are bare file names, so a path given here will not match; only case is
        /// normalised.
        /// </summary>
        internal static Stream? OpenXdb(string filename)
        {
            if (XdbExists(filename))
            {
                return _xdbIndex[filename.ToLower()].Open();
            }
            return null;
        }

        internal static bool PrgFileExists(string filename)
        {
            return OpenPrgFileInternal(filename) != null;
        }

        /// <summary>
        /// The blank check runs after normalisation. Names with three or more dots are not
        /// normalised and are compared exactly as given.
        /// </summary>
        internal static bool ResourceExists(string? filename)
        {
            filename = VerifyResourceName(filename!);
            if (string.IsNullOrWhiteSpace(filename))
            {
                return false;
            }
            return _resourceIndex.ContainsKey(filename);
        }

        /// <summary>
        /// Lowercases and turns backslashes into '/', with a double backslash becoming a single
        /// '/'; 'Panes\Main.XML' gives 'panes/main.xml'. Null, empty and whitespace input come back
        /// unchanged.
        /// </summary>
        internal static string? StandardisePath(string? path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }

            path = path.ToLower();
            path = path.Replace(@"\\", "/");
            path = path.Replace(@"\", "/");

            return path;
        }

        /// <summary>
        /// Path.Combine uses the platform separator and starts over at any rooted segment.
        /// Standardising afterwards gives the same '/' form on every platform.
        /// </summary>
        internal static string? StandardisePathCombine(params string?[] path)
        {
            return StandardisePath(Path.Combine(path!));
        }

        /// <summary>
        /// The scheme is dropped, and the remaining components are unescaped and then standardised,
        /// so the result can be compared with index keys.
        /// </summary>
        internal static string? StandardisePathFromUri(Uri? uri)
        {
            if (uri?.Scheme is ImageSchema or PrgSchema or ResourceSchema)
            {
                var r = uri.GetComponents(UriComponents.UserInfo | UriComponents.Host | UriComponents.Port | UriComponents.Path | UriComponents.Query | UriComponents.Fragment, UriFormat.SafeUnescaped);
                return StandardisePath(r);
            }
            return null;
        }

        internal static bool XdbExists(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                return false;
            }
            return _xdbIndex.ContainsKey(filename.ToLower());
        }

        #endregion
        
        #region Public methods

        /// <summary>
        /// WaitOne(0) tests the lock without blocking. If a build is already running, no second
        /// build starts and the method returns the current IsBuilt at once. Otherwise the whole
        /// build runs on a thread-pool thread and the awaited result is IsBuilt once it ends.
        /// </summary>
        public static async Task<bool> BuildAsync(BuildOptions buildOptions)
        {
            if (_buildLock.WaitOne(0))
            {
                _buildLock.Reset();
                await Task.Run(() =>
                {
                    // Clearing inside the task, after the reset, keeps blocked readers from seeing
                    // old and new contents mixed.
                    InternalClear(clearForBuild: true);
                    _buildOptions = buildOptions;

                    Exception? buildError = null;
                    // Paths and assemblies from the options are collected before any loading, so
                    // the scan loop below works on deduplicated paths.
                    foreach (var path in buildOptions.ScanPaths)
                    {
                        AddScanPath(path);
                    }

                    foreach (var assembly in buildOptions.Assemblies)
                    {
                        AddAssembly(assembly);
                    }

                    if (buildOptions.SavePath != null)
                    {
                        // The save path is normalised the same way as the scan paths.
                        _savePath = RemovePathTrailingSeparator(buildOptions.SavePath);
                    }

                    CachingEnabled = buildOptions.EnableXdbCaching;
                    FrozenCollectionsEnabled = buildOptions.UseFrozenCollections;

                    try
                    {
                        // Load available DLLs at scan Paths
                        foreach (var scanPath in _scanPaths)
                        {
                            try
                            {
                                // Every DLL in the folder tree is loaded with Assembly.LoadFile
                                // and passed through AddAssembly, so a scanned copy with a higher
                                // version replaces one from the options. An error on one path is
                                // logged and the next path is tried.
                                if (!string.IsNullOrWhiteSpace(scanPath) && Directory.Exists(scanPath))
                                {
                                    foreach (var file in Directory.GetFiles(scanPath, "*.dll", SearchOption.AllDirectories))
                                    {
                                        try
                                        {
                                            var filename = Path.GetFileName(file).ToLower();
                                            if (Path.GetExtension(filename) == ".dll")
                                            {
                                                AddAssembly(Assembly.LoadFile(file));
                                            }
                                        }
                                        catch (BadImageFormatException ex)
                                        {
                                            // We don't care about non .Net assemblies
                                            Log.Info(ex, "None .Net assembly found in scan path");
                                        }
                                        catch (Exception ex)
                                        {
                                            // Don't care about files that .NET can't load
                                            Log.Error(ex, $"Scanning assemblies");
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, $"Accessing path {scanPath}");
                            }
                        }

                        // The whole public key is compared byte for byte with the embedded
                        // signing key. An unsigned assembly has a null or empty key and is
                        // not trusted.
                        bool IsTrusted(Assembly a) => buildOptions.AllowUnsignedAssemblies || (a.GetName().GetPublicKey() is { } key && key.SequenceEqual(_publicKey));

                        // Load plugins as part of these assemblies
                        try
                        {
                            // Only assemblies that pass IsTrusted go into the composition
                            // container. A failure is logged, and the build carries on.
                            Container = new ContainerConfiguration()
                                .WithAssemblies(_assemblies.Values.Where(IsTrusted))
                                .CreateContainer();
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, $"Loading plugins");
                        }
                        
                        // Process all Resources in assemblies
                        foreach (var assembly in _assemblies.Values)
                        {
                            if (!IsTrusted(assembly))
                            {
                                continue;
                            }

                            // Resource names are compared with the embedding assembly's own
                            // lowercased simple name, so a resource counts only when prefixed by
                            // that name. The branches are tried in order, and each resource goes
                            // to at most one indexer.
                            var assemblyName = assembly.GetName().Name!.ToLower();
                            var resourceNames = assembly.GetManifestResourceNames();
                            foreach (var r in resourceNames)
                            {
                                var resourceName = r;
                                var resourceNameLower = resourceName.ToLower();
                                if (resourceNameLower == assemblyName + "." + XdbArchiveFileName)
                                {
                                    IndexDevices(assembly, resourceName, resourceName);
                                }
                                else if (resourceNameLower == assemblyName + "." + DiagnosticsArchiveFileName)
                                {
                                    IndexDiagnostics(assembly, resourceName, resourceName);
                                }
                                else if (resourceNameLower == assemblyName + "." + PrgArchiveFileName)
                                {
                                    IndexPrgs(assembly, resourceName, resourceName, dedupe: false);
                                }
                                else if (resourceNameLower == assemblyName + "." + PrgDedupeArchiveFileName)
                                {
                                    IndexPrgs(assembly, resourceName, resourceName, dedupe: true);
                                }
                                else if (resourceNameLower.StartsWith(assemblyName + "." + ImagesFolder + ".") && ImageExtensions.Any(ext => resourceNameLower.EndsWith(ext)))
                                {
                                    IndexImage(assembly, resourceName);
                                }
                                else if (resourceNameLower.StartsWith(assemblyName + "." + DictionaryFolder + ".") && resourceNameLower.EndsWith(DictionaryExtension))
                                {
                                    IndexDictionary(assembly, resourceName);
                                }
                                else if (resourceNameLower.StartsWith(assemblyName + "." + PrgOverrideFolder + "."))
                                {
                                    IndexPrgOverrides(assembly, resourceName);
                                }
                                else if (resourceNameLower.StartsWith(assemblyName + "." + ResourcesFolder + "."))
                                {
                                    IndexResource(assembly, resourceName);
                                }
                                else if (resourceNameLower == assemblyName + "." + MechanicalDevicesArchiveFileName)
                                {
                                    // All bits set accepts every device type, and embedded data is
                                    // tagged CT.
                                    IndexMechanicalDevices(assembly, resourceName, ~(MechanicalDeviceType)0, MechanicalDeviceSpecification.CT);
                                }
                            }
                        }

                        // Files taken as XDBs, dictionaries or motor databases are recorded here
                        // so the resource pass skips them. The list is shared across all scan
                        // paths.
                        var indexedFiles = new List<string>();
                        foreach (var path in _scanPaths)
                        {
                            try
                            {
                                if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
                                {
                                    // Load XDBs and Resources
                                    if (buildOptions.AllowScanningForXdbs)
                                    {
                                        foreach (var file in Directory.GetFiles(path, "*.xdb", SearchOption.AllDirectories))
                                        {
                                            var filename = Path.GetFileName(file).ToLower();
                                            try
                                            {
                                                var loader = new FileDataReader(filename, file);
                                                AddXdb(filename, loader);
                                                indexedFiles.Add(file);
                                            }
                                            catch (Exception ex)
                                            {
                                                Log.Error(ex, $"Loading xdb");
                                            }
                                        }
                                    }
                                    if (buildOptions.AllowScanningForDictionaries)
                                    {
                                        // An .xml file whose base name is a language code becomes
                                        // a dictionary; 'de.xml' or 'lang/en-gb.xml', for example,
                                        // are keyed 'de' and 'en-gb'.
                                        foreach (var file in Directory.GetFiles(path, "*.xml", SearchOption.AllDirectories))
                                        {
                                            var filename = Path.GetFileName(file).ToLower();
                                            try
                                            {
                                                var language = GetDictionaryLanguageCode(filename, out _);

                                                if (language.Length == 2 || (language.Length == 5 && language[2] == '-'))
                                                {
                                                    var loader = new FileDataReader(filename, file);
                                                    AddDictionary(language, loader);
                                                    indexedFiles.Add(file);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Log.Error(ex, $"Loading dictionary");
                                            }
                                        }
                                    }
                                    if (buildOptions.AllowScanningForMotors)
                                    {
                                        // Every .xml file is parsed again as a motor database. A
                                        // file whose root is not Entries returns without error, so
                                        // any XML file that parses is recorded in indexedFiles and
                                        // kept out of the resource index. A file that fails to
                                        // parse is not recorded.
                                        foreach (var file in Directory.GetFiles(path, "*.xml", SearchOption.AllDirectories))
                                        {
                                            try
                                            {
                                                using (var fileStream = File.OpenRead(file))
                                                {
                                                    IndexMechanicalDevicesFromStream(fileStream, ~(MechanicalDeviceType)0, MechanicalDeviceSpecification.CT);
                                                    indexedFiles.Add(file);
                                                }
                                            }
                                            catch (Exception ex)
                                            {

                                                Log.Error(ex, $"Loading motor database file");
                                            }
                                        }
                                    }
                                    if (buildOptions.AllowScanningForResources)
                                    {
                                        foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories).Where(f => !indexedFiles.Contains(f)))
                                        {
                                            var filename = Path.GetFileName(file).ToLower();
                                            try
                                            {
                                                var loader = new FileDataReader(filename, file);
                                                // The key is the path relative to the scan path.
                                                // With scan path 'C:\sp' and file
                                                // 'C:\sp\Docs\A.txt', the substring 'Docs\A.txt' is
                                                // standardised to 'docs/a.txt'. The +1 skips the
                                                // separator, which works because scan paths had
                                                // their trailing separator removed.
                                                filename = file.Substring(path.Length + 1);
                                                filename = StandardisePath(filename);
                                                AddResource(filename!, loader);
                                            }
                                            catch (Exception ex)
                                            {
                                                Log.Error(ex, $"Loading resource");
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, $"Accessing path {path}");
                            }
                        }
                        // Load motor databases from savePath if it exists
                        if (!string.IsNullOrWhiteSpace(SavePath) && Directory.Exists(SavePath))
                        {
                            foreach (var file in Directory.GetFiles(SavePath, "*.xml", SearchOption.AllDirectories))
                            {
                                try
                                {
                                    using (var fileStream = File.OpenRead(file))
                                    {
                                        IndexMechanicalDevicesFromStream(fileStream, ~(MechanicalDeviceType)0, MechanicalDeviceSpecification.User);
                                    }
                                }
                                catch (Exception ex)
                                {

                                    Log.Error(ex, $"Loading motor database file");
                                }
                            }
                        }

                        // Tidy up
                        foreach (var motor in _mechanicalDeviceIndex.OfType<MechanicalDevice>())
                        {
                            // Only entries of the concrete MechanicalDevice type are touched,
                            // whichever source they came from.
                            motor.IsNew = false;
                        }

                        // Create frozen collections if required
                        if (FrozenCollectionsEnabled)
                        {
                            // Freezing runs after every index is filled and before RefreshContent,
                            // so the refresh sees the final dictionaries.
                            _diagnosticsIndex = _diagnosticsIndex.ToFrozenDictionary();
                            _dictionaryIndex = _dictionaryIndex.ToFrozenDictionary();
                            _imageIndex = _imageIndex.ToFrozenDictionary();
                            _prgDedupeIndex = _prgDedupeIndex.ToFrozenDictionary();
                            _prgIndex = _prgIndex.ToFrozenDictionary();
                            _prgOverrideIndex = _prgOverrideIndex.ToFrozenDictionary();
                            _resourceIndex = _resourceIndex.ToFrozenDictionary();
                            _xdbIndex = _xdbIndex.ToFrozenDictionary();
                        }

                        // Create XDB providers if required
                        if (_deviceProvider == null)
                        {
                            _deviceProvider = new DeviceProvider();
                        }
                        _deviceProvider.RefreshContent();

                        // Create Pane providers if required
                        if (_diagnosticsProvider == null)
                        {
                            _diagnosticsProvider = new DiagnosticsProvider();
                        }

                        // Create Image providers if required
                        if (_imageProvider == null)
                        {
                            _imageProvider = new ImageProvider();
                        }

                        // Create motor database providers if required
                        if (_mechanicalDeviceProvider == null)
                        {
                            _mechanicalDeviceProvider = new MechanicalDeviceProvider();
                        }

                        // Create PRG providers if required
                        if (_prgProvider == null)
                        {
                            _prgProvider = new PrgProvider();
                        }

                        // Create Resource providers if required
                        if (_resourceProvider == null)
                        {
                            _resourceProvider = new ResourceProvider();
                        }

                        PluginProvider.Build();

                        // Reached only if nothing escaped this try. Per-item errors were logged
                        // and do not stop the build.
                        IsBuilt = true;
                    }
                    catch (Exception ex)
                    {
                        buildError = ex;
                    }
                    finally
                    {
                        // Released in finally, so waiting getters wake even after a failed build.
                        _buildLock.Set();
                    }

                    // Raised after the release, so handlers can read the providers without
                    // blocking.
                    BuildCompleted?.Invoke(null, new BuildCompletedEventArgs(IsBuilt, buildError));
                });
            }

            // When this call started the build, the await has finished and this is that build's
            // result. Otherwise it is whatever IsBuilt holds while the other build runs.
            return IsBuilt;
        }

        public static void Clear()
        {
            // Waits for a running build, then empties every index and clears IsBuilt and the
            // stored options, so RebuildAsync throws until BuildAsync runs again.
            InternalClear(clearForBuild: false);
        }

        public static IDictionary<string, string> GetProviderInfo()
        {
            var info = new Dictionary<string, string>();

            // Reading DeviceProvider waits for any running build; before a provider exists the
            // returned dictionary is empty.
            if (DeviceProvider != null)
            {
                foreach (var i in DeviceProvider.GetProviderInfo())
                {
                    info.Add(i.Key, i.Value);
                }
            }
            
            return info;
        }

        public async static Task<bool> RebuildAsync()
        {
            if (!WaitForBuild())
            {
                throw new InvalidOperationException($"{nameof(DeviceSupportProvider)} has not been built, and so cannot be rebuilt.");
            }
            // The options are cloned before BuildAsync runs InternalClear, which sets the stored
            // reference to null.
            return await BuildAsync(_buildOptions.CloneTyped());
        }

        /// <summary>
        /// Wait for any current build to complete.
        /// </summary>
        public static bool WaitForBuild()
        {
            // Returns whether the last completed build succeeded; before any build it returns
            // false without blocking.
            _buildLock.WaitOne();
            return IsBuilt;
        }

        #endregion
    }
}
