/*
 * Builds one parameter's definition from an XML element: the caller supplies the name, and the
 * element supplies the number and the optional Properties, Groups, BitSet and Associations
 * sections. The constructor starts every collection empty and then runs four loaders in a fixed
 * order, each reading one child section. Properties is filled in place, while the other three
 * loaders replace their collection only when their section exists. Any missing required attribute
 * raises DeviceServicesException with the Loading event id, which aborts construction. After
 * loading, a fixed set of named properties is always present, because defaults fill in whatever
 * the XML left out.
 */
using FenveZa.Parameters;
using FenveZa.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    internal record DatabaseParameter
    {
        /// <summary>
        /// Backing field for Number, taken from the element's Number attribute.
        /// </summary>
        private int _number;
        private string _name;

        internal int Number { get => _number; private set => _number = value; }
        internal string Name { get => _name; private set => _name = value; }
        /// <summary>
        /// Get-only, so the same list object is kept for the life of the record and is filled in
        /// place by LoadProperties.
        /// </summary>
        internal List<DatabaseProperty> Properties { get; } 
        /// <summary>
        /// Private setter because LoadGroups swaps in a new, pre-sized list when a Groups section
        /// exists.
        /// </summary>
        internal List<DatabaseGroup> Groups { get; private set; } 
        internal List<DatabaseParameterAssociation> Associations { get; private set; } 
        /// <summary>
        /// Maps a bit number (the "b" attribute) to the integer "caption" attribute, both parsed
        /// from the BitSet section.
        /// </summary>
        internal Dictionary<int, int> BitSetCaptions { get; private set; } 

        /// <summary>
        /// The name comes from the caller rather than from the element; only Number is read here
        /// directly.
        /// </summary>
        internal DatabaseParameter(string name, XElement element)
        {
            // Every collection starts empty, not null, so callers can enumerate it even when the
            // matching XML section is absent.
            this.Properties = new List<DatabaseProperty>(0);
            this.Groups = new List<DatabaseGroup>(0);
            this.BitSetCaptions = new Dictionary<int, int>(0);
            this.Associations = new List<DatabaseParameterAssociation>(0);
            this.Name = name;
            var numberAttribute = element.Attribute("Number");
            if (numberAttribute == null) throw new DeviceServicesException("Number attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
            // Convert.ToInt32 throws FormatException or OverflowException for non-numeric or
            // out-of-range text, and these are not wrapped in DeviceServicesException.
            this.Number = System.Convert.ToInt32(numberAttribute.Value);
            LoadProperties(element);
            LoadGroups(element);
            LoadBitSets(element);
            LoadAssociations(element);
        }
        /// <summary>
        /// Reads each Property child through DatabaseProperty.GetProperty with false as the second
        /// argument, then adds defaults for any standard names still missing.
        /// </summary>
        private void LoadProperties(XElement document)
        {
            var ppnode = document.Element("Properties");
            if (ppnode != null)
            {
                foreach (var ppELement in ppnode.Elements("Property").ToList())
                {
                    this.Properties.Add(DatabaseProperty.GetProperty(ppELement, false));
                }
            }

            // Defaults run after the XML entries so that a property the XML already defines wins
            // and is not added a second time.
            AddDefaultParameters();
            // Trimmed only after the defaults are added, so the final capacity matches the full
            // count of XML entries plus defaults.
            this.Properties.TrimExcess();
        }
        /// <summary>
        /// Each standard property is added only when Find, using the match from
        /// DatabaseProperty.ByName, returns null. For example, if the XML defines Size as 16, that
        /// entry stays and the default Size of 32 is skipped. The names must match exactly as
        /// written here.
        /// </summary>
        private void AddDefaultParameters()
        {
            // The two BinaryData entries, Image and MetaData, are the only defaults created with
            // true as the last argument; all the others pass false.
            if (this.Properties.Find(DatabaseProperty.ByName("Image")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Image", PropertyType.BinaryData, string.Empty, true));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("MetaData")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("MetaData", PropertyType.BinaryData, string.Empty, true));
            }
            // Boolean-style defaults use the text "0" or "1". Writeable, Readable and Cloneable
            // default to "1", and the rest default to "0".
            if (this.Properties.Find(DatabaseProperty.ByName("IsParameterPointer")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("IsParameterPointer", PropertyType.BooleanNumeric, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Writeable")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Writeable", PropertyType.BooleanNumeric, "1", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Readable")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Readable", PropertyType.BooleanNumeric, "1", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("NoSend")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("NoSend", PropertyType.BooleanNumeric, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Protected")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Protected", PropertyType.BooleanNumeric, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Cloneable")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Cloneable", PropertyType.BooleanNumeric, "1", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("RatingDepedent")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("RatingDepedent", PropertyType.BooleanNumeric, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("NoDefault")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("NoDefault", PropertyType.BooleanNumeric, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("VariableRange")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("VariableRange", PropertyType.BooleanNumeric, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Mnemonic")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Mnemonic", PropertyType.BooleanNumeric, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Destination")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Destination", PropertyType.BooleanNumeric, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Filtered")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Filtered", PropertyType.BooleanNumeric, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("PseudoReadOnly")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("PseudoReadOnly", PropertyType.BooleanNumeric, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Signed")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Signed", PropertyType.BooleanNumeric, "0", false));
            }
            // From here on the defaults are numeric: Size "32", Precision, DisplayFormat and Unit
            // "0", Mask "0" as HexNumeric, Count "1" and Type "2".
            if (this.Properties.Find(DatabaseProperty.ByName("Size")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Size", PropertyType.Int16, "32", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Precision")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Precision", PropertyType.Int16, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("DisplayFormat")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("DisplayFormat", PropertyType.Int16, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Mask")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Mask", PropertyType.HexNumeric, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Unit")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Unit", PropertyType.Int16, "0", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Count")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Count", PropertyType.Int16, "1", false));
            }
            if (this.Properties.Find(DatabaseProperty.ByName("Type")) == null)
            {
                this.Properties.Add(DatabaseProperty.GetProperty("Type", PropertyType.Int16, "2", false));
            }
        }
        /// <summary>
        /// An absent Groups element leaves the empty list from the constructor. An empty Groups
        /// element also yields an empty list, at zero capacity.
        /// </summary>
        private void LoadGroups(XElement document)
        {
            var groupsNode = document.Element("Groups");
            if (groupsNode != null)
            {
                // ToList materialises the elements once, so Count and the foreach below do not
                // walk the XML twice.
                IEnumerable<XElement> groupElements = groupsNode.Elements("Group").ToList();
                this.Groups = new List<DatabaseGroup>(groupElements.Count());
                foreach (var groupElement in groupElements)
                {
                    var nameAttribut = groupElement.Attribute("Name");
                    // A Group without a Name stops the whole load. Duplicate names are not checked
                    // and are all added.
                    if (nameAttribut == null) throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    this.Groups.Add(new DatabaseGroup(nameAttribut.Value));
                }
            }
        }
        /// <summary>
        /// Reads the BitSet section, whose Bit children must each carry both "b" and "caption".
        /// </summary>
        private void LoadBitSets(XElement document)
        {
            var bitsNode = document.Element("BitSet");
            if (bitsNode != null)
            {
                IEnumerable<XElement> bitElements = bitsNode.Elements("Bit").ToList();
                this.BitSetCaptions = new Dictionary<int, int>(bitElements.Count());
                foreach (var bitElement in bitElements)
                {
                    var nbAttribut = bitElement.Attribute("b");
                    if (nbAttribut == null)  throw new DeviceServicesException("Bit number attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    var captionAtribute = bitElement.Attribute("caption");
                    if (captionAtribute == null) throw new DeviceServicesException("Caption attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    // int.Parse throws FormatException for non-numeric text. Dictionary.Add throws
                    // ArgumentException if two Bit elements share the same "b" value.
                    this.BitSetCaptions.Add(int.Parse(nbAttribut.Value), int.Parse(captionAtribute.Value));
                }
            }
        }
        /// <summary>
        /// Reads the Parameter children of Associations, where Name is required and Type is
        /// optional.
        /// </summary>
        private void LoadAssociations(XElement document)
        {
            var associationsNode = document.Element("Associations");
            if (associationsNode != null)
            {
                IEnumerable<XElement> associationElements = associationsNode.Elements("Parameter").ToList();
                this.Associations = new List<DatabaseParameterAssociation>(associationElements.Count());
                foreach (var associationElement in associationElements)
                {
                    var nameAttribute = associationElement.Attribute("Name");
                    if (nameAttribute == null) throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    string name = nameAttribute.Value;
                    var typeAttribut = associationElement.Attribute("Type");
                    // An association is added only when Type is present and Enum.TryParse accepts
                    // it. A missing or unrecognised Type silently skips that entry instead of
                    // throwing. TryParse also accepts numeric text, so a value like "5" parses
                    // even when no member of that value is defined.
                    if (typeAttribut != null && Enum.TryParse<AssociationType>(typeAttribut.Value, out AssociationType type))
                        this.Associations.Add(new DatabaseParameterAssociation(null, name, type, 0));                    
                }
            }
        }
    }
}
