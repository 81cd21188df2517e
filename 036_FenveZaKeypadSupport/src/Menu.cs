/*
 * Reads and writes a keypad menu as XML. Load builds a Menu from an element that carries name and
 * keypadId attributes and an optional parameters child, handing each parameter element to
 * Parameter.Load. Save writes the same shape back, handing each parameter to Parameter.Save. Every
 * attribute and child name is taken in the namespace of the element being read or written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace FenveZa.KeypadSupport
{
    internal sealed class Menu
    {
        // constants

        private const string ParametersElementName = "parameters";

        private const string ParameterElementName = "parameter";

        private const string NameAttrName = "name";

        private const string KeypadIdAttrName = "keypadId";

        private const string XmlLoadError = "Can't load a menu item object from the provided element";

        // construction

        private Menu()
        {
            // Parameters starts empty, so Load can append to it and NumberOfParameters gives 0
            // when no parameters element is present.
            this.Parameters = new List<Parameter>();
        }

        // interface

        public string Name { get; private set; }

        public StringId Keypad { get; private set; }

        public StringId Tooltip { get; private set; }

        public StringId Caption { get; private set; }

        public int NumberOfParameters
        {
            get { return this.Parameters.Count; }
        }

        public List<Parameter> Parameters { get; private set; }

        public Parameter GetParameter(int number) 
        {
            // Matches on each Parameter's Number rather than its list position; gives null when
            // nothing matches, and the first match when numbers repeat.
            return this.Parameters.FirstOrDefault(parameter => (parameter.Number) == number);
        }

        // overrides

        public override string ToString()
        {
            return this.Name ?? "Un-named menu";
        }

        // xml

        public static Menu Load(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            Menu menu = new Menu();

            // Attributes are looked up in the element's own namespace; if either name or keypadId
            // is absent, the whole load fails with an XmlException.
            XAttribute nameAttribute = element.Attribute(XName.Get(Menu.NameAttrName, element.Name.NamespaceName));

            if (nameAttribute == null)
            {
                throw new XmlException(Menu.XmlLoadError);
            }

            menu.Name = nameAttribute.Value;

            XAttribute keypadAttribute = element.Attribute(XName.Get(Menu.KeypadIdAttrName, element.Name.NamespaceName));

            if (keypadAttribute == null)
            {
                throw new XmlException(Menu.XmlLoadError);
            }

            menu.Keypad = new StringId(keypadAttribute.Value);

            XElement parametersElement = element.Element(XName.Get(Menu.ParametersElementName, element.Name.NamespaceName));

            // The parameters element is optional. Only its direct parameter children in the same
            // namespace are read, and any other children are skipped.
            if (parametersElement != null)
            {
                foreach (XElement paramElem in parametersElement.Elements(XName.Get(Menu.ParameterElementName, element.Name.NamespaceName)))
                {
                    menu.Parameters.Add(Parameter.Load(paramElem));
                }
            }

            return menu;
        }

        public XElement Save(XName elementName)
        {
            if (elementName == null)
            {
                throw new ArgumentNullException("elementName");
            }

            XElement element = new XElement
            (
                elementName,
                new XAttribute(XName.Get(Menu.NameAttrName, elementName.NamespaceName), this.Name),
                new XAttribute(XName.Get(Menu.KeypadIdAttrName, elementName.NamespaceName), this.Keypad ?? StringId.Null)
            );

            XElement parametersElement = new XElement(XName.Get(Menu.ParametersElementName, elementName.NamespaceName));

            // The parameters element is always written, even when empty; Load reads an empty one
            // the same as a missing one.
            element.Add(parametersElement);

            foreach (Parameter parameter in this.Parameters)
            {
                parametersElement.Add(parameter.Save(XName.Get(Menu.ParameterElementName, elementName.NamespaceName)));
            }

            return element;
        }
    }
}
