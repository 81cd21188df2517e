/*
 * Holds the Value attribute text of one expression element; Load throws DeviceServicesException
 * when the attribute is absent, so a loaded Expression has a non-null Value.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace FenveZa.DatabaseServices
{
    [DataContract]
    public class Expression
    {
        // fields
        [DataMember]
        internal string Value;

        internal Expression() { }

        internal void Load(XElement element)
        {
            var valueAttribute = element.Attribute("Value");
            if (valueAttribute == null)
            {
                throw new DeviceServicesException("Modified attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
            }

            Value = valueAttribute.Value;
        }
    }
}
