/*
 * Parses a Reference element into four string fields, Type, Name, Minimum and Maximum, all kept
 * verbatim with no numeric parsing. The constructor runs Load at once, so an instance only exists
 * when every attribute was present. DatabaseProperty builds one when its element has a Reference
 * child, and such a property is never cached as a static value.
 */
namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
	using System;
	using System.Diagnostics;
	using System.Xml.Linq;

	/// <summary>
	/// I represent a database Reference to provide a impedance mismatch between the underlying
	/// "general macro" parameter and actual parameters in the device.
	/// </summary>
	/// <remarks>I am immutable.</remarks>
	internal record DatabaseReference
	{
		internal string Type { get; private set; }

		internal string Name { get; private set; }

		internal string Minimum { get; private set; }

		internal string Maximum { get; private set; }

		internal DatabaseReference(XElement element)
		{
			this.Load(element);
		}

		/// <summary>
		/// Each attribute is mandatory. The first one missing, checked in the order Type, Name,
		/// Minimum, Maximum, throws DeviceServicesException with the Loading event id.
		/// </summary>
		private void Load(XElement element)
		{
			var typeAttribute = element.Attribute("Type");
			_ = typeAttribute ?? throw new DeviceServicesException("Type attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
			this.Type = typeAttribute.Value;

			var nameAttribute = element.Attribute("Name");
			_ = nameAttribute ?? throw new DeviceServicesException("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
			this.Name = nameAttribute.Value;

			var minimumAttribute = element.Attribute("Minimum");
			_ = minimumAttribute ?? throw new DeviceServicesException("Minimum attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
			this.Minimum = minimumAttribute.Value;

			var maximumAttribute = element.Attribute("Maximum");
			_ = maximumAttribute ?? throw new DeviceServicesException("Maximum attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
			this.Maximum = maximumAttribute.Value;
		}
	}
}
