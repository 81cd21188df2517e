/*
 * Provides LINQ to XML helpers that read attributes with fallbacks, convert name/value pairs to
 * and from elements, and add, replace or remove a single child element by name. The typed
 * attribute getters all go through GetAttributeValue, so a missing attribute and unparsable text
 * both yield the fallback. Child lookups use Element, which finds only the first child with that
 * name.
 */
using System.Xml.Linq;

namespace FenveZa.Parameters.Helpers
{
    internal static class XmlHelper
    {
        private const string ValueAttributeName = "Value";


        /// <summary>
        /// Returns fallback only when the attribute is absent; an attribute with empty text returns
        /// the empty string.
        /// </summary>
        public static string GetAttributeValue(this XElement node, XName attributeName, string fallback = "")
        {
            XAttribute xAttribute = node.Attribute(attributeName);

            return xAttribute == null ? fallback : xAttribute.Value;
        }

        public static void SetAttributeValue(XElement node, XName attributeName, string value = "")
        {
            node.SetAttributeValue(attributeName, value);
        }

        /// <summary>
        /// The result says whether the attribute exists, since value is empty both when it is
        /// missing and when its text is empty.
        /// </summary>
        public static bool TryGetAttributeValue(this XElement node, XName attributeName, out string value)
        {
            XAttribute xAttribute = node.Attribute(attributeName);

            value = xAttribute != null ? xAttribute.Value : "";

            return xAttribute != null;
        }


        /// <summary>
        /// A missing attribute reads as empty text, which fails TryParse and returns the fallback.
        /// The default fallback is -1 for the signed getters, 0 for the unsigned ones and false for
        /// bool.
        /// </summary>
        public static int GetAttributeValueAsInt(this XElement node, XName attributeName, int fallback = -1)
        {
            return int.TryParse(GetAttributeValue(node, attributeName), out int result) ? result : fallback;
        }

        public static uint GetAttributeValueAsUInt(this XElement node, XName attributeName, uint fallback = 0)
        {
            return uint.TryParse(GetAttributeValue(node, attributeName), out uint result) ? result : fallback;
        }

        public static long GetAttributeValueAsLong(XElement node, XName attributeName, long fallback = -1)
        {
            return long.TryParse(GetAttributeValue(node, attributeName), out long result) ? result : fallback;
        }

        public static ulong GetAttributeValueAsUnsignedLong(XElement node, XName attributeName, ulong fallback = 0)
        {
            return ulong.TryParse(GetAttributeValue(node, attributeName), out ulong result) ? result : fallback;
        }

        public static bool GetAttributeValueAsBool(this XElement node, XName attributeName, bool fallback = false)
        {
            return bool.TryParse(GetAttributeValue(node, attributeName), out bool result) ? result : fallback;
        }


        /// <summary>
        /// Reads an element shaped like &lt;X Value="5"&gt;Name&lt;/X&gt;: the Value attribute must
        /// parse as a long, and the element's text becomes the name. On failure, name is null and
        /// value is 0.
        /// </summary>
        public static bool ElementToNameValue(this XElement node, out string name, out long value)
        {
            bool retVal = false;

            if (TryGetAttributeValue(node, ValueAttributeName, out string strVal) && long.TryParse(strVal, out value))
            {
                name = node.Value;

                retVal = true;
            }
            else
            {
                name = null;
                value = 0;
            }

            return retVal;
        }


        /// <summary>
        /// Builds the reverse of ElementToNameValue, with the value as the Value attribute and the
        /// name as the element's text.
        /// </summary>
        public static XElement EnumToElement(XName elementName, string name, long value)
        {
            return new XElement(elementName, new XAttribute(ValueAttributeName, value), name);
        }

        public static XElement EnumToElement(XName elementName, IEnum enm)
        {
            // A null enum gives a null element, which the first AddOrReplaceElement overload
            // ignores and the second treats as a removal.
            return enm == null ? null : new XElement(elementName, new XAttribute(ValueAttributeName, enm.Value), enm.Name);
        }



        /// <summary>
        /// Finds the existing child by the new element's name. With excludeIfEmpty set, an element
        /// with no content (IsEmpty holds even if it has attributes) removes any existing child and
        /// is not added. Otherwise it replaces the existing child or is appended.
        /// </summary>
        public static void AddOrReplaceElement(this XElement parent, XElement element, bool excludeIfEmpty = false)
        {
            if (element == null) return;

            XElement existingElement = parent.Element(element.Name);

            if (existingElement != null)
            {
                if (element.IsEmpty && excludeIfEmpty)
                {
                    existingElement.Remove();
                }
                else
                {
                    existingElement.ReplaceWith(element);
                }
            }
            else if (!element.IsEmpty || !excludeIfEmpty)
            {
                parent.Add(element);
            }
        }


        /// <summary>
        /// Because the name is passed separately, a null element removes the existing child named
        /// elementName instead of being skipped.
        /// </summary>
        public static void AddOrReplaceElement(this XElement parent, XName elementName, XElement element)
        {
            XElement existingElement = parent.Element(elementName);

            if (existingElement != null)
            {
                if (element == null)
                {
                    existingElement.Remove();
                }
                else
                {
                    existingElement.ReplaceWith(element);
                }
            }
            else if (element != null)
            {
                parent.Add(element);
            }
        }

        public static void RemoveElement(XElement parent, XName elementName)
        {
            XElement existingElement = parent.Element(elementName);

            if (existingElement != null)
            {
                existingElement.Remove();
            }
        }



        /// <summary>
        /// Appends a new empty child only when none exists, so repeated calls return the same
        /// element.
        /// </summary>
        public static XElement GetOrCreateChildElement(this XElement parent, XName elementName)
        {
            XElement childElement = parent.Element(elementName);
            if (childElement == null)
            {
                childElement = new XElement(elementName);
                parent.Add(childElement);
            }
            return childElement;
        }


        public static string GetChildElementContent(XElement node, XName childName, string defaultContent)
        {
            XElement childElement = node.Element(childName);

            return childElement != null ? childElement.Value : defaultContent;
        }

        /// <summary>
        /// Parses with NumberStyles.Number (sign, thousands separators and decimal point, but no
        /// exponent), using the current culture when provider is null. A missing child or
        /// unparsable text returns defaultValue.
        /// </summary>
        public static decimal GetChildElementContentDecimalValue(XElement node, XName childName, decimal defaultValue, System.IFormatProvider provider)
        {
            XElement childElement = node.Element(childName);

            if (childElement != null)
            {
                if (provider == null) provider = System.Globalization.NumberFormatInfo.CurrentInfo;

                System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Number;

                if (decimal.TryParse(childElement.Value, style, provider, out decimal result))
                {
                    return result;
                }
            }

            return defaultValue;
        }
    }
}
