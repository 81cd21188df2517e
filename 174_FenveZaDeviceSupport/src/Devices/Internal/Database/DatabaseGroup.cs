/*
 * Holds a named group and the property list read from the Properties/Property children of an XML
 * element. The XML constructor chains to the name-only one before loading, which starts an empty
 * list, so Properties is never null.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
	internal record DatabaseGroup
	{
		private readonly string _name;
		private List<DatabaseProperty> _Properties;



		internal string Name { get { return _name; } }

		internal List<DatabaseProperty> Properties {
			get { return _Properties; }
			private set { _Properties = value; }
		}



		internal DatabaseGroup (string name)
		{
			_name = name;
			Properties = new List<DatabaseProperty> (0);
		}

		internal DatabaseGroup (string name, XElement element)
			: this (name)
		{
			LoadProperties (element);
		}



		private void LoadProperties (XElement document)
		{
			var propertiesElement = document.Element ("Properties");

			if (propertiesElement != null) {

				var properties = propertiesElement.Elements ("Property").ToList ();

				// Replaces the empty starting list with one sized to the number of Property
				// elements found.
				Properties = new List<DatabaseProperty> (properties.Count ());

				foreach (var propertyDom in properties) {
					Properties.Add (DatabaseProperty.GetProperty (propertyDom, false));
				}
			}
		}
	}
}
