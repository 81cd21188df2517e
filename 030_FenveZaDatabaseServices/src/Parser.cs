/*
 * Loads a parameter database from XML into serializable data-contract objects, and searches the
 * loaded parameters with a query string. Each Load reads its element's attributes and throws
 * DeviceServicesException with EventId.Loading when a required one is absent. Each Load then hands
 * child elements to the Load of a new child object, so one call fills a whole tree. Every Load
 * clears its lists first, so loading again replaces their contents rather than appending. Search
 * takes one menu's parameter dictionary and a Language, splits a key=value string into property
 * and group filters, and returns a ParameterReference for each parameter that passes.
 * Property.ByName and Text.ById supply the List.Find predicates used to resolve property names and
 * caption texts.
 */
using FenveZa.Common;
using FenveZa.Devices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace FenveZa.DatabaseServices
{
    /// <summary>
    /// Menu entry read from XML: Number, Type and Slot are required integers, Id is optional text,
    /// and each direct If child becomes a Condition. DataContractSerializer writes the internal
    /// fields because they carry DataMember.
    /// </summary>
    [DataContract()]
    public class MenuNumber
    {
        #region Properties
        [DataMember()]
        internal int Number;

        [DataMember()]
        internal int Type;

        [DataMember()]
        internal int Slot;

        [DataMember()]
        internal string Id;

        [DataMember()]
        internal List<Condition> Conditions;
        #endregion

        #region Constructors
        /// <summary>
        /// Conditions exists from construction so Load can clear it without a null check; the other
        /// fields keep their defaults until Load runs.
        /// </summary>
        internal MenuNumber() => Conditions = new List<Condition>();
        #endregion

        /// <summary>
        /// Convert.ToInt32 throws FormatException for text such as "7a" and OverflowException
        /// outside the Int32 range. A throw part way leaves the fields assigned before it changed
        /// and Conditions already emptied.
        /// </summary>
        internal void Load(XElement element)
        {
            Conditions.Clear();

            XAttribute attribute = element.Attribute("Number");
            if (attribute == null)
                throw new DeviceServicesException(
                    "Number attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

            Number = Convert.ToInt32(attribute.Value);

            attribute = element.Attribute("Type");
            if (attribute == null)
                throw new DeviceServicesException(
                    "Type attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

            Type = Convert.ToInt32(attribute.Value);

            attribute = element.Attribute("Slot");
            if (attribute == null)
                throw new DeviceServicesException(
                    "Slot attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

            Slot = Convert.ToInt32(attribute.Value);

            // Id falls back to the number's text: Number="7" with no Id attribute gives Id "7", so
            // Id is set on every successful Load.
            attribute = element.Attribute("Id");
            if (attribute != null)
                Id = attribute.Value;
            else
                Id = Number.ToString();

            // Only direct children named If are read, in document order.
            foreach (XElement conditionElement in element.Elements("If"))
            {
                Condition condition = new Condition();
                condition.Load(conditionElement);

                Conditions.Add(condition);
            }
        }
    }

    /// <summary>
    /// Named set of mnemonic values: shared Properties plus one ValueProperties per Item, each
    /// keyed by a 64-bit value. The name comes from the constructor, so Load leaves it untouched.
    /// </summary>
    [DataContract()]
    public class Mnemonics
    {
        #region Properties
        [DataMember()]
        internal string Name;

        [DataMember()]
        internal List<Property> Properties;

        [DataMember()]
        internal List<ValueProperties> Items;
        #endregion

        #region Constructors
        internal Mnemonics(string name)
        {
            Properties = new List<Property>();
            Items = new List<ValueProperties>();

            Name = name;
        }
        #endregion

        #region Load
        /// <summary>
        /// Properties are loaded before Items. A missing Properties or Items element leaves that
        /// list empty rather than keeping older entries.
        /// </summary>
        internal void Load(XElement element)
        {
            LoadProperties(element);
            LoadItems(element);
        }

        private void LoadProperties(XElement element)
        {
            Properties.Clear();

            // Properties are taken only from the Properties wrapper child; Property elements
            // placed directly under the mnemonic element are not read.
            XElement propertiesElement = element.Element("Properties");
            if (propertiesElement != null)
            {
                foreach (XElement propertyElement in propertiesElement.Elements("Property"))
                {
                    Property property = new Property();
                    property.Load(propertyElement);

                    Properties.Add(property);
                }
            }
        }

        /// <summary>
        /// Each Item needs a Value attribute, parsed with Convert.ToInt64, so a value such as
        /// 4294967296 loads. A missing attribute throws, and items already added in this pass stay
        /// in the list.
        /// </summary>
        private void LoadItems(XElement element)
        {
            Items.Clear();

            XElement itemsElement = element.Element("Items");
            if (itemsElement != null)
            {
                foreach (XElement itemElement in itemsElement.Elements("Item"))
                {
                    XAttribute attribute = itemElement.Attribute("Value");
                    if (attribute == null)
                        throw new DeviceServicesException(
                            "Value attribute missing",
                            TraceEventType.Error,
                            DeviceServicesException.EventId.Loading);

                    ValueProperties item = new ValueProperties(Convert.ToInt64(attribute.Value));

                    item.Load(itemElement);

                    Items.Add(item);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// One mnemonic item: the constructor fixes its numeric Value, and Load fills only the
    /// Properties list from the Properties child.
    /// </summary>
    [DataContract()]
    public class ValueProperties
    {
        #region Properties
        [DataMember()]
        internal long Value;

        [DataMember()]
        internal List<Property> Properties;
        #endregion

        #region Constructors
        internal ValueProperties(long value)
        {
            Properties = new List<Property>();

            Value = value;
        }
        #endregion

        internal void Load(XElement element)
        {
            Properties.Clear();

            XElement propertiesElement = element.Element("Properties");
            if (propertiesElement != null)
            {
                foreach (XElement propertyElement in propertiesElement.Elements("Property"))
                {
                    Property property = new Property();
                    property.Load(propertyElement);

                    Properties.Add(property);
                }
            }
        }
    }

    /// <summary>
    /// Parameter definition: a required Number, a name given by the caller, a Properties list that
    /// after Load also holds a fixed set of defaults, and the names of its Groups. Search reads all
    /// four.
    /// </summary>
    [DataContract()]
    public class Parameter
    {
        #region Properties
        [DataMember()]
        internal int Number;

        [DataMember()]
        internal string Name;

        [DataMember()]
        internal List<Property> Properties;

        [DataMember()]
        internal List<Group> Groups;
        #endregion

        #region Constructors
        internal Parameter(string name)
        {
            Properties = new List<Property>();
            Groups = new List<Group>();

            Name = name;
        }
        #endregion

        #region Load
        /// <summary>
        /// Number is read first, so a missing Number throws before Properties or Groups are
        /// touched. Name is not read from the element and stays as given to the constructor.
        /// </summary>
        internal void Load(XElement element)
        {
            XAttribute attribute = element.Attribute("Number");
            if (attribute == null)
                throw new DeviceServicesException(
                    "Number attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

            Number = Convert.ToInt32(attribute.Value);

            LoadProperties(element);
            LoadGroups(element);
        }

        private void LoadProperties(XElement element)
        {
            Properties.Clear();

            XElement propertiesElement = element.Element("Properties");
            if (propertiesElement != null)
            {
                foreach (XElement propertyElement in propertiesElement.Elements("Property"))
                {
                    Property property = new Property();
                    property.Load(propertyElement);

                    Properties.Add(property);
                }
            }

            // Defaults are added after the XML properties, so a property that the XML names keeps
            // its XML values; missing defaults are appended after the loaded entries, in the order
            // listed below.
            AddDefaultParameters();
        }

        /// <summary>
        /// Adds each of the 23 listed properties whose name is not already present. The check uses
        /// ByName, an exact case-sensitive match, so an XML property named "image" does not stop
        /// "Image" from being added. Only Image and MetaData are added as Overridable. As a result,
        /// a Search key such as Readable always finds a property on a loaded parameter.
        /// </summary>
        private void AddDefaultParameters()
        {
            if (Properties.Find(Property.ByName("Image")) == null)
                Properties.Add(new Property()
                {
                    Name = "Image",
                    Value = "",
                    Type = 8,
                    Overridable = true
                });

            if (Properties.Find(Property.ByName("MetaData")) == null)
                Properties.Add(new Property()
                {
                    Name = "MetaData",
                    Value = "",
                    Type = 8,
                    Overridable = true
                });

            // These defaults use Type 1 with "0" or "1", the form that Search maps from the words
            // "true" and "false".
            if (Properties.Find(Property.ByName("IsParameterPointer")) == null)
                Properties.Add(new Property()
                {
                    Name = "IsParameterPointer",
                    Value = "0",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Writeable")) == null)
                Properties.Add(new Property()
                {
                    Name = "Writeable",
                    Value = "1",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Readable")) == null)
                Properties.Add(new Property()
                {
                    Name = "Readable",
                    Value = "1",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("NoSend")) == null)
                Properties.Add(new Property()
                {
                    Name = "NoSend",
                    Value = "0",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Protected")) == null)
                Properties.Add(new Property()
                {
                    Name = "Protected",
                    Value = "0",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Cloneable")) == null)
                Properties.Add(new Property()
                {
                    Name = "Cloneable",
                    Value = "1",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("RatingDepedent")) == null)
                Properties.Add(new Property()
                {
                    Name = "RatingDepedent",
                    Value = "0",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("NoDefault")) == null)
                Properties.Add(new Property()
                {
                    Name = "NoDefault",
                    Value = "0",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("VariableRange")) == null)
                Properties.Add(new Property()
                {
                    Name = "VariableRange",
                    Value = "0",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Mnemonic")) == null)
                Properties.Add(new Property()
                {
                    Name = "Mnemonic",
                    Value = "0",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Destination")) == null)
                Properties.Add(new Property()
                {
                    Name = "Destination",
                    Value = "0",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Filtered")) == null)
                Properties.Add(new Property()
                {
                    Name = "Filtered",
                    Value = "0",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("PseudoReadOnly")) == null)
                Properties.Add(new Property()
                {
                    Name = "PseudoReadOnly",
                    Value = "0",
                    Type = 1,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Signed")) == null)
                Properties.Add(new Property()
                {
                    Name = "Signed",
                    Value = "0",
                    Type = 1,
                    Overridable = false
                });

            // From here the defaults use Types 2 and 3 with numeric text. Search compares these as
            // plain case-insensitive strings, so Size=32 matches the default and Size=0x20 does
            // not.
            if (Properties.Find(Property.ByName("Size")) == null)
                Properties.Add(new Property()
                {
                    Name = "Size",
                    Value = "32",
                    Type = 2,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Precision")) == null)
                Properties.Add(new Property()
                {
                    Name = "Precision",
                    Value = "0",
                    Type = 2,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("DisplayFormat")) == null)
                Properties.Add(new Property()
                {
                    Name = "DisplayFormat",
                    Value = "0",
                    Type = 2,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Mask")) == null)
                Properties.Add(new Property()
                {
                    Name = "Mask",
                    Value = "0",
                    Type = 3,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Unit")) == null)
                Properties.Add(new Property()
                {
                    Name = "Unit",
                    Value = "0",
                    Type = 2,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Count")) == null)
                Properties.Add(new Property()
                {
                    Name = "Count",
                    Value = "1",
                    Type = 2,
                    Overridable = false
                });

            if (Properties.Find(Property.ByName("Type")) == null)
                Properties.Add(new Property()
                {
                    Name = "Type",
                    Value = "2",
                    Type = 2,
                    Overridable = false
                });
        }

        /// <summary>
        /// Only each Group's Name attribute is kept, and other attributes and children are ignored.
        /// Duplicate names become separate entries.
        /// </summary>
        private void LoadGroups(XElement element)
        {
            Groups.Clear();

            XElement groupsElement = element.Element("Groups");
            if (groupsElement != null)
            {
                foreach (XElement groupElement in groupsElement.Elements("Group"))
                {
                    XAttribute attribute = groupElement.Attribute("Name");
                    if (attribute == null)
                        throw new DeviceServicesException("Name attribute missing", TraceEventType.Error,
                            DeviceServicesException.EventId.Loading);

                    Group group = new Group(attribute.Value);
                    Groups.Add(group);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Points at a parameter by menu name and parameter name. Search creates these with
    /// Relationship 0, while Load requires all three attributes.
    /// </summary>
    [DataContract()]
    public class ParameterReference
    {
        #region Properties
        [DataMember()]
        internal string MenuName;

        [DataMember()]
        internal string ParameterName;

        [DataMember()]
        internal int Relationship;
        #endregion

        #region Constructors
        internal ParameterReference() { }

        internal ParameterReference(string menuName, string paraterName)
        {
            MenuName = menuName;
            ParameterName = paraterName;
            Relationship = 0;
        }
        #endregion

        internal void Load(XElement element)
        {
            XAttribute attribute = element.Attribute("MenuName");
            if (attribute == null)
                throw new DeviceServicesException(
                    "MenuName attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

            MenuName = attribute.Value;

            attribute = element.Attribute("ParameterName");
            if (attribute == null)
                throw new DeviceServicesException("ParameterName attribute missing",
                    TraceEventType.Error, DeviceServicesException.EventId.Loading);

            ParameterName = attribute.Value;

            attribute = element.Attribute("Relationship");
            if (attribute == null)
                throw new DeviceServicesException("Relationship attribute missing",
                    TraceEventType.Error, DeviceServicesException.EventId.Loading);

            Relationship = Convert.ToInt32(attribute.Value);
        }
    }

    /// <summary>
    /// Number and name pair; Load requires both attributes.
    /// </summary>
    [DataContract()]
    public class ParameterStub
    {
        #region Properties
        [DataMember()]
        internal int Number;

        [DataMember()]
        internal string Name;
        #endregion

        #region Constructors
        internal ParameterStub() { }
        #endregion

        internal void Load(XElement element)
        {
            XAttribute attribute = element.Attribute("Number");
            if (attribute == null)
                throw new DeviceServicesException(
                    "Number attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

            Number = Convert.ToInt32(attribute.Value);

            attribute = element.Attribute("Name");
            if (attribute == null)
                throw new DeviceServicesException(
                    "Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

            Name = attribute.Value;
        }
    }

    /// <summary>
    /// One named, typed value read from XML. Name and Value are text, Type is an integer code and
    /// Overridable is a flag. Values holds Enum entries from Item children, Binding and Reference
    /// are optional single children, and Conditions come from If children.
    /// </summary>
    [DataContract()]
    public class Property
    {
        #region Properties
        [DataMember()]
        internal string Name;

        [DataMember()]
        internal int Type;

        [DataMember()]
        internal string Value;

        [DataMember()]
        internal bool Overridable;

        [DataMember()]
        internal List<Enum> Values;

        [DataMember()]
        internal Binding Binding;

        [DataMember()]
        internal Reference Reference;

        [DataMember()]
        internal List<Condition> Conditions;
        #endregion

        #region Constructors
        /// <summary>
        /// The lists exist from construction so Load can clear them; Reference keeps its default
        /// null until an element supplies one.
        /// </summary>
        internal Property()
        {
            Values = new List<Enum>();
            Binding = null;
            Conditions = new List<Condition>();
        }
        #endregion

        #region Find Predicates
        /// <summary>
        /// Builds a predicate for List.Find using an ordinal, case-sensitive comparison of the
        /// whole name: ByName("Caption") accepts "Caption" but not "caption" or "Caption1". Find
        /// returns the first match, so when a name appears twice only the earlier entry is seen.
        /// </summary>
        internal static Predicate<Property> ByName(string name)
        {
            return delegate (Property property)
            {
                if (property.Name != name)
                    return false;

                return true;
            };
        }
        #endregion

        #region Load
        /// <summary>
        /// Required attributes are read in the order Name, Value, Type, Ovrd, and the first one
        /// missing throws.
        /// </summary>
        internal void Load(XElement element)
        {
            // Values, Binding and Conditions are reset so a second Load replaces them.
            Values.Clear();
            Binding = null;
            Conditions.Clear();

            XAttribute attribute = element.Attribute("Name");
            if (attribute == null)
                throw new DeviceServicesException("Name attribute missing", TraceEventType.Error,
                    DeviceServicesException.EventId.Loading);

            Name = attribute.Value;

            attribute = element.Attribute("Value");
            if (attribute == null)
                throw new DeviceServicesException("Value attribute missing", TraceEventType.Error,
                    DeviceServicesException.EventId.Loading);

            Value = attribute.Value;

            attribute = element.Attribute("Type");
            if (attribute == null)
                throw new DeviceServicesException("Type attribute missing", TraceEventType.Error,
                    DeviceServicesException.EventId.Loading);

            Type = Convert.ToInt32(attribute.Value);

            attribute = element.Attribute("Ovrd");
            if (attribute == null)
                throw new DeviceServicesException("Ovrd attribute missing", TraceEventType.Error,
                    DeviceServicesException.EventId.Loading);

            // Convert.ToBoolean follows Boolean.Parse: "true" and "False" load, while "1" or "yes"
            // throw FormatException.
            Overridable = Convert.ToBoolean(attribute.Value);

            foreach (XElement itemElement in element.Elements("Item"))
            {
                Enum value = new Enum();
                value.Load(itemElement);

                Values.Add(value);
            }

            // Element returns the first child with that name, so only the first Binding and the
            // first Reference are read and any further ones are ignored.
            XElement bindingElement = element.Element("Binding");
            if (bindingElement != null)
            {
                Binding = new Binding();
                Binding.Load(bindingElement);
            }

            XElement referenceElement = element.Element("Reference");
            if (referenceElement != null)
            {
                Reference = new Reference();
                Reference.Load(referenceElement);
            }

            foreach (XElement conditionElement in element.Elements("If"))
            {
                Condition condition = new Condition();
                condition.Load(conditionElement);

                Conditions.Add(condition);
            }
        }
        #endregion
    }

    /// <summary>
    /// Four required text attributes. Minimum and Maximum stay strings and are not parsed here, so
    /// any text is accepted.
    /// </summary>
    [DataContract()]
    public class Reference
    {
        #region Properties
        [DataMember()]
        internal string Type;

        [DataMember()]
        internal string Name;

        [DataMember()]
        internal string Minimum;

        [DataMember()]
        internal string Maximum;
        #endregion

        #region Constructors
        internal Reference() { }
        #endregion

        internal void Load(XElement element)
        {
            XAttribute attribute = element.Attribute("Type");
            if (attribute == null)
                throw new DeviceServicesException("Type attribute missing", TraceEventType.Error,
                    DeviceServicesException.EventId.Loading);

            Type = attribute.Value;

            attribute = element.Attribute("Name");
            if (attribute == null)
                throw new DeviceServicesException("Name attribute missing", TraceEventType.Error,
                    DeviceServicesException.EventId.Loading);

            Name = attribute.Value;

            attribute = element.Attribute("Minimum");
            if (attribute == null)
                throw new DeviceServicesException("Minimum attribute missing", TraceEventType.Error,
                    DeviceServicesException.EventId.Loading);

            Minimum = attribute.Value;

            attribute = element.Attribute("Maximum");
            if (attribute == null)
                throw new DeviceServicesException("Maximum attribute missing", TraceEventType.Error,
                    DeviceServicesException.EventId.Loading);

            Maximum = attribute.Value;
        }
    }

    /// <summary>
    /// Filters one menu's parameters by a search string. GetParameters parses the string into
    /// _propertiesArg and _groupArg, then tests each parameter with SearchParameter against those
    /// lists, using the Language texts to resolve captions. The lists are rebuilt on every call and
    /// read during it, so one instance holds the terms of one search at a time.
    /// </summary>
    public class Search
    {
        #region Fields
        private readonly string _menuName;
        /// <summary>
        /// Only the dictionary's values are searched; its keys play no part in matching or in the
        /// results.
        /// </summary>
        private readonly IDictionary<string, Parameter> _parameterDictionary;
        private readonly Language _language;

        /// <summary>
        /// Group filters parsed from Group=... terms. They are checked after the property terms,
        /// and each one must be present in a parameter's Groups.
        /// </summary>
        private readonly List<Group> _groupArg = new List<Group>();
        /// <summary>
        /// Key and value pairs from the other terms, kept in the order written; a term without "="
        /// is stored under the MacroName key.
        /// </summary>
        private readonly List<Tuple<string, string>> _propertiesArg = new List<Tuple<string, string>>();

        /// <summary>
        /// Reserved keys, compared ignoring case; any other key is looked up among the parameter's
        /// properties.
        /// </summary>
        private const string Group = "Group";
        private const string Name = "Name";
        private const string StartName = "StartName";
        private const string Number = "Number";
        private const string MacroName = "MacroName";
        #endregion

        #region Constructors
        /// <summary>
        /// Keeps the references it is given, so the next search sees any later change to the
        /// dictionary or the language.
        /// </summary>
        internal Search(string menuName, IDictionary<string, Parameter> parameterDictionary, Language language)
        {
            _menuName            = menuName;
            _parameterDictionary = parameterDictionary;
            _language            = language;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Parses first, then tests each parameter. Results follow the dictionary's enumeration
        /// order, and each carries this search's menu name and the parameter's own Name. Example:
        /// "Group=Motor&amp;Number=12" returns the parameter numbered 12 only if Motor is among its
        /// groups.
        /// </summary>
        internal List<ParameterReference> GetParameters(string searchString)
        {
            List<ParameterReference> parameters = new List<ParameterReference>();
            ParseSearchString(searchString);

            foreach (Parameter parameter in _parameterDictionary.Values)
            {
                if (SearchParameter(parameter)) {
                    parameters.Add(new ParameterReference(_menuName, parameter.Name));
                }
            }

            return parameters;
        }

        /// <summary>
        /// Splits "a=1&amp;b=2&amp;Group=X" into terms. Doubled "&amp;&amp;" and "==" are collapsed
        /// first so both single and double delimiters are accepted. A term with more than one "="
        /// after collapsing, such as "a=b=c", is dropped silently. The argument lists are cleared
        /// first, so only terms of the current search string apply.
        /// </summary>
        private void ParseSearchString(string searchString)
        {
            char[] propertyDelimiter = { '&' };
            char[] valueDelimiter    = { '=' };

            _groupArg.Clear();
            _propertiesArg.Clear();

            // Collapsing runs left to right without overlap, so "a&&&b" becomes "a&&b" and still
            // splits into an empty middle term. Keys and values are not trimmed, so "Number = 12"
            // yields the key "Number ", which matches no reserved name.
            searchString = searchString.Replace("&&", "&");
            searchString = searchString.Replace("==", "=");

            // Example: "Group=Motor&&Signed==true" collapses to "Group=Motor&Signed=true" and
            // splits into a group filter Motor and the term (Signed, true).
            string[] properties = searchString.Split(propertyDelimiter);

            foreach (string property in properties)
            {
                string[] returnValues = property.Split(valueDelimiter);

                if (returnValues.Length == 2)
                {
                    // Group keys match ignoring case, so group=Motor also becomes a group filter,
                    // while the value keeps its case for the comparer.
                    if (string.Compare(
                        returnValues[0], Group, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        _groupArg.Add(new Group(returnValues[1]));
                        continue;
                    }

                    _propertiesArg.Add(new Tuple<string, string>(returnValues[0], returnValues[1]));

                    continue;
                }

                // A term without "=" is a macro name, and this includes empty terms. A trailing
                // "&", as in "Number=12&", therefore adds a MacroName term with an empty value,
                // which SearchParameter compares against the parameter's name.
                if (returnValues.Length == 1)
                {
                    _propertiesArg.Add(new Tuple<string, string>(MacroName, returnValues[0]));
                }
            }
        }

        /// <summary>
        /// Evaluates the terms in order. A reserved key that matches sets result and moves on, and
        /// a mismatch returns false at once. A MacroName term, or a key that names a property,
        /// decides the outcome alone and returns, so later terms and all group filters are skipped.
        /// A key that names no property has no effect. If no term matched, result stays false and
        /// group filters alone can make it true.
        /// </summary>
        private bool SearchParameter(Parameter parameter)
        {
            bool result = false;

            foreach (Tuple<string, string> property in _propertiesArg)
            {
                // Whole-name match ignoring case under the current culture; the outcome is
                // returned immediately.
                if (string.Compare(property.Item1, MacroName, true,
                    System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    return parameter.Name.Equals(property.Item2,
                                                StringComparison.CurrentCultureIgnoreCase);
                }

                // StartName matches when the caption text begins with the value, ignoring case: a
                // caption "Motor Speed" matches StartName=mot. The Caption property's Value goes
                // through Convert.ToInt32 as a text Id, so a non-numeric caption value throws
                // FormatException. The search fails for a parameter with no caption, no matching
                // text or a different prefix.
                if (string.Compare(property.Item1, StartName, true,
                    System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    Property caption =
                            parameter.Properties.Find(Property.ByName("Caption"));

                    if (caption != null && !string.IsNullOrEmpty(caption.Value))
                    {
                        Text captionText = _language.Texts.Find(Text.ById(
                                                                    Convert.ToInt32(
                                                                        caption.Value)));
                        if (captionText != null)
                        {
                            if (captionText.String.StartsWith(property.Item2, true, System.Globalization.CultureInfo.InvariantCulture))
                            {
                                result = true;
                                continue;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                // Name compares the whole caption text ignoring case, resolved as for StartName:
                // Name=motor speed matches "Motor Speed", Name=motor does not.
                if (string.Compare(property.Item1, Name, true,
                    System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    Property caption =
                            parameter.Properties.Find(Property.ByName("Caption"));

                    if (caption != null && !string.IsNullOrEmpty(caption.Value))
                    {
                        Text captionText = _language.Texts.Find(Text.ById(
                                                                    Convert.ToInt32(
                                                                        caption.Value)));
                        if (captionText != null)
                        {
                            if (string.Compare(property.Item2, captionText.String, true,
                                System.Globalization.CultureInfo.InvariantCulture) == 0)
                            {
                                result = true;
                                continue;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                // Number compares text with the number's decimal form, so Number=12 matches 12 but
                // Number=012 does not.
                if (string.Compare(property.Item1, Number, true,
                    System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    if (string.Compare(property.Item2, parameter.Number.ToString(), true,
                        System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        result = true;
                        continue;
                    }

                    return false;
                }

                // The first property whose name equals the key, ignoring case, decides and returns
                // the result.
                foreach (Property p in parameter.Properties)
                {
                    if (string.Compare(property.Item1, p.Name, true,
                        System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        int intValue;

                        // Type 6 properties hold a text Id in Value. A non-integer search value is
                        // compared with that text, so Mode=Fast matches when the Text with that Id
                        // reads "fast", and a missing text fails the comparison. An integer search
                        // value such as Mode=42 falls through and is compared with the Id itself.
                        if (p.Type == 6 && !int.TryParse(property.Item2, out intValue))
                        {
                            Text text = _language.Texts.Find(Text.ById(Convert.ToInt32(p.Value)));

                            return string.Compare(property.Item2, text?.String, true,
                                System.Globalization.CultureInfo.InvariantCulture) == 0;
                        }
                        else if (p.Type == 1)
                        {
                            // For Type 1 the words true and false map to the stored "1" and "0";
                            // any other value, such as "1", falls through to the plain comparison.
                            if (string.Equals(property.Item2, "true", StringComparison.InvariantCultureIgnoreCase))
                            {
                                return p.Value == "1";
                            }
                            else if (string.Equals(property.Item2, "false", StringComparison.InvariantCultureIgnoreCase))
                            {
                                return p.Value == "0";
                            }
                        }

                        // Plain case-insensitive text comparison of the search value with the
                        // stored Value.
                        return string.Compare(property.Item2, p.Value, true,
                            System.Globalization.CultureInfo.InvariantCulture) == 0;
                    }
                }
            }

            // Each group filter must be found in the parameter's Groups under GroupComparere; the
            // first one missing returns false.
            GroupComparere groupComparere = new GroupComparere();

            foreach (Group group in _groupArg)
            {
                if (parameter.Groups.Contains(group, groupComparere))
                {
                    result = true;
                    continue;
                }

                return false;
            }

            // Reaching here means nothing failed, so the result is true when at least one term or
            // group filter matched.
            return result;
        }
        #endregion
    }

    /// <summary>
    /// Slot definition: a required Number, a SlotType that defaults to 1, lists of required and
    /// prohibited classifiers built from Item children, and a Properties list.
    /// </summary>
    [DataContract()]
    public class Slot
    {
        #region Properties
        [DataMember()]
        internal int Number;

        [DataMember()]
        internal List<Classifier> Required;

        [DataMember()]
        internal List<Classifier> Prohibited;

        [DataMember()]
        internal List<Property> Properties;

        [DataMember()]
        internal int SlotType;
        #endregion

        #region Constructors
        internal Slot()
        {
            Required = new List<Classifier>();
            Prohibited = new List<Classifier>();
            Properties = new List<Property>();
        }
        #endregion

        internal void Load(XElement element)
        {
            XAttribute attribute = element.Attribute("Number");
            if (attribute == null)
                throw new DeviceServicesException(
                    "Number attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

            Number = Convert.ToInt32(attribute.Value);

            // A missing SlotType gives 1, while a present but non-numeric value throws
            // FormatException.
            attribute = element.Attribute("SlotType");
            if (attribute == null)
            {
                SlotType = 1;
            }
            else
            {
                SlotType = Convert.ToInt32(attribute.Value);
            }


            // Classifiers load before properties, so a failing item stops the load before
            // Properties is refreshed.
            LoadRequiredAndProhibited(element);
            LoadProperties(element);
        }

        /// <summary>
        /// Each Item needs Prohibited and Required booleans plus Family and Product children. A
        /// Classifier is built from them with an unloaded Version and empty defaults. It then takes
        /// Image and DeviceName from the Database entry when Database.GetClassifier returns one.
        /// </summary>
        private void LoadRequiredAndProhibited(XElement element)
        {
            Required.Clear();
            Prohibited.Clear();

            foreach (XElement itemElement in element.Elements("Item"))
            {
                XAttribute attribute = itemElement.Attribute("Prohibited");
                if (attribute == null)
                    throw new DeviceServicesException("Prohibited attribute missing", 
                        TraceEventType.Error, DeviceServicesException.EventId.Loading);

                bool prohibited = Convert.ToBoolean(attribute.Value);

                attribute = itemElement.Attribute("Required");
                if (attribute == null)
                    throw new DeviceServicesException(
                        "Required attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

                bool required = Convert.ToBoolean(attribute.Value);

                // Trace.Assert reports through the Trace listeners when both flags are true. If
                // execution continues, the item lands in Prohibited because that branch is checked
                // first.
                Trace.Assert(!required || !prohibited, "Cannot have prohibited and required selected");

                Family family = new Family();
                family.Load(itemElement.Element("Family"));

                Product product = new Product(family);
                product.Load(itemElement.Element("Product"));

                Version version = new Version(product);

                Classifier classifier = new Classifier(
                    family, product, version, DeviceType.None, "", "", 0);

                IClassifier dbClassifier = Database.GetClassifier(classifier);
                if (dbClassifier != null)
                {
                    classifier.Image = dbClassifier.Image;
                    classifier.DeviceName = dbClassifier.DeviceName;
                }

                // An item with both flags false is still built and looked up but is added to
                // neither list.
                if (prohibited)
                {
                    Prohibited.Add(classifier);
                }
                else if (required)
                {
                    Required.Add(classifier);
                }
            }
        }

        /// <summary>
        /// A missing Properties element leaves the list empty after clearing.
        /// </summary>
        private void LoadProperties(XElement document)
        {
            Properties.Clear();

            XElement propertiesElement = document.Element("Properties");
            if (propertiesElement != null)
            {
                foreach (XElement propertyElement in propertiesElement.Elements("Property"))
                {
                    Property property = new Property();
                    property.Load(propertyElement);

                    Properties.Add(property);
                }
            }
        }
    }

    /// <summary>
    /// String entry held in Language.Texts and found by Id; Search resolves caption values and Type
    /// 6 property values through these.
    /// </summary>
    [DataContract()]
    public class Text
    {
        #region Properties
        [DataMember()]
        internal int Id;

        [DataMember()]
        internal string String;
        #endregion

        #region Constructors
        internal Text() { }
        #endregion

        #region Find Predicates
        /// <summary>
        /// Exact integer match. List.Find returns the first Text with the Id, so a duplicate Id
        /// hides later entries.
        /// </summary>
        internal static Predicate<Text> ById(int id)
        {
            return delegate (Text text)
            {
                if (text.Id != id)
                    return false;

                return true;
            };
        }
        #endregion

        #region Load
        internal void Load(XElement element)
        {
            XAttribute attribute = element.Attribute("Id");
            if (attribute == null)
                throw new DeviceServicesException(
                    "Id attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

            Id = Convert.ToInt32(attribute.Value);
            // XElement.Value joins the text of all descendants, so any markup inside the element
            // is flattened to its text, and the result is not trimmed.
            String = element.Value;
        }
        #endregion
    }
}
