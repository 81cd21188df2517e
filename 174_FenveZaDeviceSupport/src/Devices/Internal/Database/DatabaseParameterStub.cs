/*
 * Reads a parameter's number and name from an XML element and keeps only those two values. Both
 * attributes are required, and a missing one raises DeviceServicesException with the Loading event
 * id.
 */
using System.Diagnostics;
using System.Xml.Linq;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    /// <summary>
    /// A simple class containing just the name and number of a parameter
    /// </summary>
    internal record DatabaseParameterStub
    {
        private int _number;
        private string _name;

        internal int Number { get => _number; private set => _number = value; }
        internal string Name { get => _name; private set => _name = value; }

        /// <summary>
        /// Everything is set by Load, so both values are fixed once construction completes.
        /// </summary>
        internal DatabaseParameterStub(XElement element) : base()
        {
            Load(element);
        }
        private void Load(XElement element)
        {
            var numberAtribut = element.Attribute("Number");
            if (numberAtribut == null) throw new DeviceServicesException("Number attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
            // Number is checked and parsed before Name is looked at, so a bad number fails first
            // with a FormatException or OverflowException from Convert.ToInt32.
            this.Number = System.Convert.ToInt32(numberAtribut.Value);
            var nameAttribut = element.Attribute("Name");
            if (nameAttribut == null) throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
            this.Name = nameAttribut.Value;
        }
    }
}
