using System;
using System.Globalization;
using System.Xml.Linq;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    /// <summary>
    /// Base of the motor records: reads and writes their items, each an attribute of the motor
    /// element (or, failing that, a child element of that name).
    /// </summary>
    internal abstract class Motor
    {
        protected static string GetStringItem(string name, XElement element, string defaultValue)
        {
            if (element == null)
            {
                return defaultValue;
            }

            XAttribute attribute = element.Attribute(name);
            if (attribute != null)
            {
                return attribute.Value;
            }

            XElement child = element.Element(name);
            return child != null ? child.Value : defaultValue;
        }

        protected static int GetIntegerItem(string name, XElement element, int defaultValue)
        {
            int value;
            return int.TryParse(GetStringItem(name, element, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        protected static decimal GetDecimalItem(string name, XElement element, decimal defaultValue)
        {
            decimal value;
            return decimal.TryParse(GetStringItem(name, element, null), NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Reads an attribute of the item's own element, e.g. ph2ph of &lt;Rphase ph2ph="yes"&gt;.
        /// </summary>
        protected static string GetAttribute(string name, string attributeName, XElement element)
        {
            XElement child = element?.Element(name);
            return child?.Attribute(attributeName)?.Value;
        }

        protected static XAttribute SetItem(string name, string value)
        {
            return new XAttribute(name, value ?? string.Empty);
        }

        protected static int CompareStrings(string s1, string s2)
        {
            return string.Compare(s1 ?? string.Empty, s2 ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }
    }
}
