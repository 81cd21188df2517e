/*
 * Gathers device classifiers from every imported device database once all of them report loaded,
 * builds latest-version and grouped subsets from them, and creates devices and drives by asking
 * the databases in turn. MEF fills the database and connection-manager imports and then calls
 * OnImportsSatisfied, which subscribes to each database and calls Initialise. A later IsLoaded
 * change on any database resets the ready event and rebuilds the lists. Readers of
 * SupportedDevices and the private lists block on that event until Initialise sets it, so early
 * callers wait instead of seeing null lists. Creation helpers share one lock and return the
 * product of a supporting database, or null with a log entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using System.Xml.XPath;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Common.Weak;
using FenveZa.Connection;
using FenveZa.Core.Data;
using FenveZa.Core.OEM;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices.Database;
using FenveZa.Slots;
using NLog;

namespace FenveZa.Services.Devices.DeviceManager
{
    [Export(typeof(IDeviceManager))]
    public class DeviceManager : IDeviceManager, INotifyPropertyChanged, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Initialise waits until all of these report IsLoaded, and the creation helpers query them
        /// in enumeration order, so an earlier supporting database takes precedence over later
        /// ones.
        /// </summary>
        [ImportMany] private IEnumerable<IDeviceDatabase> _deviceDatabases;
        /// <summary>
        /// Lazy, so the connection manager is resolved only when one of the ConnectionSettings
        /// overloads runs.
        /// </summary>
        [Import] private Lazy<IConnectionManager> _connectionManager;

        /// <summary>
        /// Subscribers are stored here rather than in a delegate field, and RaisePropertyChanged
        /// dispatches through HandleEvent using the event name as the key.
        /// </summary>
        private readonly WeakEventManager WeakEventManager = new WeakEventManager();

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { WeakEventManager.AddEventHandler(value, nameof(PropertyChanged)); }
            remove { WeakEventManager.RemoveEventHandler(value, nameof(PropertyChanged)); }
        }

        /// <summary>
        /// Unsignalled until Initialise has assigned every list. The blocking getters wait on it,
        /// IsInitialised polls it, and a database reload resets it before the rebuild.
        /// </summary>
        private ManualResetEvent _isInitialised = new ManualResetEvent(false);
        /// <summary>
        /// Static, so the cached frequency is shared by all instances; 0 means it has not been
        /// computed yet.
        /// </summary>
        private static int _localSupplyFrequency = 0;
        /// <summary>
        /// Serialises Initialise between the call from OnImportsSatisfied and calls from database
        /// PropertyChanged callbacks.
        /// </summary>
        private readonly object _initialiseLock = new object();
        /// <summary>
        /// One lock covers all the Do* creation helpers, so database create calls made through this
        /// manager never overlap.
        /// </summary>
        private readonly object _driveCreationLock = new object();
        private const string CountryPowerInfoFilename = "countrypowerinfo.xml";
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Every classifier from every database, in database order, with all versions of the same
        /// product kept.
        /// </summary>
        private List<IClassifier> _allsupporteddevices;
        /// <summary>
        /// One classifier per Family/Product value pair, the one with the highest Version.
        /// </summary>
        private List<IClassifier> _latestSupportedDevices;
        /// <summary>
        /// The classifiers DriveGrouping placed into any group, flattened into one list; the OEM
        /// queries check against this list.
        /// </summary>
        private List<IClassifier> _oemSupportedDevices;

        /// <summary>
        /// CallerMemberName supplies the name when this is called from a property setter;
        /// Initialise passes nameof(IsInitialised) explicitly because it is a method.
        /// </summary>
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            WeakEventManager.HandleEvent(nameof(PropertyChanged), this, new PropertyChangedEventArgs(propertyName));
        }

        public IEnumerable<IDeviceDatabase> DeviceDatabases => _deviceDatabases;

        /// <summary>
        /// Blocks the caller with no timeout until Initialise completes, so it never returns while
        /// any database is still unloaded.
        /// </summary>
        public IEnumerable<IClassifier> SupportedDevices
        {
            get
            {
                _isInitialised.WaitOne();
                return _allsupporteddevices;
            }
        }

        /// <summary>
        /// Recomputed on every read and blocks like SupportedDevices; only the highest version of
        /// each product with the matching DeviceType is kept.
        /// </summary>
        public IEnumerable<IClassifier> SupportedDrives => FilterDevices(DeviceType.Product);
        public IEnumerable<IClassifier> SupportedOptions => FilterDevices(DeviceType.Option);
        /// <summary>
        /// Stays null until the first successful Initialise, and is replaced on each rebuild.
        /// </summary>
        public IDictionary<IDriveGroupHeader, IList<IClassifier>> GroupedDrives { get; private set; }
        /// <summary>
        /// WaitOne(0) tests the event without blocking.
        /// </summary>
        public bool IsInitialised => _isInitialised.WaitOne(0);

        private List<IClassifier> LatestSupportedDevices
        {
            get
            {
                _isInitialised.WaitOne();
                return _latestSupportedDevices;
            }
        }

        private List<IClassifier> OemSupportedDevices
        {
            get
            {
                _isInitialised.WaitOne();
                return _oemSupportedDevices;
            }
        }

        #region Creation

        public IDrive CreateDrive(IClassifier classifier)
        {
            return DoCreateFullDrive(classifier);
        }

        public IDrive CreateDrive(IClassifier classifier, string name, string path)
        {
            return DoCreateFullDrive(classifier, name, path);
        }

        public IDrive CreateDrive(IDeviceConfiguration configuration)
        {
            return DoCreateFullDrive(configuration, null, null);
        }

        public IDrive CreateDrive(IDeviceConfiguration configuration, string name, string path)
        {
            return DoCreateFullDrive(configuration, name, path);
        }

        public IDrive CreateDrive(IValueProvider valueProvider)
        {
            return DoCreateFullDrive(valueProvider);
        }

        /// <summary>
        /// The connection is requested already connected. A failure is logged and returned as null
        /// rather than thrown.
        /// </summary>
        public IDrive CreateDrive(ConnectionSettings connectionSettings)
        {
            IConnection connection;
            try
            {
                connection = _connectionManager.Value.GetConnection(connectionSettings, InitialConnectionState.Connected);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception thrown in getting connection in CreateDrive(connectionSettings)");
                return null;
            }

            return DoCreateFullDrive(connection);
        }

        public IOption CreateOption(IClassifier classifier)
        {
            return null;
        }

        public IDevice CreateBasicDevice(IClassifier classifier)
        {
            return DoCreateBasicDevice(classifier);
        }

        public IDevice CreateBasicDevice(IDeviceConfiguration configuration)
        {
            return DoCreateBasicDevice(configuration);
        }

        public IDevice CreateBasicDevice(IValueProvider valueProvider)
        {
            return DoCreateBasicDevice(valueProvider);
        }

        /// <summary>
        /// Same pattern as the drive overload: a connection failure gives null, and success hands
        /// the connection to the basic-device path.
        /// </summary>
        public IDevice CreateBasicDevice(ConnectionSettings settings)
        {
            IConnection connection;
            try
            {
                connection = _connectionManager.Value.GetConnection(settings, InitialConnectionState.Connected);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception thrown in getting connection in CreateBasicdDevice(settings)");
                return null;
            }

            return DoCreateBasicDevice(connection);
        }

        #endregion 

        #region Initialisation 
        public void Initialise()
        {
            lock (_initialiseLock)
            {
                if (!IsInitialised)
                {

                    // Does nothing unless every database reports loaded. A null import gives null,
                    // which fails the == true test, but an empty collection passes All and yields
                    // an initialised manager with no devices.
                    if (_deviceDatabases?.All(db => db.IsLoaded) == true)
                    {
                        // A fresh list on each run, so a reload replaces the earlier content
                        // instead of appending to it.
                        _allsupporteddevices = new List<IClassifier>();

                        foreach (IDeviceDatabase deviceDatabase in _deviceDatabases)
                        {
                            _allsupporteddevices.AddRange(deviceDatabase.Devices);
                        }


                       Log.Info("DeviceManager initialised with {0} supported devices.", _allsupporteddevices.Count);

                      
                        // Grouping data is read from the DeviceManager folder under the data files
                        // path; GroupDrives fills GroupedDrives, which is then exposed and
                        // flattened.
                        var drivesGrouping =
                            new DriveGrouping(new DriveGroupings(Path.Combine(
                                SystemInfo.DataFilesPath, "DeviceManager")));
                        drivesGrouping.GroupDrives(_allsupporteddevices);
                        GroupedDrives = drivesGrouping.GroupedDrives;
                        _oemSupportedDevices =
                            drivesGrouping.GroupedDrives.Values.SelectMany(c => c).ToList();

                        _latestSupportedDevices = new List<IClassifier>();

                        // Groups by Family and Product values and keeps the first classifier after
                        // ordering by descending Version. For example, versions 2, 5 and 3 of the
                        // same family and product leave only the version 5 classifier.
                        IEnumerable<IClassifier> latestBas = from g in _allsupporteddevices.GroupBy(c => new { Family = c.Family.Value, Product = c.Product.Value })
                            select new { g.Key, nl = g.OrderByDescending(c => c.Version.Value).First() } into c
                                                             select c.nl;

                        _latestSupportedDevices.AddRange(latestBas);

                        // Signalled only after every list is assigned, so the waiting readers it
                        // releases see complete data; subscribers are notified afterwards.
                        _isInitialised.Set();
                        RaisePropertyChanged(nameof(IsInitialised));
                    }
                }
            }
        }
        #endregion    

        #region Query
        /// <summary>
        /// Returns the first exact DeviceName match or null, blocking until initialised.
        /// </summary>
        public IClassifier GetDeviceTypeInfo(string name)
        {
            return SupportedDevices.Where(x => x.DeviceName == name).FirstOrDefault();
        }

        /// <summary>
        /// Builds a basic device only to read its Regions. The result is null when no database
        /// supports the classifier or the supporting database returns no device.
        /// </summary>
        public IEnumerable<IRegion> GetAvailableRegionsForDevice(IClassifier classifier)
        {
            var device = CreateBasicDevice(classifier);
            return device?.Regions;
        }

        public IEnumerable<IMode> GetAvailableModesForDevice(IClassifier classifier)
        {
            IDevice device = CreateBasicDevice(classifier);
            return device?.Modes;
        }

        public IEnumerable<IModel> GetAvailableModelsForDevice(IClassifier classifier)
        {
            IDevice device = CreateBasicDevice(classifier);

            return device?.Models;
        }

        public IEnumerable<IClassifier> GetAvailableSlotOptions(ISlot slot, bool latestVersionOnly)
        {
            IEnumerable<IClassifier> available;
            // Required wins only when it is a non-empty array. A null or empty Required falls back
            // to Available, with Prohibited removed when present; Except also drops duplicate
            // entries.
            if (slot.Required is IClassifier[] { Length: > 0 } knownRequirements)
            {
                available = knownRequirements;
            }
            else
            {
                available = slot.Prohibited == null ? slot.Available : slot.Available.Except(slot.Prohibited);
            }

            if (!latestVersionOnly)
            {
                return available;
            }
            
            // Deferred query that groups by Product and keeps the highest Version in each group.
            // For example, options A v1, A v3 and B v2 give A v3 and B v2.
            var unique = from c in available
                group c by c.Product
                into g
                select g.OrderByDescending(v => v.Version.Value).FirstOrDefault();
            return unique;
        }

        /// <summary>
        /// Uses full Equals, so the version must match too, unlike the OEM checks below.
        /// </summary>
        public bool IsClassifierSupported(IClassifier classifier)
        {
            return SupportedDevices.Any(d => d.Equals(classifier));
        }

        public bool IsClassifierSupportedByOEM(IClassifier classifier)
        {
            // Matches ignoring version, but only against the classifiers that DriveGrouping placed
            // into a group.
            return OemSupportedDevices.Any(c => Classifier.EqualsIgnoreVersion(classifier, c));
        }

        public bool IsProductDerivativeSupportedByOEM(int derivativeId, int familyId)
        {
            return OemSupportedDevices.Any(d => d.Family.Value.Equals(familyId) && d.Product.Value.Equals(derivativeId));
        }

        /// <summary>
        /// Takes the last OEM-supported match after ordering by Version. The result is true when
        /// there is no match or the classifier's version is at least that one's: with OEM versions
        /// 3 and 4, a version 4 classifier gives true and a version 3 classifier gives false.
        /// </summary>
        public bool IsLatestVersion(IClassifier classifier)
        {
            var latest =
                OemSupportedDevices.Where(d => Classifier.EqualsIgnoreVersion(classifier, d)).OrderBy(d => d.Version)
                    .LastOrDefault();
            return latest == null || (latest.Version.Value <= classifier.Version.Value);
        }

        /// <summary>
        /// Searches only the latest-version list, so it gives the newest classifier with the given
        /// family and product values, or null.
        /// </summary>
        public IClassifier GetSupportedDevice(int derivativeId, int familyId)
        {
            return LatestSupportedDevices.FirstOrDefault(d => d.Family.Value.Equals(familyId) && d.Product.Value.Equals(derivativeId));
        }

        /// <summary>
        /// Computed on first use and cached in the static field; any nonzero result is reused
        /// without reading the file again.
        /// </summary>
        public int GetLocalSupplyFrequency()
        {
            if (_localSupplyFrequency == 0)
            {
                int frequency = 50;
                string cultureName = CultureInfo.CurrentCulture.ToString();
                // For a culture name such as "en-GB", Substring(3) gives "GB". A name of three
                // characters or fewer gives an empty code.
                string countryCode = cultureName.Length > 3 ? cultureName.Substring(3) : string.Empty;
                string path = System.IO.Path.Combine(SystemInfo.DataFilesPath, CountryPowerInfoFilename);

                if (File.Exists(path))
                {
                    try
                    {
                        XDocument doc = XDocument.Load(path);
                        // Looks up the country element whose code attribute equals the derived
                        // country code; its "f" attribute carries the frequency.
                        var element = doc.XPathSelectElement("/country_power_info/country[@code='" + countryCode + "']");
                        // TryParse sets frequency to 0 when it fails, so the value is put back to
                        // 50 here. A missing element or a missing attribute also falls back to 50.
                        if (element == null || element.Attribute("f") == null || !int.TryParse(element.Attribute("f")?.Value, out frequency))
                        {
                            frequency = 50;
                        }
                    }
                    catch
                    {
                        // just use default frequency of 50Hz
                    }
                }

                // If the file does not exist, the default of 50 is cached.
                _localSupplyFrequency = frequency;
            }

            return _localSupplyFrequency;
        }

        public long GetLocalDefaultRegionCode(IEnumerable<IRegion> possibleRegions)
        {
            // A frequency of 60 selects the region named "US"; any other frequency selects
            // "Standard". The first region whose name matches exactly supplies the code.
            string regionName = (GetLocalSupplyFrequency() == 60) ? "US" : "Standard";
            long? region = possibleRegions?.FirstOrDefault(x => string.Equals(x.Name, regionName))?.Value;

            // Used when the region list is null or no name matches.
            return region ?? 1233;
        }
        #endregion

        /// <summary>
        /// Keeps one classifier per product of the given type, the one with the highest version.
        /// Given versions 2, 5 and 3 in that order: 2 is added, 5 removes it and is added, and 3 is
        /// skipped.
        /// </summary>
        private IEnumerable<IClassifier> FilterDevices(DeviceType filter)
        {
            List<IClassifier> result = new List<IClassifier>();

            foreach (var c in SupportedDevices)
            {
                if (c.DeviceType == filter)
                {
                    bool keep = false;
                    foreach (IClassifier cl in result)
                    {
                        // On the first same-product entry the loop always breaks. A newer c
                        // removes the old entry and leaves keep false so c is added; otherwise
                        // keep is set and c is dropped. Removing from result inside the foreach is
                        // followed at once by break, so enumeration does not continue.
                        if (Classifier.SameProduct(c, cl))
                        {
                            if (c.Version.Value > cl.Version.Value)
                            {
                                result.Remove(cl);
                                break;
                            }

                            keep = true;
                            break;
                        }
                    }
                    if (keep == false)
                    {
                        result.Add(c);
                    }
                }
            }

            return result;
        }

        
        #region Private Helpers

        /// <summary>
        /// Returns whatever the first supporting database creates, even null, so later databases
        /// are not tried.
        /// </summary>
        private IDevice DoCreateBasicDevice(IClassifier classifier)
        {
            Log.Info("Creating basic device from classifier. Classifier={0}", classifier.ToString());

            lock (_driveCreationLock)
            {
                var devices = _deviceDatabases.Where(db => db.IsClassifierSupported(classifier));
                foreach (IDeviceDatabase db in devices)
                {
                    return db.CreateBasicDevice(classifier);
                }
                Log.Warn("Creating basic device from classifier. Classifier={0} not supported", classifier.ToString());
            }
            return null;
        }

        private IDevice DoCreateBasicDevice(IDeviceConfiguration configuration)
        {
            Log.Info("Creating basic device from device configuration. Classifier={0}, Model={1}, Mode={2}, Region={3}, ",
                                        configuration.Classifier.ToString(), configuration.Model?.Name ?? "NotSpecified", configuration.Mode?.ToString() ?? "NotSpecified", configuration.Region?.Caption ?? "NotSpecified");

            lock (_driveCreationLock)
            {
                var supportingDatabases = _deviceDatabases.Where(db => db.IsClassifierSupported(configuration.Classifier));
                foreach (IDeviceDatabase deviceDatabase in supportingDatabases)
                {
                    {
                        // Only the first supporting database is used. Configuration values
                        // overwrite the device's own values only when non-null, so unset fields
                        // keep the database defaults.
                        IDevice device = deviceDatabase.CreateBasicDevice(configuration.Classifier);

                        if (device != null)
                        {
                            if (configuration.Model != null)
                                device.Model = configuration.Model;
                            if (configuration.Mode != null)
                                device.Mode = configuration.Mode;
                            if (configuration.Region != null)
                                device.Region = configuration.Region;
                            if (configuration.Language != null)
                                device.Language = configuration.Language;
                        }
                        else
                        {
                            Log.Warn("Creating basic device from device configuration. Unable to get device. Classifier={0}.",
                                    configuration.Classifier.ToString());
                        }
                        return device;
                    }
                }
                Log.Warn("Creating basic device from device configuration. Classifier={0} not supported", configuration.Classifier.ToString());
            }
            return null;
        }

        /// <summary>
        /// Tries each database in turn: its anonymous drive opens the value provider and is
        /// accepted only when Configured with a classifier; otherwise the next database is tried.
        /// Null comes back if none qualifies.
        /// </summary>
        private IDevice DoCreateBasicDevice(IValueProvider valueProvider)
        {
            Log.Info("Creating basic device from ValueProvider.");

            lock (_driveCreationLock)
            {
                foreach (IDeviceDatabase deviceDatabase in _deviceDatabases)
                {
                    IDrive device = deviceDatabase.CreateAnonymousDrive();

                    if (device != null)
                    {
                        device.OpenValueProvider(valueProvider);

                        if (device.ConfigurationState == ConfigurationState.Configured && device.Classifier != null)
                        {
                            Log.Info("Created basic device from value provider.");
                            return device;
                        }
                    }
                }

                Log.Error("Creating basic drive from value provider failed.");
                return null;
            }
        }

        private IDrive DoCreateFullDrive(IClassifier classifier, string name = null, string path = null)
        {
            Log.Info("Creating full device from classifier. Classifier={0}, Path={1}", classifier.ToString(), path);

            lock (_driveCreationLock)
            {
                // The filter on d != null lets the next supporting database try when one returns
                // no drive, unlike the basic-device helper.
                foreach (IDrive drive in _deviceDatabases.Where(db => db.IsClassifierSupported(classifier)).Select(db => db.CreateFullDrive(classifier)).Where(d => d != null))
                {
                    if (!string.IsNullOrEmpty(name))
                        drive.DisplayName = name;

                    if (!string.IsNullOrEmpty(path))
                    {
                        // If the folder cannot be created, the drive is disposed and null is
                        // returned, so the caller never gets a drive without its folder.
                        if (!Directory.Exists(path))
                        {
                            try
                            {
                                Directory.CreateDirectory(path);
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex,"Cannot create device as cannot create the directory for it ({0}).", path);
                                drive.Dispose();
                               return null;
                            }
                           
                        }
                        // FilePath and Name are set only when a path was given and the drive is a
                        // CTItem; Name takes the name argument as passed, even when it is null or
                        // empty.
                        if (drive is CTItem item)
                        {
                            item.FilePath = path;
                            item.Name = name;
                        }
                    }
                    return drive;
                }
                Log.Warn("Creating basic device from classifier. Classifier={0} not supported", classifier.ToString());
            }
            return null;
        }

        private IDrive DoCreateFullDrive(IDeviceConfiguration configuration, string name, string path)
        {
            // Only product classifiers are accepted; a null or non-product classifier is rejected
            // before the lock is taken.
            if (configuration.Classifier == null || configuration.Classifier.DeviceType != DeviceType.Product)
            {
                Log.Error("Cannot create full device from device configuration as classifier is invalid.");
                return null;
            }

            Log.Info("Creating full device from device configuration. Classifier={0}, Model={1}, Mode={2}, Region={3}, ",
                                        configuration.Classifier.ToString(), configuration.Model?.Name ?? "NotSpecified", configuration.Mode?.ToString() ?? "NotSpecified", configuration.Region?.Caption ?? "NotSpecified");

            lock (_driveCreationLock)
            {
                var supportingDatabases = _deviceDatabases.Where(db => db.IsClassifierSupported(configuration.Classifier));
                // Only the first supporting database is asked; configuration fields, display name
                // and folder then follow the same rules as the classifier overload.
                foreach (IDeviceDatabase db in supportingDatabases)
                {
                    {
                        var device = db.CreateFullDrive(configuration.Classifier);
                        if (configuration.Model != null)
                            device.Model = configuration.Model;
                        if (configuration.Mode != null)
                            device.Mode = configuration.Mode;
                        if (configuration.Region != null)
                            device.Region = configuration.Region;
                        if (configuration.Language != null)
                            device.Language = configuration.Language;

                        if (!string.IsNullOrEmpty(name))
                            device.DisplayName = name;
                        if (!string.IsNullOrEmpty(path))
                        {
                            if (!Directory.Exists(path))
                            {
                                try
                                {
                                    Directory.CreateDirectory(path);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex, "Cannot create device as cannot create the directory for it ({0}).", path);
                                    device?.Dispose();
                                    return null;
                                }
                            }

                            if (device is CTItem item)
                            {
                                item.FilePath = path;
                                item.Name = name;
                            }
                        }

                        return device;
                    }
                }
                Log.Warn("Creating full device failed");
            }
            return null;
        }

        /// <summary>
        /// Stops at the first database that yields an anonymous drive, whether or not the value
        /// provider identified it. That drive is returned even when unconfigured, and only a
        /// warning records this.
        /// </summary>
        private IDrive DoCreateFullDrive(IValueProvider valueprovider)
        {
            Log.Info("Creating full drive from ValueProvider.");

            lock (_driveCreationLock)
            {
                IDrive device = null;
                foreach (IDeviceDatabase deviceDatabase in _deviceDatabases)
                {
                    device = deviceDatabase.CreateAnonymousDrive();

                    if (device != null)
                    {
                        device.OpenValueProvider(valueprovider);

                        if (device.Classifier != null)
                        {
                            break;
                        }

                        Log.Warn("Creating full drive from value provider failed: Classifier is null on created device.");
                        break;
                    }
                }

                if (device == null || device.ConfigurationState != ConfigurationState.Configured)
                {
                    Log.Warn("Creating full drive from value provider. Could not identify and configure device");
                }
                return device;
            }
        }

        /// <summary>
        /// Options always pass. A null product id list means no restriction; otherwise the device
        /// must match one of the listed products.
        /// </summary>
        private static bool IsDeviceSupportedByOEMInfo(IClassifier device)
        {
            if (device.DeviceType == DeviceType.Option)
                return true;

            if (OEMInfo.SupportedDriveProductIds == null)
            {
                return true;
            }

            return OEMInfo.SupportedDriveProductIds.Any(id => Products.IsOneOf(device, id));
        }
        #endregion

        /// <summary>
        /// Subscribing before Initialise means a database that finishes loading later still
        /// triggers a build, even though this first call does nothing while any database is
        /// unloaded.
        /// </summary>
        public void OnImportsSatisfied()
        {
            foreach (IDeviceDatabase db in _deviceDatabases)
            {
                db.PropertyChanged += OnDeviceDatabasePropertyChanged;
            }

            Initialise();
        }

        private void OnDeviceDatabasePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is IDeviceDatabase db))
            {
                return;
            }

            // Reacts only when IsLoaded becomes true. Without the Reset, Initialise would see
            // IsInitialised set and skip the rebuild; during the rebuild, blocking readers wait
            // again.
            if (e.PropertyName == nameof(IDeviceDatabase.IsLoaded) && db.IsLoaded)
            {
                _isInitialised.Reset();
                Initialise();
            }
        }
    }

}
