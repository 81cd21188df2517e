/*
 * Writes an object to an XML file and reads one back, using XmlSerializer for type T.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace FenveZa.Common.Utils.Serialization
{
    public static class XMLSerialization
    {
        public static void SerializeToXml<T>(T obj, string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // FileMode.Create replaces any existing file of that name.
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                serializer.Serialize(fs, obj);
                fs.Close();
            }
        }

        public static T DeserializeFromXml<T>(string path)
        {
            T xml;
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // The XmlReader ignores DTDs and has no resolver, so no external entities or schemas
            // are fetched while reading.
            using (TextReader reader = new StreamReader(path))
            using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                xml = (T)serializer.Deserialize(xmlReader);
            }

            return xml;
        }

    }
}
