/*
 * Round-trips objects through XmlSerializer text: ToXml writes a value to a string and FromXml
 * reads one back.
 */
namespace FenveZa.Scope
{
    using System.IO;
    using System.Xml.Serialization;

    internal class XmlSerialiser
    {
        public static string ToXml<T>(T value)
        {
            using (StringWriter stream = new StringWriter())
            {
                XmlSerializer serialiser = new XmlSerializer(typeof(T));
                serialiser.Serialize(stream, value);
                return stream.ToString();
            }
        }

        public static T FromXml<T>(string xml) where T : class
        {
            using (StringReader stream = new StringReader(xml))
            {
                XmlSerializer serialiser = new XmlSerializer(typeof(T));
                // The as cast gives null rather than throwing when the result is not a T, which is
                // why T must be a class.
                T value = serialiser.Deserialize(stream) as T;
                return value;
            }
        }
    }
}
