using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Models.Brakes;
using FenveZa.ExtendedMotorDatabase.Models.Feedback;
using FenveZa.ExtendedMotorDatabase.Models.Feedback.Custom;
using FenveZa.ExtendedMotorDatabase.Models.Motors;
using FenveZa.ExtendedMotorDatabase.Models.Motors.Custom;
using FenveZa.ExtendedMotorDatabase.Parameters.Mappings;
using FenveZa.ExtendedMotorDatabase.Repositories;
using FenveZa.Mechanical.Motors;
using FenveZa.Parameters;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Class used to create and alter a DatabaseEntry.
    /// </summary>
    public class DatabaseEntryBuilder : IDatabaseEntryBuilder
    {
        #region Construction
        /// <summary>
        /// An entry counts as new exactly when it is custom; stock entries are never new. Without a
        /// database no stock defaults can be looked up, and Build skips that step.
        /// </summary>
        public DatabaseEntryBuilder(DatabaseEntryType type, bool isCustom, IExtendedMotorDatabase db = null)
        {
            EntryType = type;
            IsCustom = isCustom;
            IsNew = isCustom;
            if (db != null)
            {
                Database = new DatabaseStore(db);
            }
        }
        #endregion

        /// <summary>
        /// Null when no database was given to the constructor.
        /// </summary>
        private DatabaseStore Database { get; }
        public IDatabaseEntryItemFactory ItemsFactory { get; } = new DatabaseEntryItemFactory();

        /// <summary>
        /// The manufacturer value or null if it has not been set
        /// </summary>
        public string Manufacturer
        {
            get
            {
                // A key that is present but holds a null item also yields null.
                return Items.TryGetValue("Manufacturer", out var item)
                    ? item?.RawValue
                    : null;
            }
            set
            {
                // Setting replaces any existing item under the same key; setting null stores an
                // item whose raw value is null rather than removing the key.
                IInfoStringItem item =
                    ItemsFactory.CreateStringItem(
                        "Manufacturer",
                        "Manufacturer", value);
                Items["Manufacturer"] = item;
            }
        }

        /// <summary>
        /// The model value or null if it has not been set
        /// </summary>
        public string Model
        {
            get
            {
                return Items.TryGetValue("Model", out var item)
                    ? item?.RawValue
                    : null;
            }
            set
            {
                IInfoStringItem item =
                    ItemsFactory.CreateStringItem(
                        "Model",
                        "Model", value);
                Items["Model"] = item;
            }
        }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        public IDictionary<string, IDatabaseEntryItem> Items { get; set; } = new Dictionary<string, IDatabaseEntryItem>();
        /// <summary>
        /// Fixed at construction; Build uses it to choose between the custom and stock type.
        /// </summary>
        public bool IsCustom { get; }
        public bool IsNew { get; }
        public DatabaseEntryType EntryType { get; }
        
        #region Methods

        /// <summary>
        /// Builds a new DatabaseEntry based on the provided information
        /// </summary>
        /// <param name="source">The source defines a device type and family type
        /// If a source is not required then leave this field NULL and only pass in a valid database entry type in the constructor</param>
        public IDatabaseEntry Build(IDeviceParameterAccessor source = null)
        {
            IDatabaseEntry entry = null;

            // Each type maps to one concrete class; an unlisted type throws rather than returning
            // null.
            switch (EntryType)
            {
                case DatabaseEntryType.AsynchronousMotors:
                    entry = IsCustom == true
                        ? (DatabaseEntry)new  CustomAsynchronousMotor(this)
                        :  new AsynchronousMotor(this);
                    break;
                case DatabaseEntryType.PMServoMotors:
                    entry = IsCustom == true
                        ? (DatabaseEntry)new CustomPermanentMagnetServoMotor(this)
                        : new PermanentMagnetServoMotor(this);
                    break;
                case DatabaseEntryType.PMProcessMotors:
                    entry = IsCustom == true
                        ? (DatabaseEntry)new CustomPermanentMagnetProcessMotor(this)
                        : new PermanentMagnetProcessMotor(this);
                    break;
                case DatabaseEntryType.HybridProcessMotors:
                    entry = IsCustom == true
                        ? (DatabaseEntry)new CustomHybridProcessMotor(this)
                        : new HybridProcessMotor(this);
                    break;
                case DatabaseEntryType.ElevatorMotors:
                    entry = IsCustom == true
                        ? (DatabaseEntry)new CustomElevatorMotor (this)
                        : new ElevatorMotor(this);
                    break;
                case DatabaseEntryType.ElevatorMotorsNA:
                    entry = IsCustom == true
                        ? (DatabaseEntry)new CustomElevatorNAMotor(this)
                        : new ElevatorNAMotor(this);
                    break;

                case DatabaseEntryType.PositionFeedback:
                    entry = IsCustom == true
                        ? (DatabaseEntry) new CustomEncoderMotorFeedback(this)
                        : new EncoderMotorFeedback(this);
                    break;
                // Thermistor entries always use the stock class, even when IsCustom is true.
                case DatabaseEntryType.TempFeedback:
                    entry = new ThermistorMotorFeedback(this);
                    break;

                // Holding brakes likewise ignore IsCustom.
                case DatabaseEntryType.HoldingBrake:
                    entry = new HoldingMotorBrake(this);
                    break;
                default:
                    throw new ArgumentException(
                        $"{nameof(EntryType)} value {EntryType} does not have an associated builder",
                        nameof(Enums.DatabaseEntryType));
            }

            //If we have values saved for this entry type default to those values instead, do not carry over other values such as manufacturers etc
            if (Database != null
                && source != null && entry is IMotor && IsCustom)
            {
                // Defaults are seeded only for custom motors when both a database and a parameter
                // source exist; feedback and brake entries are never seeded. Only parameter values
                // are copied, so items such as Manufacturer and Model on the stock entry are not
                // carried over.
                IDatabaseEntry defaultEntry = Database.GetDefaultEntry(EntryType);

                // No stock entry of this type leaves the new entry without defaults rather than
                // failing.
                if (defaultEntry != null)
                {
                    // The source supplies the device and family, so which parameters come back
                    // depends on the connected drive.
                    foreach (IParameter p in defaultEntry.GetEntryParameters(source))
                    {
                        ParameterMapping.SetDatabaseObjectFromParameterValue(entry, p);
                    }
                }
            }

            return entry;
        }

        /// <summary>
        /// Holds the database plus a per-type cache of the first stock entry found, so repeated
        /// builds by the same builder do not rescan the entry list.
        /// </summary>
        private class DatabaseStore
        {
            internal DatabaseStore(IExtendedMotorDatabase db)
            {
                _database = db;
            }

            /// <summary>
            /// Gets the non-custom entry of the provided type from the database, caching the result
            /// </summary>
            /// <param name="type">The type.</param>
            internal IDatabaseEntry GetDefaultEntry(DatabaseEntryType type)
            {
                // Return any type of Motor but ensure it is an non-custom entry
                if (!_cache.ContainsKey(type))
                {
                    // Takes the first matching stock entry in database order; custom entries are
                    // skipped so user edits never become defaults.
                    IDatabaseEntry entry = _database.Entries.FirstOrDefault(e => e.Type == type && !e.IsCustom);
                    // A miss is not cached, so a later call scans the list again and can pick up
                    // an entry added since.
                    if (entry != null)
                        _cache.Add(type, entry);
                    else
                        return null;
                }

                return _cache[type];
            }

            protected IExtendedMotorDatabase _database;
            Dictionary<DatabaseEntryType, IDatabaseEntry> _cache = new Dictionary<DatabaseEntryType, IDatabaseEntry>();
        }
        #endregion
    }
}
