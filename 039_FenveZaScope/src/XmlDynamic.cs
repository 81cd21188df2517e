/*
 * Turns an XElement tree into nested ExpandoObject instances whose members mirror each element's
 * local name, text, attributes and child elements, recursing once for every child.
 */
namespace FenveZa.Scope
{
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Xml.Linq;

    internal class XmlDynamic
    {
        public static dynamic Convert(XElement parent)
        {
            dynamic element = new ExpandoObject();
            element.Name = parent.Name.LocalName;
            // XElement.Value joins the text of the element and all its descendants, so a parent's
            // Value also holds its children's text.
            element.Value = parent.Value;
            element.HasAttributes = parent.HasAttributes;
            if (parent.HasAttributes)
            {
                // Attributes and Elements exist only when present, so callers must check
                // HasAttributes or HasElements first, because reading a missing ExpandoObject
                // member throws.
                element.Attributes = new List<KeyValuePair<string, string>>();
                foreach (XAttribute myAttribute in parent.Attributes())
                {
                    KeyValuePair<string, string> attribute = new KeyValuePair<string, string>(myAttribute.Name.LocalName, myAttribute.Value);
                    element.Attributes.Add(attribute);
                }
            }
            element.HasElements = parent.HasElements;
            if (parent.HasElements)
            {
                element.Elements = new List<object>();
                foreach (XElement child in parent.Elements())
                {
                    dynamic childElement = Convert(child);
                    element.Elements.Add(childElement);
                }
            }
            
            return element;
        }
    }
}
