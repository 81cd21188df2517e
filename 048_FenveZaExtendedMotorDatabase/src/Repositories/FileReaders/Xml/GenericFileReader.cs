using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Models;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using NLog;

namespace FenveZa.ExtendedMotorDatabase.Repositories.FileReaders.Xml
{
    /// <summary>
    /// Reads the DatabaseEntry elements of one entry type from a database XML file.
    /// </summary>
    internal class GenericFileReader
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericFileReader"/> class.
        /// </summary>
        /// <param name="databaseEntryType">The entry type the reader builds.</param>
        public GenericFileReader(DatabaseEntryType databaseEntryType)
        {
            DatabaseEntryType = databaseEntryType;
        }

        /// <summary>
        /// Gets the entry type the reader builds.
        /// </summary>
        public DatabaseEntryType DatabaseEntryType { get; }

        /// <summary>
        /// Builds an entry from each element and adds the entries to the database. An element that
        /// cannot be read is logged and skipped.
        /// </summary>
        /// <param name="elements">The DatabaseEntry elements.</param>
        /// <param name="specification">System or Custom: the entries built are custom only for Custom.</param>
        /// <param name="entries">The entries to add to.</param>
        public void Read(IEnumerable<XElement> elements, DatabaseEntrySpecification specification, IExtendedMotorDatabaseEntriesModifier entries)
        {
            var result = new List<IDatabaseEntry>();

            foreach (var entryNode in elements)
            {
                try
                {
                    var builder = new DatabaseEntryBuilder(DatabaseEntryType, specification == DatabaseEntrySpecification.Custom);

                    foreach (var node in entryNode.Elements())
                    {
                        var item = ReadItem(node);
                        builder.Items.Add(item.Name, item);
                    }

                    result.Add(builder.Build());
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Error processing element within database file");
                }
            }

            entries.AddRange(result);
        }

        private static DatabaseEntryItem ReadItem(XElement node)
        {
            var name = (string)node.Attribute("Name") ?? string.Empty;
            var groupName = (string)node.Attribute("GroupName") ?? string.Empty;
            var displayName = (string)node.Attribute("DisplayName") ?? string.Empty;

            if (node.Name == ParameterItem.NodeIdentifier)
            {
                return new ParameterItem { Name = name, GroupName = groupName, ParameterName = (string)node.Attribute("ParameterName") ?? string.Empty, RawValue = node.Value };
            }

            if (node.Name == InfoNumericItem.NodeIdentifier)
            {
                return new InfoNumericItem { Name = name, GroupName = groupName, DisplayName = displayName, RawValue = node.Value };
            }

            if (node.Name == InfoStringItem.NodeIdentifier)
            {
                return new InfoStringItem { Name = name, GroupName = groupName, DisplayName = displayName, RawValue = node.Value };
            }

            if (node.Name == StringCollection.NodeIdentifier)
            {
                return new StringCollection(node.Elements().Select(e => e.Value)) { Name = name, GroupName = groupName };
            }

            throw new NotSupportedException($"XML node {node.Name} is not supported");
        }
    }
}
