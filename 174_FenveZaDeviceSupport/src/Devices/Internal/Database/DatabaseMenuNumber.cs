/*
 * Reads one menu number entry from an XML element: the required integer attributes Number, Type
 * and Slot, an optional Id, and any If children as conditions. Loading happens once, from the
 * constructor. Any missing required attribute stops it with a DeviceServicesException.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using TraceEventType = System.Diagnostics.TraceEventType;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
	internal record DatabaseMenuNumber
	{
		private int _number;
		private int _type;
		private int _slot;
		private string _id;
		private readonly List<DatabaseCondition> _conditions;



		internal int Number {
			get { return _number; }
			private set { _number = value; }
		}

		internal int Type {
			get { return _type; }
			private set { _type = value; }
		}

		internal int Slot {
			get { return _slot; }
			private set { _slot = value; }
		}

		internal string Id {
			get { return _id; }
			private set { _id = value; }
		}

		internal List<DatabaseCondition> Conditions {
			get{return _conditions;}
		}



		internal DatabaseMenuNumber (XElement element)
		{
			_conditions = new List<DatabaseCondition> ();
			Load (element);
		}



		private void Load (XElement element)
		{
			var attributeNumber = element.Attribute ("Number") ?? throw new DeviceServicesException ("Number attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

			// Convert.ToInt32 throws a FormatException for non-numeric text and an
			// OverflowException for values outside the int range.
			Number = Convert.ToInt32 (attributeNumber.Value);

			var attributeType = element.Attribute ("Type") ?? throw new DeviceServicesException ("Type attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);
            
			Type = Convert.ToInt32 (attributeType.Value);

			var attributeSlot = element.Attribute ("Slot") ?? throw new DeviceServicesException ("Slot attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

			Slot = Convert.ToInt32 (attributeSlot.Value);

			var attributeId = element.Attribute ("Id");

			// Without an Id attribute, the number's text is used, so Number 12 gives Id "12".
			Id = attributeId != null ? attributeId.Value : Number.ToString();	

			// Only direct If children are read, in document order. If there are none, Conditions
			// stays empty.
			var conditions = element.Elements ("If").ToList ();

			foreach (var conditionDom in conditions) {
				Conditions.Add (new DatabaseCondition (conditionDom));
			}
		}
	}
}
