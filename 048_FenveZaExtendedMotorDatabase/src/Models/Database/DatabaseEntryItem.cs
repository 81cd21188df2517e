using System;

namespace FenveZa.ExtendedMotorDatabase.Models.Database
{
    /// <summary>
    /// Base class for all Database Items
    /// </summary>
    [Serializable]
    public abstract class DatabaseEntryItem : IDatabaseEntryItem
    {
        /// <summary>
        /// Gets the root node identifier.
        /// </summary>
        public static string RootNodeIdentifier => "DatabaseEntry";

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        public string GroupName { get; set; }
        
        /// <summary>
        /// Gets or sets the raw value.
        /// </summary>
        public string RawValue { get; set; }

        /// <summary>
        /// Initializes a new instance of the DatabaseEntryItem class.
        /// </summary>
        internal DatabaseEntryItem()
        {
        }
    }
}
