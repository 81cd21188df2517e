using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Models;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.ExtendedMotorDatabase.Requests;

namespace FenveZa.ExtendedMotorDatabase.Repositories.FileWriters.Xml
{
    /// <summary>
    /// Writes the entries of one entry type to the system file System_{type}.xml and the custom
    /// file Custom_{type}[_{identifier}].xml, the names the loader looks for.
    /// </summary>
    internal class GenericFileWriter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericFileWriter"/> class.
        /// </summary>
        /// <param name="databaseEntryType">The entry type the writer writes.</param>
        public GenericFileWriter(DatabaseEntryType databaseEntryType)
        {
            DatabaseEntryType = databaseEntryType;
        }

        /// <summary>
        /// Gets the entry type the writer writes.
        /// </summary>
        public DatabaseEntryType DatabaseEntryType { get; }

        /// <summary>
        /// Writes the system and/or custom entries of this writer's type, as the request asks.
        /// A file with no entries left to hold is deleted.
        /// </summary>
        public void Write(IEnumerable<IDatabaseEntry> entries, IExtendedMotorDatabaseEntries database, FileWriterRequest request)
        {
            // Scheme 4 is the newest layout the loader reads.
            if (request.Scheme > 4)
            {
                throw new NotSupportedException($"Scheme {request.Scheme} is not supported");
            }

            var ofType = entries.Where(e => e.Type == DatabaseEntryType).ToList();

            if (request.WriteSystem)
            {
                var fileName = Path.Combine(request.SystemPath, $"{DatabaseEntrySpecification.System}_{DatabaseEntryType}.xml");
                Write(ofType.Where(e => !e.IsCustom).ToList(), fileName, request);
            }

            if (request.WriteCustom)
            {
                var identifier = string.IsNullOrEmpty(request.CustomFileNameIdentifier) ? string.Empty : "_" + request.CustomFileNameIdentifier;
                var fileName = Path.Combine(request.CustomPath, $"{DatabaseEntrySpecification.Custom}_{DatabaseEntryType}{identifier}.xml");
                Write(ofType.Where(e => e.IsCustom).ToList(), fileName, request);
            }
        }

        private void Write(IList<IDatabaseEntry> entries, string fileName, FileWriterRequest request)
        {
            if (!entries.Any())
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                return;
            }

            var root = new XElement("Entries",
                new XAttribute("Created", DateTime.UtcNow.ToString("u")),
                new XAttribute("EntryType", DatabaseEntryType),
                new XAttribute("SchemeVersion", request.Scheme));
            if (request.DataVersion != null)
            {
                root.Add(new XAttribute("DataVersion", request.DataVersion));
            }

            foreach (var entry in entries)
            {
                root.Add(new XElement(DatabaseEntryItem.RootNodeIdentifier, entry.Items.Select(CreateItemElement)));
            }

            new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root).Save(fileName);
        }

        private static XElement CreateItemElement(IDatabaseEntryItem item)
        {
            XElement element;
            // Parameter items are numeric items too, so they are tested first.
            switch (item)
            {
                case IParameterItem parameter:
                    element = new XElement(ParameterItem.NodeIdentifier, new XAttribute("ParameterName", parameter.ParameterName ?? string.Empty), item.RawValue);
                    break;
                case IInfoNumericItem numeric:
                    element = new XElement(InfoNumericItem.NodeIdentifier, item.RawValue);
                    AddOptional(element, "DisplayName", numeric.DisplayName);
                    break;
                case IInfoStringItem text:
                    element = new XElement(InfoStringItem.NodeIdentifier, item.RawValue);
                    AddOptional(element, "DisplayName", text.DisplayName);
                    break;
                case IStringCollectionItem strings:
                    element = new XElement(StringCollection.NodeIdentifier, strings.Select(s => new XElement("String", s)));
                    break;
                default:
                    throw new NotSupportedException("Can not write database entry " + item.Name);
            }

            element.SetAttributeValue("Name", item.Name);
            AddOptional(element, "GroupName", item.GroupName);
            return element;
        }

        private static void AddOptional(XElement element, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                element.SetAttributeValue(name, value);
            }
        }
    }
}
