/*
 * Turns XML database entries into mechanical device objects: for each entry element it creates a
 * MechanicalDeviceBuilder, stores each child node as one of four item kinds keyed by its Name
 * attribute, then calls Build. A failure inside one entry is logged and only that entry is
 * dropped, so the remaining entries still load. Built devices are gathered in a local list and
 * handed to the caller's collection only after every entry has been tried.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using FenveZa.Common.Extensions;
using FenveZa.Mechanical;
using NLog;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// The mechanical device reader class
    /// </summary>
    internal static class MechanicalDeviceFileReader
    {
        /// <summary>
        /// Used to log the diagnostic information
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A missing attribute yields an empty string rather than null, so an item without a Name
        /// attribute is stored under the empty-string key.
        /// </summary>
        private static string GetAttributeValue(XElement element, string name)
        {
            XAttribute attr = element.Attribute(name);
            if (attr == null)
            {
                return string.Empty;
            }

            return attr.Value.ToString(CultureInfo.InvariantCulture);
        }

        public static void Read(IEnumerable<XElement> elements, MechanicalDeviceSpecification specification, ICollection<IMechanicalDevice> result, MechanicalDeviceType databaseEntryType)
        {
            // Combined flags are rejected before any element is read, and this exception is not
            // caught here, so it reaches the caller.
            if (!specification.IsSingleFlag())
            {
                throw new ArgumentException("Only a single specification can be specified");
            }

            List<IMechanicalDevice> buildResult = new List<IMechanicalDevice>();

            foreach (XElement databaseEntryNode in elements)
            {
                try
                {
                    // One builder per entry; its custom flag is true only when the specification
                    // is exactly Custom. Build is later called without a parameter source, so the
                    // default-parameter copy for custom motors in Build does not run for devices
                    // read here.
                    MechanicalDeviceBuilder builder = new MechanicalDeviceBuilder(databaseEntryType, specification == MechanicalDeviceSpecification.Custom);

                    foreach (XElement node in databaseEntryNode.Elements())
                    {
                        if (node.Name == MechanicalDeviceParameterItem.NodeIdentifier)
                        {
                            MechanicalDeviceParameterItem item = new MechanicalDeviceParameterItem()
                            {
                                Name = GetAttributeValue(node, "Name"),
                                ParameterName = GetAttributeValue(node, "ParameterName"),
                                GroupName = GetAttributeValue(node, "GroupName"),
                                RawValue = node.Value.ToString(CultureInfo.InvariantCulture)
                            };

                            // Dictionary.Add throws on a Name already used within the same entry,
                            // which abandons the whole entry through the catch below.
                            builder.Items.Add(item.Name, item);
                        }
                        else if (node.Name == MechanicalDeviceInfoStringItem.NodeIdentifier)
                        {
                            MechanicalDeviceInfoStringItem item = new MechanicalDeviceInfoStringItem()
                            {
                                Name = GetAttributeValue(node, "Name"),
                                GroupName = GetAttributeValue(node, "GroupName"),
                                DisplayName = GetAttributeValue(node, "DisplayName"),
                                Value = node.Value.ToString(CultureInfo.InvariantCulture)
                            };
                            builder.Items.Add(item.Name, item);
                        }
                        else if (node.Name == MechanicalDeviceInfoNumericItem.NodeIdentifier)
                        {
                            // decimal.Parse throws on text that is not a number in invariant
                            // format, which drops the entry.
                            MechanicalDeviceInfoNumericItem item = new MechanicalDeviceInfoNumericItem()
                            {
                                Name = GetAttributeValue(node, "Name"),
                                GroupName = GetAttributeValue(node, "GroupName"),
                                DisplayName = GetAttributeValue(node, "DisplayName"),
                                Value = decimal.Parse(node.Value.ToString(CultureInfo.InvariantCulture), NumberFormatInfo.InvariantInfo)
                            };
                            builder.Items.Add(item.Name, item);
                        }
                        else if (node.Name == MechanicalDeviceStringCollectionItem.NodeIdentifier)
                        {
                            MechanicalDeviceStringCollectionItem item = new MechanicalDeviceStringCollectionItem()
                            {
                                Name = GetAttributeValue(node, "Name"),
                                GroupName = GetAttributeValue(node, "GroupName")
                            };
                            // Each child element's text becomes one collection value in document
                            // order; child element names are not checked.
                            foreach (var arrayNode in node.Elements())
                            {
                                item.Add(arrayNode.Value.ToString(CultureInfo.InvariantCulture));
                            }
                            builder.Items.Add(item.Name, item);
                        }
                        else
                        {
                            // An unrecognised node name rejects the entire entry, not just that
                            // node.
                            throw new NotSupportedException($"XML node {node.Name} is not supported");
                        }
                    }  

                    // Build throws for a device type with no associated builder; that is also
                    // caught and logged per entry.
                    buildResult.Add(builder.Build());
                }
                catch (Exception ex)
                {
                    // The loop continues with the next entry after logging.
                    Log.Error(ex, "Error processing element within database file");
                }
            }

            // The caller's collection is only touched here, after every entry has been tried.
            foreach (var e in buildResult)
            {
                result.Add(e);
            }
        }
    }
}
