/*
 * Models a named group and the list of properties loaded from its XML element, and supplies an
 * equality comparer that matches group names exactly or against a trailing-'*' wildcard.
 * Device.LoadGroups names groups after their Value attribute, while Menu creates groups from a
 * Name alone and loads no properties for them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace FenveZa.DatabaseServices
{
    /// <summary>
    /// Represents a Group. Holds metadata about a group, if there are any.
    /// </summary>
    [DataContract]
    public class Group
    {
        // fields
        [DataMember]
        internal string Name;
        [DataMember]
        internal List<Property> Properties;

        internal Group(string name)
        {
            Name = name;
            Properties = new List<Property>();
        }

        internal void Load(XElement element)
        {
            LoadProperties(element);
        }

        private void LoadProperties(XElement document)
        {
            // Clearing first makes a repeated Load replace the properties instead of appending to
            // them.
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

    }

    public class GroupComparere : System.Collections.Generic.IEqualityComparer<Group>
    {
        /// <summary>
        /// A wild character comparison. Defined to support match down to the '*'.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool Equals(Group x, Group y)
        {
            // Identical names give identical string hashes, which is how exact matches are
            // detected.
            bool result = false;

            // Check if hashes are equal
            if (GetHashCode(x) == GetHashCode(y))
            {
                result = true;
            }
            // Check if wild
            else if (y.Name.EndsWith("*") && (x.Name.Length >= y.Name.Length))
            {
                // Only y may carry the wildcard, and x must be at least as long as y including the
                // '*'. So x "Motor1" matches y "Mot*" through the prefix "Mot", but x "Mot" does
                // not, because the '*' must stand for at least one character.
                string substring = y.Name.Substring(0, (y.Name.Length - 1));
                if (x.Name.StartsWith(substring))
                {
                    result = true;
                }
            }

            return result;
        }

        public int GetHashCode(Group obj)
        {
            // A null group hashes to 0.
            int result = 0;

            if (obj != null)
            {
                result = obj.Name.GetHashCode();
            }

            return result;
        }
    }
}
