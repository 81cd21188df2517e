/*
 * Wraps a dynamic object built from an XElement and reads its name, text value, child elements and
 * attributes by key. Each key check goes through ContainsProperty, which treats the wrapped object
 * as an IDictionary<string, object>. Navigation starts at FromXmlElement, and each child lookup
 * wraps the dynamic child it finds in a new Element. When a key is absent, the getters return an
 * empty string, a default, an empty list or null instead of failing, and several also swallow
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace FenveZa.Scope
{
    class Element
    {
        /// <summary>
        /// The dynamic object this instance reads from, set once by the private constructor.
        /// </summary>
        dynamic _dynamicElement;

        public string Name
        {
            get
            {
                // A missing Name key, or any exception such as a non-string name, yields "".
                try
                {
                    if (ContainsProperty(_dynamicElement, "Name"))
                    {
                        return (string)_dynamicElement.Name;
                    }
                }
                catch (Exception) { }
                return "";
            }
        }

        public string GetValueAsString(string defaultValue = "")
        {
            try
            {
                // There is no key check here, so a missing or non-string Value falls to the catch
                // and returns defaultValue.
                return (string)_dynamicElement.Value;
            }
            catch (Exception) { }
            return defaultValue;
        }

        public int GetValueAsInt32(int defaultValue = 0)
        {
            try
            {
                // The default is passed on as text, so a missing value parses back to it: with
                // default 5 and no Value, "5" gives 5. With Value "abc", Parse throws and 5 is
                // returned too.
                return Int32.Parse(GetValueAsString(defaultValue.ToString()));
            }
            catch (Exception) { }
            return defaultValue;
        }

        public Element ChildElementWithName(string childElementName)
        {
            // Nothing is caught here, so a failing ContainsProperty cast reaches the caller.
            if (ContainsProperty(_dynamicElement, "Elements"))
            {
                foreach (dynamic e in _dynamicElement.Elements)
                {
                    // Returns the first child whose Name matches, or null when none does.
                    if (ContainsProperty(e, "Name") &&
                        e.Name == childElementName)
                    {
                        return new Element(e);
                    }
                }
            }
            return null;
        }

        public List<Element> ChildElements
        {
            get
            {
                var r = new List<Element>();
                try
                {
                    if (ContainsProperty(_dynamicElement, "Elements"))
                    {
                        // If an exception occurs partway through, the children already added stay
                        // in the returned list.
                        foreach (dynamic e in _dynamicElement.Elements)
                        {
                            r.Add(new Element(e));
                        }
                    }
                }
                catch (Exception) { }
                return r;
            }
        }

        public List<Attribute> Attributes
        {
            get
            {
                var r = new List<Attribute>();
                try
                {
                    if (ContainsProperty(_dynamicElement, "Attributes"))
                    {
                        foreach (var kvp in _dynamicElement.Attributes)
                        {
                            r.Add(new Attribute(kvp));
                        }
                    }
                }
                catch (Exception) { }
                return r;
            }
        }

        //See if the node has an attribute.
        public Attribute ChildAttributeWithName(string childAttributeName)
        {
            // Only the presence of the HasAttributes key is checked, not its value.
            if (ContainsProperty(_dynamicElement, "HasAttributes") &&
                ContainsProperty(_dynamicElement, "Attributes"))
            {
                foreach (var attribute in _dynamicElement.Attributes)
                {
                    // Only entries that are KeyValuePair<string, string> are compared, using a
                    // case-sensitive string Equals on the key.
                    if (attribute is KeyValuePair<string, string> &&
                        ((KeyValuePair<string, string>)attribute).Key.Equals(childAttributeName))
                    {
                        return new Attribute(attribute);
                    }
                }
            }
            return null;
        }
        static bool ContainsProperty(dynamic dataObject, string propertyName)
        {
            // The cast throws if the object is not such a dictionary, and the callers that catch
            // exceptions turn that into their fallback.
            if (((IDictionary<string, object>)dataObject).ContainsKey(propertyName))
            {
                return true;
            }
            return false;
        }

        //Use the FromXmlElement method to get a dynamic XML object.
        private Element(dynamic dynamicElement)
        {
            _dynamicElement = dynamicElement;
        }

        public static Element FromXmlElement(XElement xmlDocument)
        {
            dynamic dynamicElement = XmlDynamic.Convert(xmlDocument);

            return new Element(dynamicElement);
        }
    }
}
