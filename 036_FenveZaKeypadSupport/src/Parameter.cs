#region Using Directives

using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

#endregion

namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// Represents a parameter data.
    /// </summary>
    internal sealed class Parameter
    {
        #region Constants

        // Parameter
        private const string NameAttrName = "name";
        private const string NumberAttrName = "number";

        private const string KeypadIdsElementName = "keypadIds";
        private const string KeypadIdElementName = "keypadId";
        private const string KeypadIdAttrName = "id";
        private const string ModeAttrName = "mode";
        private const string MnemonicElementName = "mnemonic";

        private const string TooltipElementName = "tooltip";

        // Error messages
        private const string XmlLoadError = "Can't load a parameter object from the provided element";

        #endregion

        #region Properties

        /// <summary>
        /// Gets the parameter's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the parameter's number.
        /// </summary>
        public byte Number { get; private set; }

        /// <summary>
        /// Gets the parameter's keypad string identifier.
        /// </summary>
        public StringId Keypad(string modeName)
        {
            // A null or unknown mode falls back to the entry stored under the empty string, the
            // mode-less default; a parameter loaded without a mode-less keypadId throws
            // KeyNotFoundException here.
            if (modeName == null || !_keypadByMode.ContainsKey(modeName))
            {
                return _keypadByMode[String.Empty];
            }

            return _keypadByMode[modeName];
        }

        private readonly Dictionary<string, StringId> _keypadByMode;

        /// <summary>
        /// Gets the parameter's caption string identifier.
        /// </summary>
        public StringId Caption(string modeName)
        {
            // Same fallback as Keypad; Load never fills this dictionary, so any call on a loaded
            // parameter throws KeyNotFoundException.
            if (modeName == null || !_captionsByMode.ContainsKey(modeName))
            {
                return _captionsByMode[string.Empty];
            }

            return _captionsByMode[modeName];
        }
        private readonly Dictionary<string, StringId> _captionsByMode;

        /// <summary>
        /// Gets the parameter's update rate string identifier.
        /// </summary>
        public StringId UpdateRate
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the parameter's tooltip string identifier.
        /// </summary>
        public StringId Tooltip
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the parameter's IO index attribute
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is visible.
        /// </summary>
        public bool IsVisible { get; private set; }


        /// <summary>
        /// Gets the parameter's minimum value.
        /// </summary>
        public decimal Minimum { get; private set; }

        /// <summary>
        /// Gets the parameter's maximum value.
        /// </summary>
        public decimal Maximum { get; private set; }

        /// <summary>
        /// Gets the parameter's default value.
        /// </summary>
        public decimal Default { get; private set; }


        /// <summary>
        /// Gets a value indicating whether the parameter is a parameter pointer.
        /// </summary>
        public bool IsParameterPointer { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is writable.
        /// </summary>
        public bool IsWritable { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is readable.
        /// </summary>
        public bool IsReadable { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is protected.
        /// </summary>
        public bool IsProtected { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is clonable.
        /// </summary>
        public bool IsClonable { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is rating dependant.
        /// </summary>
        public bool IsRatingDependent { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter has no default value.
        /// </summary>
        public bool HasNoDefault { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter has a variable maximum value.
        /// </summary>
        public bool HasVariableMaximum { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is a text parameter.
        /// </summary>
        public bool IsTextParameter { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is a destination.
        /// </summary>
        public bool IsDestination { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is filtered.
        /// </summary>
        public bool IsFiltered { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is pseudo-readonly.
        /// </summary>
        public bool IsPseudoReadonly { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is unipolar.
        /// </summary>
        public bool IsUnipolar { get; private set; }


        /// <summary>
        /// Gets the parameter's size.
        /// </summary>
        public int Size { get; private set; }

        /// <summary>
        /// Gets the parameter's decimal places
        /// </summary>
        public int DecimalPlaces { get; private set; }

        /// <summary>
        /// Gets the parameter's display format.
        /// </summary>
        public int DisplayFormat { get; private set; }

        /// <summary>
        /// Gets the parameter's mask.
        /// </summary>
        public int Mask { get; private set; }

        /// <summary>
        /// Gets the parameter's units.
        /// </summary>
        public int Units { get; private set; }

        /// <summary>
        /// Gets the parameter's type.
        /// </summary>
        public int Type { get; private set; }

        /// <summary>
        /// Gets the parameter's mnemonic item associations.
        /// </summary>
        public string Mnemonic { get; private set; }

        #endregion

        #region Constructor

        private Parameter()
        {
            _captionsByMode = new Dictionary<string, StringId>();
            _keypadByMode = new Dictionary<string, StringId>();
        }

        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Name ?? "Un-named parameter";
        }

        /// <summary>
        /// Converts the provided XML element to a new <see cref="Parameter"/> object.
        /// </summary>
        /// <param name="element">The element to parse.</param>
        /// <returns>A new <see cref="Parameter"/> object.</returns>
        public static Parameter Load(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var parameter = new Parameter();

            // Parameter name
            var nameAttribute = element.Attribute(XName.Get(NameAttrName, element.Name.NamespaceName));
            if (nameAttribute == null)
            {
                throw new XmlException(XmlLoadError);
            }
            parameter.Name = nameAttribute.Value;

            // Parameter number
            var numberAttribute = element.Attribute(XName.Get(NumberAttrName, element.Name.NamespaceName));
            if (numberAttribute == null)
            {
                throw new XmlException(XmlLoadError);
            }
            // The number is read as int and narrowed to byte unchecked, so values over 255 wrap.
            parameter.Number = (byte)(int)numberAttribute;

         
            // Parameter Mnemonics association  
            var mnemonicElement = element.Element(XName.Get(MnemonicElementName, element.Name.NamespaceName));
            if (mnemonicElement != null)
            {
                parameter.Mnemonic = mnemonicElement.Value;
            }

            // Parameter Tooltip
            var tooltipElement = element.Element(XName.Get(TooltipElementName, element.Name.NamespaceName));
            if (tooltipElement != null)
            {
                parameter.Tooltip = new StringId(tooltipElement.Value);
            }

            // Parameter keypad string identifiers.
            var keypadIdsElement = element.Element(XName.Get(KeypadIdsElementName, element.Name.NamespaceName));
            if (keypadIdsElement == null)
            {
                throw new XmlException(XmlLoadError);
            }

            // An empty keypadIds element is accepted, leaving no default entry for Keypad to fall
            // back on.
            foreach (var keypadIdElement in keypadIdsElement.Elements(XName.Get(KeypadIdElementName, element.Name.NamespaceName)))
            {
                var modeAttribute = keypadIdElement.Attribute(XName.Get(ModeAttrName, element.Name.NamespaceName));
                var keypadIdAttribute = keypadIdElement.Attribute(XName.Get(KeypadIdAttrName, element.Name.NamespaceName));
                if (keypadIdAttribute == null)
                {
                    throw new XmlException(XmlLoadError);
                }
                // A keypadId without a mode attribute becomes the default under the empty key; two
                // entries for the same mode make Add throw.
                parameter._keypadByMode.Add(modeAttribute == null ? string.Empty : modeAttribute.Value, new StringId(keypadIdAttribute.Value));
            }

            // Done
            return parameter;
        }


        /// <summary>
        /// Converts a parameter to an XML element.
        /// </summary>
        /// <param name="elementName">The name of the element to create.</param>
        /// <returns>The XML element describing the parameter.</returns>
        public XElement Save(XName elementName)
        {
            if (elementName == null)
            {
                throw new ArgumentNullException("elementName");
            }

            var paramElement = new XElement(elementName,
                new XAttribute(XName.Get(NameAttrName, elementName.NamespaceName), Name),
                new XAttribute(XName.Get(NumberAttrName, elementName.NamespaceName), Number));

            // Mnemonic and tooltip are written only when set, matching their optional reading in
            // Load.
            if(this.Mnemonic != null)
            {
                paramElement.Add(new XElement(XName.Get(MnemonicElementName, elementName.NamespaceName), this.Mnemonic));
            }
            if (Tooltip != null)
            {
                paramElement.Add(new XElement(XName.Get(TooltipElementName, elementName.NamespaceName), Tooltip));
            }

            var elementNameSpace = elementName.NamespaceName;

            var keypadIdsElement = new XElement(XName.Get(KeypadIdsElementName, elementNameSpace));
            paramElement.Add(keypadIdsElement);
            
            // Resolving the default first needs a mode-less entry; without it Save throws
            // KeyNotFoundException.
            var defaultKeypadId = Keypad(null);
            foreach (var mode in _keypadByMode)
            {
                // The default is always written; a mode entry is written only when it differs from
                // the default, since on reload Keypad falls back to the default anyway. For
                // example default 100 with modes A=100 and B=200 saves the default and B only.
                if (string.IsNullOrEmpty(mode.Key) || mode.Value != defaultKeypadId)
                {
                    keypadIdsElement.Add(new XElement(XName.Get(KeypadIdElementName, elementNameSpace),
                        new XAttribute(XName.Get(ModeAttrName, elementNameSpace), mode.Key),
                        new XAttribute(XName.Get(KeypadIdAttrName, elementNameSpace), mode.Value)));
                }
            }
            return paramElement;
        }
    }
}
