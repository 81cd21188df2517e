/*
 * A List that XmlSerializer writes as its wrapper element holding one serialized element per item,
 * and reads back by deserializing child elements until the wrapper's end tag.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FenveZa.Common.Utils.Serialization
{
    public class SerializableList<T>
        : List<T>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer s = new XmlSerializer(typeof(T));
            bool isEmpty = reader.IsEmptyElement;
            // Read moves past the start tag; a self-closing element has no children and no end
            // tag, so the method returns there.
            reader.Read();
            if (isEmpty)
            {
                return;
            }

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                T bp = (T)s.Deserialize(reader);
                Add(bp);
            }
            // Consumes the wrapper's end tag so the reader ends up after this list.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer s = new XmlSerializer(typeof(T));
            foreach (T bp in this)
            {
                s.Serialize(writer, bp);
            }
        }
    }
}
