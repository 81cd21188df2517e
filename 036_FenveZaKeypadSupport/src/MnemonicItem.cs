/*
 * Holds one mnemonic entry: an integer value with caption and tooltip StringIds, read from and
 * written to an XML element with the attributes value, captionId and tooltipId. Instances only
 * come from Load, which needs all three attributes. Save always writes all three, so its output
 * can be loaded again. Mnemonic.Load keys its items by Value, so two items with the same value in
 * one list make that load throw.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;

namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// Represents a mnemonic item data.
    /// </summary>
    internal sealed class MnemonicItem
    {
        #region Constants

        // Mnemonic Item
        private const string ValueAttrName = "value";
        /// <summary>
        /// The attribute names differ from the property names; Load and Save must agree on them.
        /// </summary>
        private const string CaptionIdAttrName = "captionId";
        private const string TooltipAttrName = "tooltipId";

        // Error messages
        private const string XmlLoadError = "Can't load a mnemonic item object from the provided element";

        #endregion

        #region Properties

        /// <summary>
        /// Gets the mnemonic's value.
        /// </summary>
        public int Value { get; private set; }

        /// <summary>
        /// Gets the mnemonic item's caption.
        /// </summary>
        public StringId Caption { get; private set; }

        /// <summary>
        /// Gets the mnemonic item's tooltip.
        /// </summary>
        public StringId Tooltip { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Private so items can only be built by Load.
        /// </summary>
        private MnemonicItem()
        {
        }

        public static MnemonicItem Load(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var mnemonicItem = new MnemonicItem();

            // Mnemonic value
            var valueAttribute = element.Attribute(XName.Get(ValueAttrName, element.Name.NamespaceName));
            if (valueAttribute == null)
            {
                throw new XmlException(XmlLoadError);
            }
            // The explicit conversion parses the text as an XML integer; a non-integer value
            // throws a FormatException that is not wrapped in XmlException.
            mnemonicItem.Value = (int)valueAttribute;

            // Mnemonic item caption
            var captionAttribute = element.Attribute(XName.Get(CaptionIdAttrName, element.Name.NamespaceName));
            if (captionAttribute == null)
            {
                throw new XmlException(XmlLoadError);
            }
            mnemonicItem.Caption = new StringId(captionAttribute.Value);

            // Mnemonic item tooltip
            var tooltipAttribute = element.Attribute(XName.Get(TooltipAttrName, element.Name.NamespaceName));
            if (tooltipAttribute == null)
            {
                throw new XmlException(XmlLoadError);
            }
            mnemonicItem.Tooltip = new StringId(tooltipAttribute.Value);

            return mnemonicItem;
        }

        public XElement Save(XName elementName)
        {
            if (elementName == null)
            {
                throw new ArgumentNullException("elementName");
            }

            // A null Caption or Tooltip is written as StringId.Null, so no attribute is left out
            // and the element stays loadable.
            return new XElement(elementName,
                                new XAttribute(XName.Get(ValueAttrName, elementName.NamespaceName), Value.ToString(CultureInfo.InvariantCulture)),
                                new XAttribute(XName.Get(CaptionIdAttrName, elementName.NamespaceName), Caption ?? StringId.Null),
                                new XAttribute(XName.Get(TooltipAttrName, elementName.NamespaceName), Tooltip ?? StringId.Null));
        }

        #endregion
    }
}
