using System;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace FenveZa.KeypadSupport.Characters
{
    /// <summary>
    /// One character of a character map and the keypad value that displays it. Definitions sort
    /// by value.
    /// </summary>
    internal class CharacterDefinition : IComparable<CharacterDefinition>
    {
        private const string XmlLoadError = "Can't load a character definition from the provided element";

        /// <summary>
        /// The character.
        /// </summary>
        public char Character { get; private set; }

        /// <summary>
        /// The keypad value of the character; -1 lets CharacterMap.AddCharacter pick the next free one.
        /// </summary>
        public int Value { get; set; }

        public int CompareTo(CharacterDefinition other)
        {
            return other == null ? 1 : Value.CompareTo(other.Value);
        }

        /// <summary>
        /// Reads the character and value attributes, looked up in the element's namespace.
        /// </summary>
        public static CharacterDefinition Load(XElement element)
        {
            if (element == null) throw new ArgumentNullException("element");

            XAttribute characterAttribute = element.Attribute(XName.Get("character", element.Name.NamespaceName));
            XAttribute valueAttribute = element.Attribute(XName.Get("value", element.Name.NamespaceName));
            if (characterAttribute == null || characterAttribute.Value.Length != 1 || valueAttribute == null)
            {
                throw new XmlException(XmlLoadError);
            }

            return new CharacterDefinition
            {
                Character = characterAttribute.Value[0],
                Value = int.Parse(valueAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture)
            };
        }

        public XElement Save(XName elementName)
        {
            if (elementName == null) throw new ArgumentNullException("elementName");

            return new XElement(elementName,
                new XAttribute(XName.Get("character", elementName.NamespaceName), Character.ToString()),
                new XAttribute(XName.Get("value", elementName.NamespaceName), Value.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
