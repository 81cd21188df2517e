/*
 * A string-keyed dictionary that round-trips through XML: WriteXml emits each entry as an Item
 * element with Key and Type attributes and the value's text, and ReadXml rebuilds entries by
 * converting that text back to the named type, keeping the raw string when it can't.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FenveZa.Data
{
    /// <summary>Stores information about a parameter file.</summary>
    public class MetaData : Dictionary<string, object>, IXmlSerializable
    {
        /// <summary>Gets the current schema being used.</summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>Reads the xml into a series of Key/Value pairs.</summary>
        public void ReadXml(XmlReader reader)
        {
            // IsEmptyElement must be read before Read moves past the wrapper; an empty wrapper has
            // no end tag to consume.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (isEmpty)
            {
                return;
            }

            while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
            {
                string key = reader["Key"];
                string type = reader["Type"];
                var content = reader.ReadString();
                object value;

                if (!string.IsNullOrEmpty(type))
                {
                    try
                    {
                        // An unresolvable type name yields null, so ChangeType throws and the
                        // catch keeps the string.
                        Type valueType = Type.GetType(type, false);
                        value = Convert.ChangeType(content, valueType);
                    }
                    catch
                    {
                        value = content;
                    }
                }
                else
                {
                    value = content;
                }

                // The indexer lets a repeated key overwrite the earlier value instead of throwing.
                this[key] = value;
                reader.ReadEndElement();
                reader.MoveToContent();
            }

            // None means input ended, so there is no wrapper end tag left to read.
            if (reader.NodeType != XmlNodeType.None)
            {
                reader.ReadEndElement();
            }
        }

        /// <summary>Writes to the xml writer.</summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (string key in this.Keys)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("Key", key);
                writer.WriteAttributeString("Type", this[key].GetType().FullName);
                writer.WriteValue(this[key].ToString());
                writer.WriteEndElement();
            }
        }
    }
}
