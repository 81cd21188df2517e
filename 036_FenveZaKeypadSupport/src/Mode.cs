using System;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;

namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// Represents a mode data.
    /// </summary>
    internal sealed class Mode
    {
        #region Constants

        // Mode
        private const string ValueAttrName = "value";
        private const string NameAttrName = "name";

        // Error messages
        private const string XmlLoadError = "Can't load a mode item object from the provided element";
        #endregion

        #region Properties

        /// <summary>
        /// Gets the mode's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the mode's value.
        /// </summary>
        public byte Value { get; private set; }

        /// <summary>
        /// Gets the mode's tooltip.
        /// </summary>
        public StringId Tooltip { get; private set; }

        /// <summary>
        /// Gets the mode's caption.
        /// </summary>
        public StringId Caption { get; private set; }

        #endregion

        #region Constructor

        private Mode()
        {
        }
        

        /// <summary>
        /// Converts the provided XML element to a new <see cref="Mode"/> object.
        /// </summary>
        /// <param name="element">The element to parse.</param>
        /// <returns>A new <see cref="Mode"/> object.</returns>
        public static Mode Load(XElement element)
        {
            // Value and name are required; the tooltip and caption properties are never set by
            // Load or written by Save.
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var mode = new Mode();

            // Mode value
            var valueAttribute = element.Attribute(XName.Get(ValueAttrName, element.Name.NamespaceName));
            if (valueAttribute == null)
            {
                throw new XmlException(XmlLoadError);
            }
            // The value is read as int and narrowed to byte without a check, so 256 loads as 0 and
            // negative values wrap.
            mode.Value = (byte)(int)valueAttribute;

            // Mode name
            var nameAttribute = element.Attribute(XName.Get(NameAttrName, element.Name.NamespaceName));
            if (nameAttribute == null)
            {
                throw new XmlException(XmlLoadError);
            }
            mode.Name = nameAttribute.Value;

            return mode;
        }

        /// <summary>
        /// Converts a mode to an XML element.
        /// </summary>
        /// <param name="elementName">The name of the element to create.</param>
        /// <returns>The XML element describing the mode.</returns>
        public XElement Save(XName elementName)
        {
            if (elementName == null)
            {
                throw new ArgumentNullException("elementName");
            }
            
            // Only name and value are written.
            return new XElement(elementName, 
                new XAttribute(XName.Get(NameAttrName, elementName.NamespaceName), Name),
                new XAttribute(XName.Get(ValueAttrName, elementName.NamespaceName), Value.ToString(CultureInfo.InvariantCulture)));
        }

        #endregion
    }
}
