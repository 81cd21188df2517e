using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// Represents a mnemonic data.
    /// </summary>
    internal sealed class Mnemonic
    {
        #region Constants

        // Mnemonic
        private const string ItemsElementName = "items";
        private const string ItemElementName = "item";
        private const string NameAttrName = "name";

        // Error messages
        private const string XmlLoadError = "Can't load a mnemonic object from the provided element";

        #endregion

        #region Public Members

        /// <summary>
        /// Gets the mnemonic's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// A list of menmonic items on the keypad.
        /// </summary>
        public Dictionary<int, MnemonicItem> Items;

        #endregion

        #region Constructor

        /// <summary>
        /// Only Load creates instances, so every mnemonic comes from XML.
        /// </summary>
        private Mnemonic()
        {
            Items = new Dictionary<int, MnemonicItem>();
        }

        /// <summary>
        /// Converts the provided XML element to a new <see cref="Mnemonic"/> object.
        /// </summary>
        /// <param name="element">The element to parse.</param>
        /// <returns>A new <see cref="Mnemonic"/> object.</returns>
        public static Mnemonic Load(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var mnemonic = new Mnemonic();

            // Mnemonic
            var nameAttribute = element.Attribute(XName.Get(NameAttrName, element.Name.NamespaceName));
            if (nameAttribute == null)
            {
                throw new XmlException(XmlLoadError);
            }

            mnemonic.Name = nameAttribute.Value;

            // Mnemonic items
            var itemsElement = element.Element(XName.Get(ItemsElementName, element.Name.NamespaceName));

            if (itemsElement != null)
            {

                foreach (var itemElement in itemsElement.Elements(XName.Get(ItemElementName, element.Name.NamespaceName)))
                {
                    var item = MnemonicItem.Load(itemElement);
                    // Items are keyed by their value, so two items with the same value make Add
                    // throw an ArgumentException.
                    mnemonic.Items.Add(item.Value, item);
                }
            }

            return mnemonic;
        }

        /// <summary>
        /// Converts a mnemonic to an XML element.
        /// </summary>
        /// <param name="elementName">The name of the element to create.</param>
        /// <returns>The XML element describing the mnemonic.</returns>
        public XElement Save(XName elementName)
        {
            if (elementName == null)
            {
                throw new ArgumentNullException("elementName");
            }

            var nsUri = elementName.NamespaceName;

            // Mnemonic
            var mnemonicElement = new XElement(elementName, 
                                               new XAttribute(XName.Get(NameAttrName, nsUri), Name));

            // Mnemonic items
            var itemsElement = new XElement(XName.Get(ItemsElementName, elementName.NamespaceName));
            // The items element is always written, even when empty, so a saved mnemonic reloads
            // with an empty Items.
            mnemonicElement.Add(itemsElement);

            foreach (var mnemonicItem in Items)
            {
                itemsElement.Add(mnemonicItem.Value.Save(XName.Get(ItemElementName, elementName.NamespaceName)));                
            }

            return mnemonicElement;
        }

        #endregion
    }
}
