namespace FenveZa.Setup.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Class for storing simple xml in a single x element
    /// </summary>
    public class SimpleXElement
    {
        /// <summary>
        /// Every wrapper made from one root shares the same document, so changes made through a
        /// child show up in DocumentAsString.
        /// </summary>
        private XElement mNode; 
        private XDocument mDocument;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleXElement"/> class.
        /// </summary>
        /// <param name="Name">Specifies the name.</param>
        public SimpleXElement(string Name)
        {
            this.mDocument = new XDocument();
            this.mNode = new XElement(Name);
            this.mDocument.Add(mNode);
        }

        private SimpleXElement(XDocument Document, XElement Node)
        {
            this.mDocument = Document;
            this.mNode = Node;
        }

        /// <summary>
        /// Adds a child element
        /// </summary>
        /// <param name="Name">Name of the new child element.</param>
        /// <returns>The new x element.</returns>
        public SimpleXElement AddChildElement(string Name)
        {
            XElement NewNode = new XElement(Name);
            this.mNode.Add(NewNode);
            return new SimpleXElement(this.mDocument, NewNode);
        }

        /// <summary>
        /// Adds a child element.
        /// </summary>
        /// <param name="Name">Name of the new child element.</param>
        /// <param name="Value">Value of the new child element.</param>
        /// <returns>The new x element.</returns>
        public SimpleXElement AddChildElement(string Name, string Value)
        {
            XElement NewNode = new XElement(Name);
            // Setting Value replaces any existing content with escaped text, and null throws.
            NewNode.Value = Value;
            this.mNode.Add(NewNode);
            return new SimpleXElement(this.mDocument, NewNode);
        }

        /// <summary>
        /// Adds a child element.
        /// </summary>
        /// <param name="Name">Name of the new child element.</param>
        /// <param name="Value">Value of the new child element.</param>
        /// <returns>The new simple x element.</returns>
        public SimpleXElement AddChildElement(string Name, decimal Value)
        {
            XElement NewNode = new XElement(Name);
            // The invariant culture keeps the decimal point as "." whatever the user's locale, to
            // match the GetElementAs parsers.
            NewNode.Value = Value.ToString(CultureInfo.InvariantCulture);
            this.mNode.Add(NewNode);
            return new SimpleXElement(this.mDocument, NewNode);
        }

        /// <summary>
        /// Adds a child element.
        /// </summary>
        /// <param name="Name">Name of the new child element.</param>
        /// <param name="Value">Value of the new child element.</param>
        /// <returns>The new simple x element.</returns>
        public SimpleXElement AddChildElement(string Name, double Value)
        {
            XElement NewNode = new XElement(Name);
            NewNode.Value = Value.ToString(CultureInfo.InvariantCulture);
            this.mNode.Add(NewNode);
            return new SimpleXElement(this.mDocument, NewNode);
        }

        /// <summary>
        /// Adds a child element.
        /// </summary>
        /// <param name="Name">Name of the new child element.</param>
        /// <param name="Value">Value of the new child element.</param>
        /// <returns>The new simple x element.</returns>
        public SimpleXElement AddChildElement(string Name, int Value)
        {
            XElement NewNode = new XElement(Name);
            // Uses the current culture, which for an int affects at most the negative sign.
            NewNode.Value = Value.ToString();
            this.mNode.Add(NewNode);
            return new SimpleXElement(this.mDocument, NewNode);
        }

        /// <summary>
        /// Adds a child element.
        /// </summary>
        /// <param name="Name">Name of the new child element.</param>
        /// <param name="Value">Value of the new child element.</param>
        /// <returns>The new simple x element.</returns>
        public SimpleXElement AddChildElement(string Name, DateTime Value)
        {
            XElement NewNode = new XElement(Name);
            // Gives the invariant format, such as "06/15/2024 14:30:00". The Kind and any fraction
            // of a second are lost, and nothing here parses it back.
            NewNode.Value = Value.ToString(CultureInfo.InvariantCulture);
            this.mNode.Add(NewNode);
            return new SimpleXElement(this.mDocument, NewNode);
        }
   
        /// <summary>
        /// Gets the value of the element
        /// </summary>
        public string Value
        {
            get { return this.mNode.Value; }
            // Setting the value removes all child elements.
            set { this.mNode.Value = value; }
        }

        /// <summary>
        /// Gets the name of the element
        /// </summary>
        public string Name
        {
            get { return this.mNode.Name.LocalName; }
        }

        /// <summary>
        /// Gets the Xml of node without <Header \> tags.  Intended for display purposes
        /// </summary>
        public string TheXml
        {
            get { return this.mNode.ToString(); }
        }

        /// <summary>
        /// Gets the xml contents of the document without First node
        /// </summary>
        public string DocumentAsString
        {
            get { return this.mDocument.ToString(); }
        }

        /// <summary>
        /// Gets the simple x element for the specified path
        /// </summary>
        /// <param name="Path">The path to lookup.</param>
        /// <returns>The simple x element that is found; otherwise null.</returns>
        public SimpleXElement GetSimpleXElement(string Path)
        {
            // Element matches one direct child by name and does not follow a path. A name
            // containing '/' or other invalid characters throws.
            XElement e = this.mNode.Element(Path);
            if (e == null)
            {
                return null;
            }
            return new SimpleXElement(this.mDocument, e);
        }

        /// <summary>
        /// Gets the simple x element for the specified index of the path
        /// </summary>
        /// <param name="Path">The path to lookup.</param>
        /// <param name="Index">The specific index of the path to get.</param>
        /// <returns>The simple x element that is found; otherwise null.</returns>
        public SimpleXElement GetSimpleXElement(string Path, int Index)
        {
            // The index counts only the same-named children, starting at 0. An index out of range
            // gives null.
            XElement e = this.mNode.Elements(Path).ElementAtOrDefault(Index);
            if (e == null)
            {
                return null;
            }
            return new SimpleXElement(this.mDocument, e);
        }

        /// <summary>
        /// Gets simple x element for the all element for the specified path.
        /// </summary>
        /// <param name="Path">Path of element.</param>
        /// <returns>List of SimpleXElements matching path.</returns>
        public List<SimpleXElement> GetSimpleXmlElements(string Path)
        {
            IEnumerable<XElement> elements = this.mNode.Elements(Path);
            // Elements never returns null, so an empty list or 0 comes back when nothing matches.
            if (elements == null)
            {
                return null;
            }

            List<SimpleXElement> list = new List<SimpleXElement>();
            foreach (XElement element in elements)
            {
                list.Add(new SimpleXElement(this.mDocument, element));
            }

            return list;
        }

        /// <summary>
        /// Gets all child elements.
        /// </summary>
        /// <returns>List of SimpleXElements matching path.</returns>
        public List<SimpleXElement> GetChildElements()
        {
            IEnumerable<XElement> elements = this.mNode.Elements();
            if (elements == null)
            {
                return null;
            }

            List<SimpleXElement> list = new List<SimpleXElement>();
            foreach (XElement element in elements)
            {
                list.Add(new SimpleXElement(this.mDocument, element));
            }

            return list;
        }

        /// <summary>
        /// Counts the number of elements that contain the specified path
        /// </summary>
        /// <param name="Path">The path to search.</param>
        /// <returns>The number of elements that contain the specified path.</returns>
        public int NumberOfElements(string Path)
        {
            IEnumerable<XElement> elements = this.mNode.Elements(Path);
            if (elements == null)
            {
                return 0;
            }
            int count = 0;
            foreach (XElement element in elements)
            {
                count++;
            }

            return count;
        }

        /// <summary>
        /// Gets the value of the element.
        /// </summary>
        /// <param name="Path">Path of the element.</param>
        /// <returns>The value of the element or null if element not found.</returns>
        public string GetElement(string Path)
        {
            XElement e = this.mNode.Element(Path);
            if (e == null)
            {
                return null;
            }
            return e.Value;
        }

        /// <summary>
        /// Gets the value of the element.
        /// </summary>
        /// <param name="Path">Path of the element.</param>
        /// <param name="Default">Value to use if path not found or value cannot be parsed.</param>
        /// <returns>The value of the element or specified default value if value could not be obtained.</returns>
        public string GetElement(string Path, string Default)
        {
            XElement e = this.mNode.Element(Path);
            if (e == null)
            {
                return Default;
            }
            return e.Value;
        }

        /// <summary>
        /// Gets the value of the element as a double
        /// </summary>
        /// <param name="Path">Path of the element</param>
        /// <param name="Default">Value to use if path not found or not parseable</param>
        /// <returns>Path or default</returns>
        public double GetElementAsDouble(string Path, double Default)
        {
            string ret = this.GetElement(Path);
            if (ret == null)
            {
                return Default;
            }
            double value;
            // NumberStyles.Any allows thousands separators, currency symbols and exponents. For
            // example, "1,234.5" parses as 1234.5.
            if (double.TryParse(ret, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return Default;
        }

        /// <summary>
        /// Gets the value of the element as a decimal
        /// </summary>
        /// <param name="Path">Path of the element</param>
        /// <param name="Default">Value to use if path not found or not parseable</param>
        /// <returns>Path or default</returns>
        public decimal GetElementAsDecimal(string Path, decimal Default)
        {
            string ret = this.GetElement(Path);
            if (ret == null)
            {
                return Default;
            }
            decimal value;
            if (decimal.TryParse(ret, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return Default;
        }

        /// <summary>
        /// Gets the value of the element as an int
        /// </summary>
        /// <param name="Path">Path of the element</param>
        /// <param name="Default">Value to use if path not found or not parseable</param>
        /// <returns>Path or default</returns>
        public int GetElementAsInt(string Path, int Default)
        {
            string ret = this.GetElement(Path);
            if (ret == null)
            {
                return Default;
            }
            int value;
            // Any also allows a decimal point, but a value with a nonzero fraction such as "2.5"
            // fails and the default is returned.
            if (int.TryParse(ret, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return Default;
        }

        /// <summary>
        /// Create an XmlElement object from the passed in string.
        /// </summary>
        /// <param name="XmlData">XmlElement to convert</param>
        /// <returns>New object</returns>
        public static SimpleXElement LoadXml(string XmlData)
        {
            try
            {
                // XML that is malformed or null gives null, and so does any other load failure.
                XDocument Document = XDocument.Load(new StringReader(XmlData));
                XElement Node = Document.Root;
                return new SimpleXElement(Document, Node);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
