/*
 * Identifies another parameter by menu name, parameter name and an integer relationship. These
 * values are either read from an XML element, where all three attributes are required, or set
 * directly in code with the relationship fixed at 0.
 */
using System.Diagnostics;
using System.Xml.Linq;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    /// <summary>
    /// A reference to a parameter by its menu name and parameter name.
    /// </summary>
    internal record DatabaseParameterReference
    {
        private string _menuName;
        private string _parameterName;
        /// <summary>
        /// Parsed from the Relationship attribute. It is always 0 when the instance is built from
        /// names alone.
        /// </summary>
        private int _relationship;

        internal string MenuName { get => _menuName; private set => _menuName = value; }
        internal string ParameterName { get => _parameterName; private set => _parameterName = value; }
        internal int Relationship { get => _relationship; private set => _relationship = value; }

        /// <summary>
        /// All parsing is delegated to Load, which throws DeviceServicesException if any of the
        /// three attributes is missing.
        /// </summary>
        internal DatabaseParameterReference(XElement element) : base()
        {
            Load(element);
        }
        /// <summary>
        /// Builds a reference without XML. Because this is a record, two such references with equal
        /// names are equal, and each has Relationship 0.
        /// </summary>
        internal DatabaseParameterReference(string menuName, string parameterName)
        {
            this.MenuName = menuName;
            this.ParameterName = parameterName;
            this.Relationship = 0;
        }
        private void Load(XElement element)
        {
            var menuAttribute = element.Attribute("MenuName");
            if (menuAttribute == null) throw new DeviceServicesException("MenuName attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
            this.MenuName = menuAttribute.Value;
            var nameAttribute = element.Attribute("ParameterName");
            if (nameAttribute == null) throw new DeviceServicesException("ParameterName attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
            this.ParameterName = nameAttribute.Value;
            var relAtribute = element.Attribute("Relationship");
            if (relAtribute == null) throw new DeviceServicesException("Relationship attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
            // Convert.ToInt32 throws FormatException or OverflowException for bad text, outside
            // the DeviceServicesException checks above.
            this.Relationship = System.Convert.ToInt32(relAtribute.Value);
        }
    }
}
