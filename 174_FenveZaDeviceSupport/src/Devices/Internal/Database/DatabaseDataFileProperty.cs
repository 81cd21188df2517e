using System.Collections.Generic;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    /// <summary>
    /// The database data file property.
    /// </summary>
    internal record DatabaseDataFileProperty
    {
        /// <summary>
        /// The name.
        /// </summary>
        private readonly string name;

        /// <summary>
        /// The property value.
        /// </summary>
        private readonly string propertyValue;

        /// <summary>
        /// The items.
        /// </summary>
        private readonly Dictionary<string, string> items;

        /// <summary>
        /// Initialises a new instance of the <see cref="DatabaseDataFileProperty"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public DatabaseDataFileProperty(string name, string value)
        {
            // Name and value are stored as given, without null checks.
            this.name = name;
            this.propertyValue = value;
            // Items starts empty. The getter hands out this same dictionary, so callers fill it
            // directly. Keys use the default case-sensitive string comparison.
            this.items = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name => this.name;

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value => this.propertyValue;

        /// <summary>
        /// Gets the items.
        /// </summary>
        public Dictionary<string, string> Items => this.items;
    }
}
