/*
 * Reads a named mnemonic table from XML: optional Properties, and an Items list whose entries pair
 * a 64-bit value with the item element. The constructor first sets both lists empty.
 * LoadProperties and LoadItems then replace each list only when its container element exists, so
 * neither list is ever null.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
	internal record DatabaseMnemonics
	{
		private string _name;
		private List<DatabaseProperty> _Properties;
		private List<DatabaseValueProperties> _Items;



		internal string Name {
			get { return _name; }
			private set { _name = value; }
		}

		internal List<DatabaseProperty> Properties {
			get { return _Properties; }
			private set { _Properties = value; }
		}

		internal List<DatabaseValueProperties> Items {
			get { return _Items; }
			private set { _Items = value; }
		}


		internal DatabaseMnemonics (string name, XElement element)
			: this ()
		{
			Name = name;
			LoadProperties (element);
			LoadItems (element);
		}



		private void LoadProperties (XElement document)
		{
			var propertiesElement = document.Element ("Properties");

			if (propertiesElement != null) {

				var properties = propertiesElement.Elements ("Property").ToList ();

				Properties = new List<DatabaseProperty> (properties.Count ());

				foreach (var propertyDom in properties) {
					Properties.Add (DatabaseProperty.GetProperty (propertyDom, false));
				}
			}
		}

		private void LoadItems (XElement document)
		{
			var itemsElement = document.Element ("Items");

			if (itemsElement != null) {
				var items = itemsElement.Elements ("Item").ToList ();

				// Replaces the empty starting list with one sized to the number of Item elements
				// found.
				Items = new List<DatabaseValueProperties> (items.Count ());

				foreach (var itemDom in items) {
					// Every Item needs a Value attribute. A single missing one throws and abandons
					// the whole table.
					var attribute = itemDom.Attribute ("Value") ?? throw new DeviceServicesException ("Value attribute missing", System.Diagnostics.TraceEventType.Error, DeviceServicesException.EventId.Loading);
                    
					// Parsed as Int64, so values beyond the int range, such as 4294967296, are
					// accepted. Non-numeric text throws a FormatException.
					var value = Convert.ToInt64 (attribute.Value);

					// The item's other data comes from its element; the parsed value is passed
					// alongside it.
					Items.Add (DatabaseValueProperties.GetDatabaseValue (value, itemDom, false));
				}
			}
		}

		private DatabaseMnemonics ()
		{
			Properties = new List<DatabaseProperty> (0);
			Items = new List<DatabaseValueProperties> (0);
		}
	}
}
