using System.IO;
using System.Xml;

namespace FenveZa.Virgo.Project.Projects.Serialization
{
    /// <summary>
    /// An XML writer that omits the document declaration and the xsd/xsi namespace declarations.
    /// </summary>
    internal class XmlFragmentWriter : XmlTextWriter
    {
        /// <summary>
        /// This is set while a skipped xmlns attribute is being written, so its value and end are
        /// suppressed too.
        /// </summary>
        private bool _skip;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlFragmentWriter"/> class.
        /// </summary>
        /// <param name="w">The text writer to write to.</param>
        public XmlFragmentWriter(TextWriter w)
            : base(w)
        {
        }

        public override void WriteStartAttribute(string prefix, string localName, string ns)
        {
            // Only the xsd and xsi declarations that XmlSerializer adds are removed; all other
            // attributes pass through.
            if (prefix == "xmlns" && (localName == "xsd" || localName == "xsi"))
            {
                _skip = true;
                return;
            }
            base.WriteStartAttribute(prefix, localName, ns);
        }

        public override void WriteString(string text)
        {
            if (_skip)
            {
                return;
            }
            base.WriteString(text);
        }

        public override void WriteEndAttribute()
        {
            if (_skip)
            {
                _skip = false;
                return;
            }
            base.WriteEndAttribute();
        }

        /// <summary>
        /// This is left empty so that no XML declaration is written and the output parses as a
        /// single element.
        /// </summary>
        public override void WriteStartDocument()
        {
        }
    }
}
