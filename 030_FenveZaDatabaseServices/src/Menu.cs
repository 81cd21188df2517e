/*
 * Holds one menu from a device definition: its properties, the groups it names and lightweight
 * ParameterStub entries for its parameters. Load reads the three child sections in a fixed order
 * and then makes sure an "Image" and a "MetaData" property exist, so a loaded menu exposes both
 * even when its XML omits them. Device.LoadMenus builds one Menu per Menu element, keyed by name.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace FenveZa.DatabaseServices
{
    /// <summary>
    /// Represents a Menu. Holds metadata about a menu, if there are any.
    /// </summary>
    [DataContract]
    public class Menu
    {
        [DataMember]
        internal string Name;
        [DataMember]
        internal List<Property> Properties;
        [DataMember]
        internal List<ParameterStub> Parameters;
        [DataMember]
        internal List<Group> Groups;

        internal Menu(string name)
        {
            Properties = new List<Property>();
            Parameters = new List<ParameterStub>();
            Groups = new List<Group>();
            this.Name = name;
        }

        /// <summary>
        /// Properties must load before parameters: LoadParameters appends the default properties,
        /// and a later LoadProperties call would clear them.
        /// </summary>
        internal void Load(XElement element)
        {
            LoadProperties(element);
            LoadGroups(element);
            LoadParameters(element);
        }

        private void LoadProperties(XElement document)
        {
            Properties.Clear();
            var elt = document.Element("Properties");
            if (elt != null)
            {
                foreach (var item in elt.Elements("Property"))
                {
                    var property = new Property();
                    property.Load(item);
                    Properties.Add(property);
                }
            }
        }

        /// <summary>
        /// Only each group's Name is read, and no group properties are loaded; a Group entry
        /// without a Name throws.
        /// </summary>
        private void LoadGroups(XElement document)
        {
            Groups.Clear();
            var elt = document.Element("Groups");
            if (elt != null)
            {
                foreach (var item in elt.Elements("Group"))
                {
                    var nameAttribute = item.Attribute("Name");
                    if (nameAttribute == null)
                    {
                        throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    }
                    string name = nameAttribute.Value;

                    var group = new Group(name);
                    Groups.Add(group);
                }
            }
        }

        private void LoadParameters(XElement document)
        {
            Parameters.Clear();
            var elt = document.Element("Parameters");
            if (elt != null)
            {
                foreach (var item in elt.Elements("Parameter"))
                {
                    var parameter = new ParameterStub();
                    parameter.Load(item);
                    Parameters.Add(parameter);
                }
            }

            // The defaults are added after the parsed properties, so they follow the XML entries
            // in the list.
            AddDefaultParameters();
        }

        /// <summary>
        /// A property already present, as matched by Property.ByName, is kept as it is, whether it
        /// came from XML or an earlier call. A missing one is added with an empty string value, the
        /// String type and Overridable set, so callers can rely on both names existing.
        /// </summary>
        private void AddDefaultParameters()
        {
            if (Properties.Find(Property.ByName("Image")) == null)
            {
                Properties.Add(new Property()
                {
                    Name = "Image",
                    Value = string.Empty,
                    Type = (byte)RequiredPropertyType.String,
                    Overridable = true
                });
            }

            if (Properties.Find(Property.ByName("MetaData")) == null)
            {
                Properties.Add(new Property()
                {
                    Name = "MetaData",
                    Value = string.Empty,
                    Type = (byte)RequiredPropertyType.String,
                    Overridable = true
                });
            }
        }
    }
}
