using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.EqualityComparer;
using FenveZa.ExtendedMotorDatabase.Events;
using FenveZa.ExtendedMotorDatabase.Extensions;
using FenveZa.ExtendedMotorDatabase.Migration;
using FenveZa.ExtendedMotorDatabase.Models;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.ExtendedMotorDatabase.Repositories;
using FenveZa.ExtendedMotorDatabase.Repositories.FileReaders.Xml;
using FenveZa.ExtendedMotorDatabase.Repositories.FileWriters.Xml;
using FenveZa.ExtendedMotorDatabase.Requests;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace FenveZa.ExtendedMotorDatabase
{
    /// <summary>
    /// ExtendedMotorDatabase - Gets or initializes extended motor data
    /// </summary>
    [Export(typeof(IExtendedMotorDatabase))]
    [Export(typeof(IExtendedMotorDatabaseBuilder))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExtendedMotorDatabase : IExtendedMotorDatabase, IExtendedMotorDatabaseBuilder
    {
        #region Locals
        private List<GenericFileWriter> _fileWriters;
        private List<GenericFileReader> _fileReaders;
        private string _customPath;
        private string _systemPath;
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
        #endregion

        #region Constructor

        /// <summary>
        /// Writers are created once on first use and reused; there is one per entry type, and each
        /// write call goes through all of them.
        /// </summary>
        private IEnumerable<GenericFileWriter> FileWriters => _fileWriters ?? (_fileWriters = new List<GenericFileWriter>
        {
            new GenericFileWriter(DatabaseEntryType.AsynchronousMotors),
            new GenericFileWriter(DatabaseEntryType.PMServoMotors),
            new GenericFileWriter(DatabaseEntryType.PMProcessMotors),
            new GenericFileWriter(DatabaseEntryType.ElevatorMotors),
            new GenericFileWriter(DatabaseEntryType.ElevatorMotorsNA),
            new GenericFileWriter(DatabaseEntryType.HybridProcessMotors),
            new GenericFileWriter(DatabaseEntryType.PositionFeedback),
            new GenericFileWriter(DatabaseEntryType.TempFeedback),
            new GenericFileWriter(DatabaseEntryType.HoldingBrake)
        });

        /// <summary>
        /// Readers are looked up by DatabaseEntryType in GetImp, so each type must appear here
        /// exactly once for First to pick the intended reader.
        /// </summary>
        private IEnumerable<GenericFileReader> FileReaders => _fileReaders ?? (_fileReaders = new List<GenericFileReader>
        {
            new GenericFileReader(DatabaseEntryType.AsynchronousMotors),
            new GenericFileReader(DatabaseEntryType.PMServoMotors),
            new GenericFileReader(DatabaseEntryType.PMProcessMotors),
            new GenericFileReader(DatabaseEntryType.ElevatorMotors),
            new GenericFileReader(DatabaseEntryType.ElevatorMotorsNA),
            new GenericFileReader(DatabaseEntryType.HybridProcessMotors),
            new GenericFileReader(DatabaseEntryType.PositionFeedback),
            new GenericFileReader(DatabaseEntryType.TempFeedback),
            new GenericFileReader(DatabaseEntryType.HoldingBrake)
        });

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedMotorDatabase"/> class.
        /// </summary>
        public ExtendedMotorDatabase()
        {
            Entries = null;
        }
        #endregion

        #region properties

        /// <summary>
        /// Motor entries built into this class
        /// </summary>
        public IExtendedMotorDatabaseEntries Entries { get; private set; }

        #endregion

        #region Public Interface Implementation

        /// <summary>
        /// Initialize the extended motor database
        /// </summary>
        /// <param name="systemPath">the motor database Uri</param>
        /// <param name="customPath">the user created motor database Uri</param>
        public void Initialize(string systemPath, string customPath)
        {
            Initialize(systemPath, customPath, true);
        }

        /// <summary>
        /// Initialize the extended motor database
        /// </summary>
        /// <param name="systemPath">the motor database Uri</param>
        /// <param name="customPath">the user created motor database Uri</param>
        /// <param name="loadData">do not load the data if <c>false</c></param>
        public void Initialize(string systemPath, string customPath, bool loadData)
        {
            _systemPath = systemPath;
            _customPath = customPath;

            InitializeCheck();

            // Missing folders are created up front so later reads and writes find them; an empty
            // path is left unset rather than created.
            if(!string.IsNullOrEmpty(_systemPath) && !System.IO.Directory.Exists(_systemPath)) 
                System.IO.Directory.CreateDirectory(_systemPath);

            if(!string.IsNullOrEmpty(_customPath) && !System.IO.Directory.Exists(_customPath)) 
                System.IO.Directory.CreateDirectory(_customPath);

            // With loadData false, Entries stays null until BuildDatabase assigns it, and add or
            // remove would then fail on the cast to the modifier interface.
            if (loadData) LoadData();
        }

        /// <summary>
        /// List items that already exist in the given <paramref name="entries"/> passed as a parameter
        /// Duplication check based on Model and Manufacturer as primary key
        /// </summary>
        /// <param name="entries">the list to check existing entries from</param>
        /// <exception cref="NullReferenceException">entries cannot be null</exception>
        /// <exception cref="NullReferenceException">InitializeCheck: Both Custom Motor Uri and System path Uri are not set. Set at least one with Initialize</exception>
        /// <returns>an <see cref="IEnumerable{IDatabaseEntry}"/> enumerating the duplicates</returns>
        public IEnumerable<IDatabaseEntry> ListDuplicates(IEnumerable<IDatabaseEntry> entries)
        {
            if (entries == null) throw new NullReferenceException("entries cannot be null");

            InitializeCheck();

            // Entries is null until LoadData or BuildDatabase runs, so before then nothing counts
            // as a duplicate.
            if (Entries == null) return new List<IDatabaseEntry>();

            // Intersect yields the existing entries, not the passed ones, each distinct by Model
            // and Manufacturer, and is evaluated lazily each time it is enumerated.
            return Entries.Intersect(entries, new ExtendedMotorPrimaryKeyComparer());
        }

        /// <summary>
        /// Add new entries into the library
        /// This add is intended to be used by the edit UI as it adds an IsCustom = true identifier
        /// </summary>
        /// <param name="customEntries">the entries to add</param>
        /// <exception cref="NullReferenceException">entries cannot be null</exception>
        /// <exception cref="ArgumentException">All database entries should be user created, IsCustom = true</exception>
        /// <exception cref="NullReferenceException">InitializeCheck: Both Custom Motor Uri and System path Uri are not set. Set at least one with Initialize</exception>
        public void AddCustomEntries(IEnumerable<IDatabaseEntry> customEntries)
        {
            var entriesList = CustomDataCheck(customEntries);

            // Duplicates are checked only against entries already loaded; two clashing entries
            // within the same call are not rejected here.
            var duplicates = ListDuplicates(entriesList).ToList();
            if (duplicates.Any())
            {
                var result = string.Join(",", duplicates);
                throw new ArgumentException($"Entries with model and manufacturer: '{result}' are not unique across Model and Manufacturer");
            }

            ((IExtendedMotorDatabaseEntriesModifier)Entries).AddRange(entriesList);

            // IsNew is cleared after the entries join the collection and before the write,
            // matching the state LoadData leaves loaded entries in.
            foreach (var m in entriesList.OfType<DatabaseEntry>())
                m.IsNew = false;

            // Every custom entry is rewritten, not just the added ones, because each writer is
            // given the full custom set with an empty CustomFileNameIdentifier.
            WriteCustomData(Entries.Where(m => m.IsCustom), Entries);

            // Raise events now we have completed the write
            RaiseEvent(OnAddCompleted, new ExtendedMotorDatabaseAddCompletedEventArgs(entriesList)); 
        }

        /// <summary>
        /// remove a motor entry from the library
        /// This add is intended to be used by the edit UI as it adds an IsCustom = true identifier
        /// </summary>
        /// <param name="customEntries">the entry to remove</param>
        /// <exception cref="NullReferenceException">entries cannot be null</exception>
        /// <exception cref="ArgumentException">All database entries should be user created, IsCustom = true</exception>
        /// <exception cref="NullReferenceException">InitializeCheck: Both Custom Motor Uri and System path Uri are not set. Set at least one with Initialize</exception>
        public void RemoveCustomEntries(IEnumerable<IDatabaseEntry> customEntries)
        {
            var entriesList = CustomDataCheck(customEntries);

            RemoveCustomEntriesImp((IExtendedMotorDatabaseEntriesModifier)Entries, entriesList);

            WriteCustomData(Entries.Where(m => m.IsCustom), Entries);

            // Raise events now we have completed the write
            RaiseEvent(OnRemoveCompleted, new ExtendedMotorDatabaseRemoveCompletedEventArgs(entriesList)); 
        }

        /// <summary>
        /// Event fires on the completion of the <see cref="AddCustomEntries"/> method
        /// </summary>
        public event EventHandler<ExtendedMotorDatabaseAddCompletedEventArgs> OnAddCompleted;

        /// <summary>
        /// Event fires on the completion of the <see cref="RemoveCustomEntries"/> method
        /// </summary>
        public event EventHandler<ExtendedMotorDatabaseRemoveCompletedEventArgs> OnRemoveCompleted;

        /// <summary>
        /// Event fires on the creation of the data object stack
        /// </summary>
        public event EventHandler<ExtendedMotorDatabaseCreateCompletedEventArgs> OnCreateCompleted;

        /// <summary>
        /// Build the database file based on the given entries. This needs to be a functional database. <see cref="Initialize(string, string)"/> needs to be called prior with the system path set.
        /// </summary>
        /// <param name="entries">The data to build the database from.</param>
        /// <param name="scheme">The scheme to build, see <see cref="FileWriterRequest.Scheme"/>.</param>
        /// <param name="dataVersion">The data Version to build, see <see cref="FileWriterRequest.DataVersion"/>.</param>
        /// <exception cref="NullReferenceException"><paramref name="entries"/> cannot be null.</exception>
        /// <exception cref="NullReferenceException">System Path must be set via <see cref="Initialize(string, string)"/>.</exception>
        /// <exception cref="ArgumentException">Motors not unique, list of motors provided.</exception>
        public void BuildDatabase(IEnumerable<IDatabaseEntry> entries, int scheme, Version dataVersion)
        {
            if (entries == null)
                throw new NullReferenceException($"{nameof(entries)} cannot be null.");

            if (string.IsNullOrWhiteSpace(_systemPath))
                throw new NullReferenceException("System Path must be set via Initialize.");

            // AreUnique returns one entry per Model and Manufacturer pair that occurs more than
            // once; for example three entries sharing a pair give one result.
            var duplicates = AreUnique(entries).ToList();

            if (duplicates.Any())
            {
                var motorsJoined = string.Join(Environment.NewLine,
                    duplicates.Select(m => $"Model: '{m.Model}' - Manufacturer: '{m.Manufacturer}'"));

                throw new ArgumentException($"Motors with model and manufacturer: '{motorsJoined}' are not unique across Model and Manufacturer");
            }

            WriteSystemData(entries, scheme, dataVersion);
            // Entries is replaced only after every writer has finished; if any writer throws, the
            // previous entries stay in place and no event is raised.
            Entries = new ExtendedMotorDatabaseEntries(entries);
            RaiseEvent(OnCreateCompleted, new ExtendedMotorDatabaseCreateCompletedEventArgs());
        }

        #endregion

        #region Methods
        private void LoadData()
        {
            InitializeCheck();

            var local = new ExtendedMotorDatabaseEntries();

            // Populate from system path
            if(!string.IsNullOrEmpty(_systemPath))
                GetImp(local, _systemPath, ~DatabaseEntryType.None, DatabaseEntrySpecification.System);

            // Populate custom path
            if (!string.IsNullOrEmpty(_customPath))
            {
                // Migration runs before the custom files are read, so the reader only sees files
                // already brought to the current layout.
                ExtendedMotorDatabaseMigration.MigrateExtendedCustomMotors(_customPath);
                GetImp(local, _customPath, ~DatabaseEntryType.None, DatabaseEntrySpecification.Custom);
            }

            foreach (var m in local.OfType<DatabaseEntry>())
                m.IsNew = false;

            Entries = local;

            //Raise events now we have completed the write
            RaiseEvent(OnCreateCompleted, new ExtendedMotorDatabaseCreateCompletedEventArgs()); 
        }

        private void WriteCustomData(IEnumerable<IDatabaseEntry> allEntries, IExtendedMotorDatabaseEntries database)
        {
            var request = new FileWriterRequest
            {
                WriteSystem = false,
                SystemPath = string.Empty,
                WriteCustom = !string.IsNullOrEmpty(_customPath),
                CustomPath = _customPath,
                CustomFileNameIdentifier = string.Empty,
                Scheme = 4
            };

            foreach (var fw in FileWriters)
            {
                fw.Write(allEntries.ToList(), database, request);
            }
        }

        private void WriteSystemData(IEnumerable<IDatabaseEntry> entries, int scheme, Version dataVersion)
        {
            var request = new FileWriterRequest
            {
                WriteSystem = true,
                SystemPath = _systemPath,
                WriteCustom = false,
                CustomPath = string.Empty,
                Scheme = scheme,
                DataVersion = dataVersion
            };

            // A new empty collection is passed as the database here, not Entries, so a system
            // build never reads the loaded custom or system entries.
            var database = new ExtendedMotorDatabaseEntries();

            foreach (var fw in FileWriters)
            {
                fw.Write(entries, database, request);
            }
        }

        private static void RemoveCustomEntriesImp(IExtendedMotorDatabaseEntriesModifier database, IEnumerable<IDatabaseEntry> remove)
        {
            // Only custom entries can be removed; a matching system entry with the same Model and
            // Manufacturer is left alone. The list is copied first so removing from the database
            // does not disturb the search.
            var entries = database.Where(m => m.IsCustom).ToList();
            var comparer = new ExtendedMotorPrimaryKeyComparer();

            foreach (var r in remove)
            {
                // Each requested entry removes at most the first custom entry with the same Model
                // and Manufacturer; requests with no match are ignored.
                var entry = entries.FirstOrDefault(m => comparer.Equals(m, r));

                if (entry != null)
                {
                    database.Remove(entry);
                }
            }
        }

        private List<IDatabaseEntry> CustomDataCheck(IEnumerable<IDatabaseEntry> entries)
        {
            if (entries == null) throw new NullReferenceException("entries cannot be null");

            // Add and remove need a custom path even when a system path is set, because their
            // results are written only there.
            if (string.IsNullOrWhiteSpace(_customPath)) throw new NullReferenceException("Custom database location must be set using Initialize");

            InitializeCheck();

            // An empty sequence passes, so add or remove with no entries still rewrites the custom
            // files and raises its event.
            if (!entries.OfType<IDatabaseEntry>().All(m => m.IsCustom))
                throw new ArgumentException("All database entries should be user created, IsCustom = true");

            return entries.ToList();
        }

        private void GetImp(IExtendedMotorDatabaseEntries entries, string path, DatabaseEntryType databaseEntryToRead, DatabaseEntrySpecification entrySpec)
        {
            if(!System.IO.Directory.Exists(path))
                return;

            // Only files whose name starts with the specification's description are read,
            // searching all subfolders; other XML files in the folder are ignored.
            var files = System.IO.Directory.GetFiles(path, $"{entrySpec.GetDescription()}*.xml", System.IO.SearchOption.AllDirectories);

            foreach (var file in files)
            {
                // Any failure loading or reading one file is logged and that file skipped, so one
                // bad file never stops the rest from loading; entries already added from it before
                // the failure stay in the collection.
                try
                {
                    DatabaseEntryType xmlDeviceType;
                    var xml = XElement.Load(file);

                    // The root element must be named Entries in any case and carry an EntryType
                    // attribute naming a DatabaseEntryType, matched ignoring case, or the file is
                    // skipped silently.
                    if (!string.Equals(xml.Name.LocalName, "Entries",
                        StringComparison.InvariantCultureIgnoreCase)) continue;

                    var entryTypeAttribute = xml.Attribute("EntryType");

                    if (entryTypeAttribute == null) continue;

                    var schemeAttribute = xml.Attribute("SchemeVersion");

                    // A file whose SchemeVersion is above 4 is logged and skipped, while a missing
                    // or non-numeric SchemeVersion is still read; 4 matches the scheme
                    // WriteCustomData always writes, so raising one without the other leaves new
                    // custom files unreadable.
                    if (schemeAttribute != null && int.TryParse(schemeAttribute.Value, out var schemeVersion) && schemeVersion > 4)
                    {
                        Log.Error($"Scheme {schemeVersion} is not supported. Please update to a later version tool.");
                        continue;
                    }

                    if (!Enum.TryParse(entryTypeAttribute.Value, true, out xmlDeviceType))
                        continue;

                    if (databaseEntryToRead.HasFlag(xmlDeviceType))
                    {
                        // First throws if no reader exists for the parsed type; the throw is
                        // caught below and only that file is skipped, so every DatabaseEntryType
                        // flag read here needs a reader in FileReaders.
                        FileReaders.First(r => r.DatabaseEntryType == xmlDeviceType)
                                   .Read(xml.Elements(DatabaseEntryItem.RootNodeIdentifier), entrySpec, (IExtendedMotorDatabaseEntriesModifier)entries);
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, $"Error processing database file : {file}");
                }
            }
        }

        /// <summary>
        /// Raises an event
        /// </summary>
        /// <typeparam name="T">the T for event arguments</typeparam>
        /// <param name="eventHandler">the eventhandler</param>
        /// <param name="e">event arguments</param>
        private void RaiseEvent<T>(EventHandler<T> eventHandler, T e) where T : EventArgs
        {
            // With no subscribers the event is skipped; a handler that throws propagates to the
            // caller after the data has already been written.
            eventHandler?.Invoke(this, e);
        }

        private void InitializeCheck()
        {
            // At least one path must be set; every public operation except BuildDatabase goes
            // through this check.
            if (string.IsNullOrWhiteSpace(_customPath) && string.IsNullOrWhiteSpace(_systemPath))
                throw new NullReferenceException("Both Custom Motor Uri and System path Uri are not set. Set at least one with Initialize");
        }

        private IEnumerable<IDatabaseEntry> AreUnique(IEnumerable<IDatabaseEntry> entries)
        {
            if (entries == null) throw new NullReferenceException("entries cannot be null");

            return from g in entries.GroupBy(m => m, new ExtendedMotorPrimaryKeyComparer()) where g.Count() > 1 select g.Key;
        }
        #endregion
    }
}
