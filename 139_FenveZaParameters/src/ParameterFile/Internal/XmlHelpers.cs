using System;
using System.Linq;

namespace FenveZa.Parameters.ParameterFile.Internal
{
	internal static class XmlHelpers
	{
		private const string ValueAttributeName = "Value";

		/// <summary>
		/// Returns the value of the given attribute on the given node, or the fallback value if none exists.
		/// </summary>
		public static string GetAttributeValue(System.Xml.Linq.XElement node, System.Xml.Linq.XName attributeName, string fallback = "")
		{
			// The attribute is looked up twice; an attribute that is present but empty returns an
			// empty string rather than the fallback.
			return node.Attribute(attributeName) == null ? fallback : node.Attribute(attributeName).Value;
		}

		/// <summary>
		/// Returns the value of the given attribute on the given node as an out parameter, or an empty string if the attribute doesn't exist.
		/// </summary>
		public static bool TryGetAttributeValue(System.Xml.Linq.XElement node, System.Xml.Linq.XName attributeName, out string value)
		{
			var attribute = node.Attribute(attributeName);
			// On a miss, value is an empty string rather than null, so callers can use it without
			// a null check.
			value = attribute != null ? attribute.Value : "";
			return attribute != null;
		}

		/// <summary>
		/// Returns the value of the given attribute on the given node, or the fallback value if none exists.
		/// </summary>
		public static int GetAttributeValueAsInt(System.Xml.Linq.XElement node, System.Xml.Linq.XName attributeName, int fallback = -1)
		{
			int value;
			// A missing attribute gives an empty string, which fails to parse, so missing and
			// malformed values both return the fallback.
			return int.TryParse(GetAttributeValue(node, attributeName), out value) ? value : fallback;
		}

		/// <summary>
		/// Returns the value of the given attribute on the given node, or the fallback value if none exists.
		/// </summary>
		public static uint GetAttributeValueAsUInt(System.Xml.Linq.XElement node, System.Xml.Linq.XName attributeName, uint fallback = 0)
		{
			uint value;
			return uint.TryParse(GetAttributeValue(node, attributeName), out value) ? value : fallback;
		}

		/// <summary>
		/// Returns the value of the given attribute on the given node, or the fallback value if none exists.
		/// </summary>
		public static long GetAttributeValueAsLong(System.Xml.Linq.XElement node, System.Xml.Linq.XName attributeName, long fallback = -1)
		{
			long value;
			return long.TryParse(GetAttributeValue(node, attributeName), out value) ? value : fallback;
		}

		/// <summary>
		/// Returns the value of the given attribute on the given node, or the fallback value if none exists.
		/// </summary>
		public static ulong GetAttributeValueAsUnsignedLong(System.Xml.Linq.XElement node, System.Xml.Linq.XName attributeName, ulong fallback = 0)
		{
			ulong value;
			return ulong.TryParse(GetAttributeValue(node, attributeName), out value) ? value : fallback;
		}

		/// <summary>
		/// Returns the value of the given attribute on the given node, or the fallback value if none exists.
		/// </summary>
		public static bool GetAttributeValueAsBool(System.Xml.Linq.XElement node, System.Xml.Linq.XName attributeName, bool fallback = false)
		{
			bool value;
			// bool.TryParse accepts only "True" or "False" in any case, not "1" or "0".
			return bool.TryParse(GetAttributeValue(node, attributeName), out value) ? value : fallback;
		}

		/// <summary>
		/// Gets a Name/Value pair from the given node: the name is the node's content, the value its "Value" attribute.
		/// Returns false if the attribute is missing or not a valid number.
		/// </summary>
		public static bool ElementToNameValue(System.Xml.Linq.XElement node, out string name, out long value)
		{
			string content;
			// Both the attribute must exist and its text must parse as a long; otherwise both
			// outputs are reset.
			if (TryGetAttributeValue(node, ValueAttributeName, out content) && long.TryParse(content, out value))
			{
				// node.Value joins all descendant text, so nested elements would be merged into
				// the name.
				name = node.Value;
				return true;
			}

			// No suitable value attribute, abort.
			name = null;
			value = 0;
			return false;
		}

		/// <summary>
		/// Returns an XML serialization for an enum.
		/// </summary>
		public static System.Xml.Linq.XElement EnumToElement(System.Xml.Linq.XName elementName, string name, long value)
		{
			// A null name adds no content, so the element holds only its Value attribute.
			return new System.Xml.Linq.XElement(elementName, new System.Xml.Linq.XAttribute(ValueAttributeName, value), name);
		}

		/// <summary>
		/// Returns an XML serialization for an enum.
		/// </summary>
		public static System.Xml.Linq.XElement EnumToElement(System.Xml.Linq.XName elementName, Parameters.IEnum enm)
		{
			return enm == null ? null : new System.Xml.Linq.XElement(elementName, new System.Xml.Linq.XAttribute(ValueAttributeName, enm.Value), enm.Name);
		}

		/// <summary>
		/// Adds the element as an element on the parent, removing any existing element of the same type. 
		/// If <paramref name="excludeIfEmpty"/> is true and the element is empty, then any existing element will be removed but nothing added.
		/// </summary>
		public static void AddOrReplaceElement(System.Xml.Linq.XElement parent, System.Xml.Linq.XElement element, bool excludeIfEmpty = false)
		{
			if (element == null) return;
			var existing = parent.Element(element.Name);
			if (existing != null)
			{
				// An element counts as empty only if it has no content at all; an element with
				// only attributes is still empty and gets removed when excludeIfEmpty is set.
				if (element.IsEmpty && excludeIfEmpty)
				{
					existing.Remove();
				}
				else
				{
					existing.ReplaceWith(element);
				}
			}
			else if (!element.IsEmpty || !excludeIfEmpty)
			{
				parent.Add(element);
			}
		}

		/// <summary>
		/// Adds the element as an element on the parent, removing any existing element of the same type. 
		/// If <paramref name="element"/> is null, then any existing element will be removed but nothing added.
		/// </summary>
		public static void AddOrReplaceElement(System.Xml.Linq.XElement parent, System.Xml.Linq.XName elementName, System.Xml.Linq.XElement element)
		{
			// Replacement is keyed on elementName, which may differ from the new element's own
			// name.
			var existing = parent.Element(elementName);
			if (existing != null)
			{
				if (element == null)
				{
					existing.Remove();
				}
				else
				{
					existing.ReplaceWith(element);
				}
			}
			else if (element != null)
			{
				parent.Add(element);
			}
		}

		/// <summary>
		/// Removes the first element on the parent of the given name, if it exists.
		/// </summary>
		public static void RemoveElement(System.Xml.Linq.XElement parent, System.Xml.Linq.XName elementName)
		{
			// Only the first match is removed; any later duplicates stay.
			var e = parent.Element(elementName);
			if (e != null) e.Remove();
		}

		/// <summary>
		/// Gets the first child on the parent of the given name, or creates an element on the parent of the given name.
		/// </summary>
		public static System.Xml.Linq.XElement GetOrCreateChildElement(System.Xml.Linq.XElement parent, System.Xml.Linq.XName elementName)
		{
			var element = parent.Element(elementName);
			if (element == null)
			{
				element = new System.Xml.Linq.XElement(elementName);
				parent.Add(element);
			}

			return element;
		}

		/// <summary>
		/// Returns the content of the named child, or returns the input if none exists.
		/// </summary>
		public static string GetChildElementContent(System.Xml.Linq.XElement node, System.Xml.Linq.XName childName, string defaultContent)
		{
			var childElement = node.Element(childName);
			return childElement != null ? childElement.Value : defaultContent;
		}

		/// <summary>
		/// Parses and returns the named child's content into a decimal using the given format provider, or returns the input if it doesn't exist or parsing fails.
		/// If the format provider is null, will use NumberFormatInfo.CurrentInfo.
		/// </summary>
		public static decimal GetChildElementContentDecimalValue(System.Xml.Linq.XElement node, System.Xml.Linq.XName childName, decimal defaultValue, IFormatProvider provider)
		{
			var childElement = node.Element(childName);
			if (childElement != null)
			{
				// A null provider falls back to the current culture, so the same text may parse
				// differently on different machines.
				if (provider == null) provider = System.Globalization.NumberFormatInfo.CurrentInfo;
				decimal output;
				// NumberStyles.Number allows a sign, group separators and a decimal point but no
				// exponent; a failed parse returns the default.
				if (decimal.TryParse(childElement.Value, System.Globalization.NumberStyles.Number, provider, out output)) return output;
			}

			return defaultValue;
		}
	}
}
