using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace FenveZa.KeypadSupport.Characters
{
    /// <summary>
    /// Describes a character map for the keypad
    /// </summary>
    internal class CharacterMap : INotifyPropertyChanged
    {
        #region Private fields

        /// <summary>
        /// Maps each character from the underlying type/enum to a keypad character, as well as
        /// holding other attributes about the characters
        /// </summary>
        private Dictionary<char, CharacterDefinition> _characterMapping = new Dictionary<char, CharacterDefinition>();

        /// <summary>
        /// List of characters 
        /// </summary>
        private List<CharacterDefinition> _characters = new List<CharacterDefinition>();

        #endregion Private fields

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public CharacterMap()
        {
            // These defaults apply only to maps created from scratch. Load has its own defaults
            // for missing attributes.
            Id = 0;
            Name = "New character map";
            BytesPerCharacter = 8;
            Comment = "No comment";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Character map id</param>
        /// <param name="name">Name of character map</param>
        /// <param name="bytesPerCharacter">Number of bytes required by each character</param>
        /// <param name="comment">Comment associated with this character map</param>
        public CharacterMap(byte id, string name, int bytesPerCharacter, string comment)
        {
            Id = id;
            Name = name;
            BytesPerCharacter = bytesPerCharacter;
            Comment = comment;
        }

        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Character map id
        /// </summary>
        /// <remarks>Used to identify the character map</remarks>
        public byte Id { get; set; }

        /// <summary>
        /// Name of character map type
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Number of bytes per character
        /// </summary>
        /// <remarks>
        /// Typically at least  two bytes are requires with, the first to identify an extension
        /// table and the second to identify a character within an extension table. 
        /// 
        /// One byte characters are identified by assigning them values between 0 and 31.
        /// </remarks>
        public int BytesPerCharacter { get; set; }

        /// <summary>
        /// Comment associated with this character map
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Maps each character from the underlying type/enum to a keypad character, as well as
        /// holding other attributes about the characters
        /// </summary>
        public Dictionary<char, CharacterDefinition> CharacterMapping
        {
            get
            {
                return _characterMapping;
            }
            private set
            {
                _characterMapping = value;
                // Characters is rebuilt whenever the dictionary is replaced, so the two never
                // disagree.
                GenerateCharacterList();
            }
        }

        /// <summary>
        /// Generates a list of the characters and sorts it by value. 
        /// </summary>
        private void GenerateCharacterList()
        {
            // We can use this to get a list of characters how we'd like
            List<CharacterDefinition> charList = new List<CharacterDefinition>(CharacterMapping.Values);

            // Order the character definitions by the value of the byte needed to display the character
            charList.Sort();

            if (Characters == null)
            {
                Characters = charList;
            }
            else
            {
                // We add to an existing list so that we still notify the UI of the change if one is binding
                // to us. 
                Characters.Clear();
                Characters.AddRange(charList);

                // List<T> raises no change events of its own, so the change is reported here by
                // hand.
                OnPropertyChanged("Characters");
            }
        }

        /// <summary>
        /// List of keypad character definitions for this character map
        /// </summary>
        public List<CharacterDefinition> Characters
        {
            get
            {
                return _characters;
            }
            protected set
            {
                _characters = value;

                OnPropertyChanged("Characters");
            }
        }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Adds the specified character definition to the character map
        /// </summary>
        /// <param name="character">Character definition to add</param>
        public void AddCharacter(CharacterDefinition character)
        {
            if (character == null)
            {
                throw new ArgumentNullException("character");
            }

            // A Value of -1 means no value was chosen, so the next free one is taken: one past the
            // last entry in Characters, which GenerateCharacterList keeps sorted by value. For
            // values 0, 1 and 5 the new character gets 6; an empty map gives 0. The value stays
            // assigned even if the add then fails.
            if (character.Value == -1)
            {
                // Find what the next value should be
                character.Value = (Characters.Count > 0 ? Characters[Characters.Count - 1].Value + 1 : 0);
            }

            // Check each existing character value for validity
            foreach (CharacterDefinition characterDef in CharacterMapping.Values)
            {
                // Check to see if the value is used in the char map
                if (characterDef.Value == character.Value)
                {
                    throw new InvalidOperationException(string.Format("Character with value {0} already in character map", characterDef.Value));
                }
            }

            // Dictionary.Add throws ArgumentException if this Character is already a key, so a
            // character can appear once only; the map is then left unchanged.
            CharacterMapping.Add(character.Character, character);

            // Rebuild the sorted list so that it reflects the new character
            GenerateCharacterList();
        }

        /// <summary>
        /// Converts this character map into an XML element
        /// </summary>
        public XElement Save(XName elementName)
        {
            XElement element = new XElement(elementName);

            // Save the attributes of this character map
            element.Add(new XAttribute(XName.Get("name", elementName.NamespaceName), Name),
                new XAttribute(XName.Get("id", elementName.NamespaceName), Id),
                new XAttribute(XName.Get("comment", elementName.NamespaceName), Comment),
                new XAttribute(XName.Get("bytesPerCharacter", elementName.NamespaceName), BytesPerCharacter));

            // Build a character element to put them in
            XElement charactersElement = new XElement(XName.Get("chars", elementName.NamespaceName));

            // Characters are written in sorted value order, not dictionary order.
            foreach (CharacterDefinition character in Characters)
            {
                charactersElement.Add(character.Save(XName.Get("char", elementName.NamespaceName)));
            }

            // Append the character element
            element.Add(charactersElement);

            return element;
        }

        /// <summary>
        /// Loads a character map from the specified XML element
        /// </summary>
        /// <param name="element">XML element representing a character map</param>
        /// <returns>Characters contained in the character map</returns>
        public static CharacterMap Load(XElement element)
        {
            // Only name is required. Attributes and child elements are looked up in the map
            // element's own namespace, which matches how Save writes them.
            XAttribute nameAttribute = element.Attribute(XName.Get("name", element.Name.NamespaceName));

            if (nameAttribute == null)
            {
                throw new XmlException("Name attribute missing from character map definition");
            }

            XAttribute idAttribute = element.Attribute(XName.Get("id", element.Name.NamespaceName));
            // A missing id loads as 0. Text that is not a whole number throws FormatException, and
            // a number outside 0 to 255 throws OverflowException.
            byte id = (idAttribute == null ? (byte)0 : byte.Parse(idAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture));
         
            XAttribute commentAttribute = element.Attribute(XName.Get("comment", element.Name.NamespaceName));
            // A missing comment loads as an empty string, not "No comment".
            string comment = (commentAttribute == null ? string.Empty : commentAttribute.Value);
            
            XAttribute bytesPerCharAttribute = element.Attribute(XName.Get("bytesPerCharacter", element.Name.NamespaceName));
            // A missing bytesPerCharacter loads as 1, not the 8 that the default constructor uses.
            int bytesPerChar = (bytesPerCharAttribute == null ? 1 : int.Parse(bytesPerCharAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture));
            
            Dictionary<char, CharacterDefinition> definitions = new Dictionary<char, CharacterDefinition>();

            XElement charsElement = element.Element(XName.Get("chars", element.Name.NamespaceName));

            if (charsElement != null)
            {
                // Only char elements in that namespace are read. Any others are ignored.
                foreach (XElement c in charsElement.Elements(XName.Get("char", element.Name.NamespaceName)))
                {
                    CharacterDefinition cd = CharacterDefinition.Load(c);
                    // A second char element with the same Character makes Dictionary.Add throw
                    // ArgumentException.
                    definitions.Add(cd.Character, cd);
                }
            }

            // The object initializer runs after the constructor, so the private setter builds the
            // sorted Characters list from the loaded definitions.
            return new CharacterMap(id, nameAttribute.Value, bytesPerChar, comment) { CharacterMapping = definitions };
        }

        #endregion Public methods

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Property changed event, passes on details of a property being changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the Property Changed event
        /// </summary>
        /// <param name="propertyName">Name of the property being changed</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied first, so a subscriber leaving between the null check and the
            // call cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Members

        /// <summary>
        /// Clears all characters from the character map
        /// </summary>
        public void ClearCharacters()
        {
            if (CharacterMapping == null)
            {
                return;
            }

            CharacterMapping.Clear();

            // The list is rebuilt so that Characters empties too and bound views are told.
            GenerateCharacterList();
        }

        /// <summary>
        /// For easier debugging
        /// </summary>
        /// <returns>String representation of this object</returns>
        public override string ToString()
        {
            // Name can be null when it is passed to the constructor, and then the type name is
            // shown instead.
            return Name ?? base.ToString();
        }
    }
}
