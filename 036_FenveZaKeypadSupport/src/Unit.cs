/*
 * Links a unit's integer value to the string IDs of its symbol and tooltip, loaded from and saved
 * to XML attributes. Load requires all three attributes in the element's own namespace and throws
 * XmlException if any is missing. Save writes them under the namespace of the given element name.
 */
namespace FenveZa.KeypadSupport
{
    using System;
    using System.Globalization;
    using System.Xml;
    using System.Xml.Linq;

    internal sealed class Unit
    {
        private const string IdAttrName = "id";
        private const string SymbolStringIdAttrName = "symbolStringId";
        private const string TooltipStringIdAttrName = "tooltipStringId";
        private const string XmlLoadError = "Can't load a unit object from the provided element";

        public int Value { get; private set; }

        public StringId Symbol { get; private set; }

        public StringId Tooltip { get; private set; }

        /// <summary>
        /// Private, so instances come only from Load.
        /// </summary>
        private Unit()
        {
        }

        public static Unit Load(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var unit = new Unit();
            // Attributes are looked up in the element's namespace. On a namespaced element, an
            // unprefixed attribute has no namespace and will not match.
            XAttribute attr = element.Attribute(XName.Get(Unit.IdAttrName, element.Name.NamespaceName));
            if (attr == null)
            {
                // A technically valid XElement that doesn't match our schema?
                throw new XmlException(Unit.XmlLoadError);
            }

            // The explicit XAttribute cast parses the text as an XML integer. Non-numeric text
            // throws FormatException, not XmlException.
            unit.Value = (int)attr;

            attr = element.Attribute(XName.Get(Unit.SymbolStringIdAttrName, element.Name.NamespaceName));
            if (attr == null)
            {
                throw new XmlException(Unit.XmlLoadError);
            }

            // The symbol and tooltip IDs are taken as raw attribute text and handed to StringId
            // unchanged.
            unit.Symbol = new StringId(attr.Value);

            attr = element.Attribute(XName.Get(Unit.TooltipStringIdAttrName, element.Name.NamespaceName));
            if (attr == null)
            {
                throw new XmlException(Unit.XmlLoadError);
            }

            unit.Tooltip = new StringId(attr.Value);

            return unit;
        }

        public XElement Save(XName elementName)
        {
            if (elementName == null)
            {
                throw new ArgumentNullException("elementName");
            }

            var ns = elementName.NamespaceName;
            // Invariant culture keeps the number free of culture-specific formatting, so Load's
            // XML integer parse can read it back.
            return new XElement(
                elementName,
                new XAttribute(XName.Get(Unit.IdAttrName, ns), this.Value.ToString(CultureInfo.InvariantCulture)),
                new XAttribute(XName.Get(Unit.SymbolStringIdAttrName, ns), this.Symbol.ToString()),
                new XAttribute(XName.Get(Unit.TooltipStringIdAttrName, ns), this.Tooltip.ToString()));
        }
    }
}
