using FenveZa.CommsServer;
using FenveZa.Setup.Services.Devices.EtherCAT;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace FenveZa.Setup.Controls.Devices.EtherCAT.ObjectViewer
{
    /// <summary>
    /// An object that has many subItem values
    /// </summary>
    public class ComplexObject : ComplexObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexObject"/> class.
        /// </summary>
        /// <param name="items">The collection to add the child elements to</param>
        /// <param name="type">The datatype object from the device description XML</param>
        /// <param name="objectType">The object type from the device description XML</param>
        public ComplexObject(ObservableCollection<ObjectBase> items, DataTypeType type, ObjectType objectType)
            : base(items, type, objectType)
        {
        }

        /// <summary>
        /// Populate the list with child objects
        /// </summary>
        internal override void Populate()
        {
            foreach (var subItem in DataType.Items.OfType<SubItemType>())
            {
                // Sub-index 0 is the entry count and gets no child row.
                if (subItem.SubIdx == "0")
                {
                    continue;
                }

                Collection.Add(new ObjectBase((int)ParseHexDecString(ObjectType.Index.Value), (int)ParseHexDecString(subItem.SubIdx))
                               {
                                   Name = $"{Tab}{subItem.Name}",
                                   Type = subItem.Type,
                                   BitSize = subItem.BitSize,
                                   Flags = BuildFlagSummary(ObjectType.Flags)
                               });
            }
        }

        /// <summary>
        /// Check if the objects are mapped to other PDOs and then process mapping
        /// </summary>
        /// <param name="info">Device info to search</param>
        internal void ProcessMappings(CTEtherCATDeviceInfo info)
        {
            var counter = 1;
            PdoType pdoType = null;

            // The name and entry list come from the first receive PDO with this index, and only
            // when none matches from the transmit PDOs.
            foreach (var mapping in info.EtherCATDevice.RxPdo)
            {
                if (ParseHexDecString(mapping.Index.Value) == Index)
                {
                    Name = mapping.Name?.FirstOrDefault()?.Value ?? Name;
                    pdoType = mapping;
                    break;
                }
            }

            if (pdoType == null)
            {
                foreach (var mapping in info.EtherCATDevice.TxPdo)
                {
                    if (ParseHexDecString(mapping.Index.Value) == Index)
                    {
                        Name = mapping.Name?.FirstOrDefault()?.Value ?? Name;
                        pdoType = mapping;
                        break;
                    }
                }
            }

            // Each info string starting with "#" and at least 6 characters long names a mapped
            // object; its first 6 characters, e.g. "#x6064", give the index.
            foreach (var item in ObjectType.Info?.Items?.OfType<ObjectInfoTypeSubItem>().Where(m => m.Info?.Items != null) ?? Enumerable.Empty<ObjectInfoTypeSubItem>())
            {
                foreach (var values in item.Info.Items.OfType<string>())
                {
                    // This will be a PDO value
                    if (!values.StartsWith("#") || values.Length < 6)
                    {
                        continue;
                    }

                    long mappedIndex = ParseHexDecString(values.Substring(0, 6));

                    // A zero index is skipped without advancing the counter, so it takes no child
                    // slot.
                    if (mappedIndex == 0)
                    {
                        continue;
                    }

                    // We found a PDO value so find the ObjectBase value that is a match, and set the mapped value
                    ObjectBase mapped = Collection.FirstOrDefault(i => i.Index == mappedIndex);

                    if (mapped != null)
                    {
                        var entry = pdoType?.Entry?.FirstOrDefault(e => ParseHexDecString(e.Index?.Value) == mapped.Index);

                        // The counter picks the child sub-index, so the n-th valid mapping string
                        // links to sub-index n of this object.
                        var child = Collection.FirstOrDefault(c => c.Index == ParseHexDecString(ObjectType.Index.Value) && c.SubIndex == counter);

                        child?.SetMapping(mapped);
                        mapped.Name = entry?.Name?.FirstOrDefault()?.Value ?? mapped.Name;
                    }

                    // The counter also advances when no object matches, so later mappings keep
                    // their positions.
                    counter++;
                }
            }
        }
    }
}
